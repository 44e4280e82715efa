/// <summary>
/// Seven tutorial flag indexes; NUM equals seven, their count.
/// </summary>
public enum TUTO_FLAG_INDEX
{
	OPENING,
	FIRST_PUZZLE,
	FIRST_LIVE,
	FIRST_GACHA,
	FIRST_FASHION_STORE,
	FIRST_FASHION_SET,
	FIRST_SHOP,
	NUM,
};
