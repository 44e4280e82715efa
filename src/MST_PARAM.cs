/// <summary>
/// カードのパラメータ. Each is its bit in a leader skill's parameter set (BattleDefine.CheckBit),
/// the same bits as BattleDefine.TARGET_STATE_*.
/// </summary>
public enum MST_PARAM
{
	HP = 1 << 0,
	ATK = 1 << 1,
	MP = 1 << 2,
	INT = 1 << 3,
};
