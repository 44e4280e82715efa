/// <summary>
/// 攻撃射程 (M_Card.atk_range_id) as CardObject names it; the same values as ATK_RANGE_TYPE.
/// </summary>
public enum eAttackRange
{
	Relation_Range_Close = 1,
	Relation_Range_Middle,
	Relation_Range_Far,
};
