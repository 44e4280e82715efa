/*
テーブル：アイテム[M_Item]
*/
// 管理テーブルレコード
public class M_ItemRecord : RecordMaster
{
	public int id;
	public string name;
	public string image_name;					//アイコン画像名

	// Construct
	public M_ItemRecord(){}

	/// <summary>
	/// ID exposes the id column as the record's key.
	/// </summary>
	public override int ID{
		get { return id; }
	}

	/// <summary>
	/// SpriteMngで読むアイコンのパス
	/// </summary>
	public string GetIconPath()
	{
		// The path is the fixed folder plus image_name, e.g. "potion" gives "Sprite/Item/potion";
		// an empty image_name gives the folder alone.
		return "Sprite/Item/" + image_name;
	}
}

// 管理テーブルクラス
public class DB_M_Item : DB_Master<DB_M_Item, M_ItemRecord>
{
	public DB_M_Item()
	{
	}

	public override string	GetXmlFileName()
	{
		return "m_item";
	}
}
