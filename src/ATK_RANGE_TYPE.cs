/// <summary>
/// 攻撃射程 (M_Card.atk_range_id): the type icon suffix _1, _2, _3.
/// </summary>
public enum ATK_RANGE_TYPE
{
	NEAR = 1,		//近距離
	LONG,			//中距離
	FAR,			//遠距離
};
