/*
テーブル：リーダースキル[M_LeaderSkill]
*/
// 管理テーブルレコード
public class M_LeaderSkillRecord : RecordMaster
{
	public int id;
	public string name;
	public string description;
	public int effect_type_id;					//LEADER_SKILL_TYPE
	public int effect_param_1;
	public int effect_param_2;
	public int effect_param_3;

	// Construct
	public M_LeaderSkillRecord(){}

	/// <summary>
	/// ID exposes id as the record's key.
	/// </summary>
	public override int ID{
		get { return id; }
	}
}

// 管理テーブルクラス
public class DB_M_LeaderSkill : DB_Master<DB_M_LeaderSkill, M_LeaderSkillRecord>
{
	public DB_M_LeaderSkill()
	{
	}

	public override string	GetXmlFileName()
	{
		return "m_leader_skill";
	}

	// FriendNode passes the id as a uint.
	public M_LeaderSkillRecord Get(uint id)
	{
		// Casts to int and calls the int overload, so 5u looks up id 5; a value above int.MaxValue
		// wraps to a negative id before the lookup.
		return Get((int)id);
	}
}
