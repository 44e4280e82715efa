/// <summary>
/// Only the reward kinds are here. The battle result's drops come as {type, value}; the types use the
/// numbers of the present box's item_type (PresentNode: 1 card, 2 money, 6 level-cap item, 9 item).
/// </summary>
public class BattleStageRewardRecord
{
	public enum REWARD_TYPE
	{
		CARD = 1,		//カード
		MONEY = 2,		//マニー
		LEVELCAP = 6,	//レベルキャップアイテム
		ITEM = 9,		//アイテム
	};
}
