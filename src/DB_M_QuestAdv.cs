/*
テーブル：クエストアドベンチャー[M_QuestAdv]
*/
// 管理テーブルレコード
public class M_QuestAdvRecord : RecordMaster
{
	public int id;
	public int type;							//3:一覧に出さない 4:イベント報酬
	public string title;
	public string file_name;					//AdvMainで読むシナリオファイル
	public int play_type;						//再生契機 1:ステージ(PLAY_TYPE.BATTLE_END) 3:ダンジョン 5:エリア
	/// <summary>
	/// The table this ID belongs to depends on play_type.
	/// </summary>
	public int play_param_1;					//play_typeのステージ/ダンジョン/エリアID

	// Construct
	public M_QuestAdvRecord(){}

	public override int ID{
		get { return id; }
	}
}

// 管理テーブルクラス
public class DB_M_QuestAdv : DB_Master<DB_M_QuestAdv, M_QuestAdvRecord>
{
	public DB_M_QuestAdv()
	{
	}

	public override string	GetXmlFileName()
	{
		// XML file name of this table; renaming it means renaming the data file too.
		return "m_quest_adv";
	}
}
