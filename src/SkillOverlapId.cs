/// <summary>
/// スキルの重ねがけ (SkillEffect.overlapId).
/// </summary>
public enum SkillOverlapId
{
	OVERLAP = 0,	//重複OK
	REFRESH,		//リフレッシュ
};
