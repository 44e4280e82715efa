/// <summary>
/// オーラ属性 (M_Card.aura_id). BattleDefine uses bit (value - 1) for each aura, so the values start at 1.
/// </summary>
public enum LETTER
{
	RED = 1,		//レッド
	BLUE,			//ブルー
	GREEN,			//グリーン
	YELLOW,			//イエロー
};
