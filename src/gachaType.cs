/// <summary>
/// ガチャの種類 (gacha_type of the server's gacha list). 1 and 2 are the normal draws
/// (GachaScene's normalOnceID, normalMutiID); the free draw before the end of the tutorial is 100.
/// </summary>
public enum gachaType
{
	GACHA_TYPE_POINT = 3,		//ピックアップポイントガチャ
	GACHA_TYPE_POINT_TEN,
	GACHA_TYPE_COIN_5,			//確定☆５
	GACHA_TYPE_COIN_50,
	GACHA_TYPE_EVENT,			//確定☆４
	GACHA_TYPE_EVENT_TEN,
	GACHA_TYPE_FREE = 100,		//チュートリアル
};
