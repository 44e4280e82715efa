/// <summary>
/// レベル表示の種類 (T_UserCardRecord: 0, 1, 2).
/// </summary>
public enum LEVEL_DISP_TYPE
{
	NONE = 0,		//数値
	LEVEL_MAX,		//レベル最大
	LEVEL_CAP_MAX,	//レベルキャップ最大
};
