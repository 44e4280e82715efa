/// <summary>
/// カードの行動タイプ (M_Card.action_type_id), the same values as DB_M_Card.TYPE_*.
/// </summary>
public enum CARD_ACTION_TYPE
{
	ATTACKER = 1,	//アタッカー
	SHOOTER,		//シューター
	HEALER,			//ヒーラー
	BOOSTER,		//ブースター
};
