/// <summary>
/// スキル効果の表示色: the index of the skill cut-in belt (skill_cutin_belt_00..04).
/// </summary>
public enum FLASH_STATE_STR_COLOR
{
	NONE = 0,
	RED,
	CYAN,
	YELLOW,
	GRAY,
};
