/*
テーブル：レベルキャップアイテム[M_LevelcapItem]
*/
// 管理テーブルレコード
public class M_LevelcapItemRecord : RecordMaster
{
	public int id;
	public string name;
	/// <summary>
	/// With type 2 and rarity 3 the icon name is item2_3.
	/// </summary>
	public int type;							//アイコン item{type}_{rarity}
	/// <summary>
	/// rarity fills the second number of that icon name.
	/// </summary>
	public int rarity;

	// Construct
	public M_LevelcapItemRecord(){}

	/// <summary>
	/// ID exposes the id column as the record's key.
	/// </summary>
	public override int ID{
		get { return id; }
	}
}

// 管理テーブルクラス
public class DB_M_LevelcapItem : DB_Master<DB_M_LevelcapItem, M_LevelcapItemRecord>
{
	public DB_M_LevelcapItem()
	{
	}

	public override string	GetXmlFileName()
	{
		return "m_levelcap_item";
	}
}
