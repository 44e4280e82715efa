/// <summary>
/// 種族 (M_Card.tribe_id). BattleDefine uses bit (value - 1) for each tribe, so the values start at 1.
/// </summary>
public enum TRIBE
{
	DRAGON = 1,		//ドラゴン
	DEMI_HUMAN,		//デミ・ヒューマン
	BEAST,			//ビースト
	BIRD,			//エレメンタル
	FAIRY,			//フェアリー
	NATURE,			//ネイチャー
	UNDEAD,			//アンデッド
	HYBRID,			//ハイブリッド
};
