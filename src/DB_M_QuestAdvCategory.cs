/*
テーブル：クエストアドベンチャーカテゴリ[M_QuestAdvCategory]
*/
// 管理テーブルレコード
public class M_QuestAdvCategoryRecord : RecordMaster
{
	/// <summary>
	/// The id is the record's only column, so a category carries no data but its key.
	/// </summary>
	public int id;

	// Construct
	public M_QuestAdvCategoryRecord(){}

	/// <summary>
	/// ID returns that same id to the table.
	/// </summary>
	public override int ID{
		get { return id; }
	}
}

// 管理テーブルクラス
public class DB_M_QuestAdvCategory : DB_Master<DB_M_QuestAdvCategory, M_QuestAdvCategoryRecord>
{
	public DB_M_QuestAdvCategory()
	{
	}

	public override string	GetXmlFileName()
	{
		return "m_quest_adv_category";
	}
}
