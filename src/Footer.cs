/*
 * Handles the footer navigation buttons. Each call*Button plays the same sound effect and compares
 * the active scene's name with its target scene. If they differ, it runs the change-scene
 * callback, resets any state the target needs and calls ChangeScene. If they match, it runs the
 * same-scene callback and reopens the current scene's UI through GetSeneBase().OpenUI. Start and
 * SetFriendRequestNum show or hide two badge icons from user data and
 * GameWork.TempWork.m_friendRequest.
 */
using UnityEngine;
using UnityEngine.UI;

public class Footer : UIBase
{
	/// <summary>
	/// Optional hooks set from outside; each is null until its setter runs, and every button checks
	/// for null before invoking it, before the scene change or UI reopen.
	/// </summary>
	private System.Action onBtnSameScene;
	private System.Action onBtnChangeScene;

	/// <summary>
	/// Cached in Start so SetFriendRequestNum can toggle the badge without another GameObject.Find;
	/// stays null when no "Friend/Icon" object exists, and both users check for that.
	/// </summary>
	private GameObject friendRequestIconObj;

	void Start() {
		// Hides the option badge unless IsNotPlayed returns true for the local user's index; the
		// object is found globally by path, and a missing object is skipped.
		if (!SingletonMonoBehaviour <DB_T_UserQuestAdv>.Instance.IsNotPlayed(SingletonMonoBehaviour <DB_T_UserData>.Instance.m_indexMine)) {
			GameObject obj = GameObject.Find("Option/Icon");
			if (obj != null) {
				obj.SetActive(false);
			}
		}

		this.friendRequestIconObj = GameObject.Find("Friend/Icon");
		// A zero or negative stored request count hides the friend badge; a positive count leaves
		// it as authored in the scene.
		if (GameWork.TempWork.m_friendRequest <= 0 && this.friendRequestIconObj != null)	{
			this.friendRequestIconObj.SetActive(false);
		}
	}

	public void callHomeButton()
	{
		SoundManager.Instance.PlaySE("0202");
		
		// The check compares against the enum member's name, so scene names must match SCENE_INDEX
		// names exactly for the same-scene branch to be taken.
		if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != SCENE_INDEX.HomeScene.ToString())
		{
			if (this.onBtnChangeScene != null)
			{
				this.onBtnChangeScene();
			}
			ChangeScene(SCENE_INDEX.HomeScene);
		}
		else
		{
			if (this.onBtnSameScene != null)
			{
				this.onBtnSameScene();
			}
			GetSeneBase().OpenUI(false, true, true, false);
			// Only the home case also restarts the character's Open coroutine, which needs a
			// GameObject named Character carrying HomeCharacter in the scene.
			StartCoroutine(GameObject.Find("Character").GetComponent<HomeCharacter>().Open());
		}
	}

	public void callQuestButton()
	{
		SoundManager.Instance.PlaySE("0202");

		if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != SCENE_INDEX.QuestScene.ToString()) {
			if (this.onBtnChangeScene != null) {
				this.onBtnChangeScene();
			}
			//初期化
			GameWork.BattleWork.Init();
			// Entering QuestScene from elsewhere clears battle work, the event category and the
			// area, dungeon and stage IDs, so no earlier selection carries in.
			GameWork.TempWork.m_questEventCategory = string.Empty;
			GameWork.BattleWork.m_questAreaID = 0;
			GameWork.BattleWork.m_questDungeonID = 0;
			GameWork.BattleWork.m_questStageID = 0;
			ChangeScene(SCENE_INDEX.QuestScene);
		} else {
			if (this.onBtnSameScene != null) {
				this.onBtnSameScene();
			}
			GetSeneBase().OpenUI(false, true, true, false);
		}
	}

	public void callMemberButton()
	{
		SoundManager.Instance.PlaySE("0202");

		if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != SCENE_INDEX.CardScene.ToString()) {
			if (this.onBtnChangeScene != null) {
				this.onBtnChangeScene();
			}
			//初期化
			DB_T_UserDeck.Instance.AllRemove();
			// Deck and card tables are emptied only when entering CardScene from another scene;
			// tapping inside CardScene keeps them.
			DB_T_UserCard.Instance.AllRemove();

			ChangeScene(SCENE_INDEX.CardScene);
		} else {
			if (this.onBtnSameScene != null) {
				this.onBtnSameScene();
			}
			GetSeneBase().OpenUI(false, true, true, false);
		}
	}

	public void callGachaButton()
	{
		SoundManager.Instance.PlaySE("0202");
		if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != SCENE_INDEX.GachaScene.ToString()) {
			if (this.onBtnChangeScene != null) {
				this.onBtnChangeScene();
			}
			ChangeScene(SCENE_INDEX.GachaScene);
		} else {
			if (this.onBtnSameScene != null) {
				this.onBtnSameScene();
			}
			// Gacha, shop, friend and option use the three-argument OpenUI; home, quest and member
			// pass a fourth false argument.
			GetSeneBase().OpenUI(false, true, true);
		}
	}

	public void callShopButton()
	{
		SoundManager.Instance.PlaySE("0202");

		if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != SCENE_INDEX.ShopScene.ToString()) {
			if(this.onBtnChangeScene != null)
			{
				this.onBtnChangeScene ();
			}
			ChangeScene(SCENE_INDEX.ShopScene);
		} else {
			if(this.onBtnSameScene != null)
			{
				this.onBtnSameScene ();
			}
			GetSeneBase().OpenUI(false, true, true);
		}
	}

	public void callFriendButton()
	{
		SoundManager.Instance.PlaySE("0202");

		if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != SCENE_INDEX.FriendScene.ToString()) {
			if(this.onBtnChangeScene != null)
			{
				this.onBtnChangeScene ();
			}
			ChangeScene(SCENE_INDEX.FriendScene);
		}else{
			if(this.onBtnSameScene != null)
			{
				this.onBtnSameScene ();
			}
			GetSeneBase().OpenUI(false, true, true);
		}
	}

	public void callOptionButton()
	{
		SoundManager.Instance.PlaySE("0202");

		if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != SCENE_INDEX.MenuScene.ToString()) {
			if(this.onBtnChangeScene != null)
			{
				this.onBtnChangeScene ();
			}
			ChangeScene(SCENE_INDEX.MenuScene);
		}else{
			if(this.onBtnSameScene != null)
			{
				this.onBtnSameScene ();
			}
			GetSeneBase().OpenUI(false, true, true);
		}
	}

	public void SetCallBackChangeScene(System.Action onBtnChangeScene)
	{
		this.onBtnChangeScene = onBtnChangeScene;
	}

	public void SetCallBackSameScene(System.Action onBtnSameScene)
	{
		this.onBtnSameScene = onBtnSameScene;
	}

	public void SetFriendRequestNum(int num) {
		// The count is stored in TempWork so a later Start reads it; for example, 3 shows the
		// badge while 0 or -1 hides it.
		bool dispFlg = (0 < num) ? true : false;
		GameWork.TempWork.m_friendRequest = num;
		if(this.friendRequestIconObj != null) {
			this.friendRequestIconObj.SetActive(dispFlg);
		}
	}
}
