using System.Collections.Generic;

/// <summary>
/// Holds short-lived values passed between scenes: return and next scenes, quest event and story
/// IDs, list positions, experience numbers, result messages, an error message, codes and a friend
/// request count. The constructor runs Init to set defaults.
/// </summary>
public class TempWork {

	public SCENE_INDEX m_returnScene;
	public string m_questEventCategory;
	public int m_questAdvID;
	public SCENE_INDEX m_questAdvNextScene;
	public float list1Value;
	public float list2Value;

	public Dictionary<string,object> m_CardCatResult;
	public int m_nowExp;
	public int m_nextExp;
	public string m_GetSpRewardMess;

	public string m_NewDungeonMess;
	public string m_NewAreaMess;
	public string m_BaseHpUpMess;

	public string m_errMsg;

	public string m_preregistCode;

	public string m_bannerParam;

	public int m_friendRequest;

	public TempWork() { Init(); }

	/// <summary>
	/// The return scene starts at DebugScene, while the story's next scene starts at HomeScene.
	/// Both list values and both experience values start at 1. m_CardCatResult is not assigned
	/// here.
	/// </summary>
	public void Init() {
		m_returnScene = SCENE_INDEX.DebugScene;
		m_questEventCategory = string.Empty;
		m_questAdvID = 0;
		m_questAdvNextScene = SCENE_INDEX.HomeScene;
		list1Value = 1f;
		list2Value = 1f;
		m_nowExp = 1;
		m_nextExp = 1;
		m_GetSpRewardMess = string.Empty;
		m_NewDungeonMess = string.Empty;
		m_NewAreaMess = string.Empty;
		m_BaseHpUpMess = string.Empty;
		m_errMsg = string.Empty;
		m_preregistCode = string.Empty;
		m_bannerParam = string.Empty;
		m_friendRequest = 0;
	}
}
