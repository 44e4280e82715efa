/*
テーブル：クエストステージ[M_QuestStage]
*/
// 管理テーブルレコード
public class M_QuestStageRecord : RecordMaster
{
	public int id;
	public int dungeon_id;
	public int need_cost;						//消費AP
	public int cpu_type;						//敵の思考タイプ
	public string map_model;					//Model/Map/以下
	public string base_model_A;					//Model/Base/以下
	/// <summary>
	/// base_model_B is read from the same Model/Base/ folder as base_model_A.
	/// </summary>
	public string base_model_B;
	/// <summary>
	/// bgm_id 5 names the track MD05; ids of three or more digits are not padded.
	/// </summary>
	public int bgm_id;							//MD{bgm_id:D2}
	public int leader_skill_id_1;				//敵のリーダースキル
	/// <summary>
	/// Second of the two enemy leader skill ids, like leader_skill_id_1.
	/// </summary>
	public int leader_skill_id_2;

	// Construct
	public M_QuestStageRecord(){}

	public override int ID{
		get { return id; }
	}
}

// 管理テーブルクラス
public class DB_M_QuestStage : DB_Master<DB_M_QuestStage, M_QuestStageRecord>
{
	public DB_M_QuestStage()
	{
	}

	public override string	GetXmlFileName()
	{
		return "m_quest_stage";
	}
}
