/// <summary>
/// 射程変更スキルの種類 (M_Skill.effect_param_1 of SKILL_TYPE.CHANGE_RANGE).
/// </summary>
public enum ChangeRangeType
{
	ACT_TO_ATK = 1,
	ATK_TO_ACT,
	ACT_TO_INT,
};
