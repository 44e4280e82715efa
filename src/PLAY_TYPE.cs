/// <summary>
/// M_QuestAdv.play_type: when a story plays. QuestScene also compares 3 (dungeon) and 5 (area).
/// </summary>
public enum PLAY_TYPE
{
	BATTLE_END = 1,	//ステージクリア後
};
