/// <summary>
/// Enums for prefs keys, save results, scenes and simple tutorials; each counts up from zero, and a
/// trailing NUM or MAX gives the count.
/// </summary>
public enum PLAYER_PREFS_ID
{
	social_id = 0,
	NUM,
}

public enum SAVE_RET_CODE
{
	/// <summary>
	/// SUCCESS is zero, and every other code begins with ERR.
	/// </summary>
	SUCCESS = 0,
	ERR_BREAK,
	ERR_DONT_SAVE,
	ERR_APP_CHECK,
}

// シーン一覧
[System.Serializable]
public enum SCENE_INDEX
{
	TitleScene = 0,
	HomeScene,
	BattleMain,
	GachaScene,
	QuestScene,
	QuestAdvScene,
	TestScene,
	MenuScene,
	ShopScene,
	PurchaseScene,
	ProfileScene,
	SoundtestScene,
	CardScene,
	CardCatScene,
	CardCatResultScene,
	CardEvoScene,
	CardSellScene,
	CardBoxScene,
	CardSelectOneScene,
	CardSelectMultiScene,
	CardCollectionScene,
	DeckScene,
	DeckEditScene,
	FriendScene,
	FriendSearchScene,
	FriendCheckScene,
	DownLoadScene,
	BattleResultScene,
	ErrorScene,
	HelpScene,
	StoryScene,
	BackupScene,
	QAScene,
	FirstEntryScene,
	BattleMainTuto,
	DeckSceneTuto,
	ClientUpdateScene,
	ColosseumScene,
	ColosseumBattleResultScene,
	MissionScene,
	ItemScene,
	ShopTradeScene,
	DebugScene,
	Dummy,
	NUM,
	/// <summary>
	/// Empty sits at 9999, outside the 0 to NUM range, so NUM does not count it.
	/// </summary>
	Empty = 9999,
}

public enum SIMPLE_TUTO
{
	CARD_COMBINE = 0,
	QUEST_START,
	TUTO_CLEAR_HOME,
	MAX,
}
