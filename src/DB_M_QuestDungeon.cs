/*
テーブル：クエストダンジョン[M_QuestDungeon]
*/
// 管理テーブルレコード
public class M_QuestDungeonRecord : RecordMaster
{
	public int id;
	public int area_id;
	public string name;
	/// <summary>
	/// view_type 3 gives DungeonIcon03; D2 pads to two digits, so 12 stays DungeonIcon12.
	/// </summary>
	public int view_type;						//アイコン DungeonIcon{view_type:D2}
	public float position_x;					//エリアマップ上の位置
	/// <summary>
	/// Paired with position_x as the y of that point.
	/// </summary>
	public float position_y;

	// Construct
	public M_QuestDungeonRecord(){}

	public override int ID{
		get { return id; }
	}
}

// 管理テーブルクラス
public class DB_M_QuestDungeon : DB_Master<DB_M_QuestDungeon, M_QuestDungeonRecord>
{
	public DB_M_QuestDungeon()
	{
	}

	public override string	GetXmlFileName()
	{
		return "m_quest_dungeon";
	}
}
