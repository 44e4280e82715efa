/*
テーブル：クエストエリア[M_QuestArea]
*/
// 管理テーブルレコード
public class M_QuestAreaRecord : RecordMaster
{
	/// <summary>
	/// Each area record holds only an id and a name.
	/// </summary>
	public int id;
	public string name;

	// Construct
	public M_QuestAreaRecord(){}

	/// <summary>
	/// ID exposes the id column as the record's key.
	/// </summary>
	public override int ID{
		get { return id; }
	}
}

// 管理テーブルクラス
public class DB_M_QuestArea : DB_Master<DB_M_QuestArea, M_QuestAreaRecord>
{
	public DB_M_QuestArea()
	{
	}

	public override string	GetXmlFileName()
	{
		return "m_quest_area";
	}
}
