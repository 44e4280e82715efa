/// <summary>
/// アビリティの重ねがけ (AbillityEffect.overlapId).
/// </summary>
public enum AbilityOverlapId
{
	OVERLAP = 0,	//重複OK
	REFRESH,		//リフレッシュ
};
