/*
 * Drives the top bar: level or next-exp readout, coin count, a stamina gauge redrawn every frame,
 * an event button and a back button. The back and event buttons are kept opposite: each
 * SetBackButton* call shows or hides the back button and passes the reverse to SetEventBtnEnable,
 * which also requires isEnableEvent from Start. Awake wires the back button's click to prefer the
 * callback over the scene target. Start launches InitUI, which polls until the local user's record
 * exists before filling labels, and Update redraws the gauge from that same record.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Header : UIBase {

	/// <summary>
	/// Empty means no scene target; the click handler then uses the callback or only logs a
	/// warning.
	/// </summary>
	private SCENE_INDEX backButtonScene = SCENE_INDEX.Empty;
	private T_UserDataRecord UserData;
	private GameObject backButtonObject;
	public PurchaseDialog purchaseDialog;
	private System.Action backButtonCallback;
	/// <summary>
	/// True while the next-exp readout replaces the level number; callChangeExpDisp flips it.
	/// </summary>
	private bool dispNextExp;
	private GameObject nextExpObj;
	/// <summary>
	/// Active quest event found in Start; while null, callQuestEvent only plays its sound.
	/// </summary>
	private M_QuestEventRecord qeRec = null;
	private GameObject gobjEventButton = null;
	/// <summary>
	/// While false, SetEventBtnEnable hides the event button whatever it is passed.
	/// </summary>
	private bool isEnableEvent;

	public void SetBackButtonFunc(System.Action func) {
		backButtonCallback = func;
		// A non-null callback shows the back button and hides the event button; null does the
		// reverse, still subject to isEnableEvent.
		backButtonObject.SetActive(func != null);
		SetEventBtnEnable(func == null);
	}

	public void SetBackButtonScene(SCENE_INDEX scene) {
		GameWork.TempWork.m_returnScene = SCENE_INDEX.Empty;
		backButtonScene = scene;
		backButtonObject.SetActive(scene != SCENE_INDEX.Empty);
		SetEventBtnEnable(scene == SCENE_INDEX.Empty);
	}

	public void SetBackButtonActive(bool active) {
		backButtonObject.SetActive(active);
		SetEventBtnEnable(!active);
	}

	public void callMenuButton() {
		ChangeScene(SCENE_INDEX.MenuScene);
	}

	public void callQuestEvent() {
		//イベントチャート
		if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != SCENE_INDEX.QuestScene.ToString()
			&& qeRec != null) {
			GameWork.TempWork.m_questEventCategory = qeRec.quest_category;
			GameWork.BattleWork.m_questAreaID = 0;
			GameWork.BattleWork.m_questDungeonID = 0;
			GameWork.BattleWork.m_questStageID = 0;
			
			ChangeScene(SCENE_INDEX.QuestScene);
		}
		// Inside QuestScene the reload happens only when no event category is already set.
		if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == SCENE_INDEX.QuestScene.ToString()
			&& qeRec != null
			&& GameWork.TempWork.m_questEventCategory == string.Empty)
		{
			GameWork.TempWork.m_questEventCategory = qeRec.quest_category;
			GameWork.BattleWork.m_questAreaID = 0;
			GameWork.BattleWork.m_questDungeonID = 0;
			GameWork.BattleWork.m_questStageID = 0;
			
			ChangeScene(SCENE_INDEX.QuestScene);
		}
		
		// The sound plays in every case, even when neither branch runs.
		SoundManager.Instance.PlaySE("0202");

	}
	
	public void callCoinPlusButton() {
		ChangeScene(SCENE_INDEX.PurchaseScene);
	}

	public void callChangeExpDisp() {
		SoundManager.Instance.PlaySE("0207");
    	ImageNumber levelText = transform.Find("Level/LevelNum").GetComponent<ImageNumber>();

		if(this.dispNextExp){
			//レベル表示
			levelText.SetActive(true);
			this.nextExpObj.SetActive(false);
			this.dispNextExp = false;
		}else{
			//次の経験値表示
			levelText.SetActive(false);
			// Moved to last sibling so it draws above the other Level children once shown.
			this.nextExpObj.transform.SetAsLastSibling();
			this.nextExpObj.SetActive(true);
			this.dispNextExp = true;
		}
	}

	// Use this for initialization
	void Awake() {
		//event assign
		gobjEventButton = transform.Find("EventButton").gameObject;

		//button controller assign
        backButtonObject = transform.FindChild("BackButton").gameObject;
		// When both are set, the callback wins over the scene target; the sound plays after either
		// path.
		backButtonObject.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => {
			if(backButtonCallback != null) {
				backButtonCallback();
			}
			else if(backButtonScene != SCENE_INDEX.Empty) {
				ChangeScene(backButtonScene);
			}
			else {
				UnityEngine.Debug.LogWarning("通常ここには来ません");
			}
			SoundManager.Instance.PlaySE("0203");
		});
		// With neither target set yet, the back button is hidden; otherwise the event button is
		// hidden instead.
		if(backButtonScene == SCENE_INDEX.Empty && backButtonCallback == null) {
			backButtonObject.SetActive(false);
		}
		else {
			SetEventBtnEnable(false);
		}

		//get level bar
		nextExpObj = transform.Find("Level/NextExp").gameObject;
		nextExpObj.SetActive(false);
    }

    public void Start() {

		// Started by string name, so renaming InitUI stops this call from finding it.
		StartCoroutine("InitUI");

		//event chart date check
		qeRec = DB_M_QuestEvent.Instance.GetEnable();
		
		// A null event record clears isEnableEvent and hides the button, and later
		// SetEventBtnEnable(true) calls cannot show it.
		if(qeRec != null) {
			isEnableEvent = true;
		}
		else {
			isEnableEvent = false;
			SetEventBtnEnable(false);
		}
	}
	
	public void Update() {
		UpdateVitalGauge();
	}

	public IEnumerator InitUI() {

		// Polls once per frame until the local user's record loads, since the level and coin
		// labels read from it.
		do {
			UserData = DB_T_UserData.Instance.Get(DB_T_UserData.Instance.m_indexMine);
			yield return 1;
		} while(UserData == null);
		
		//Set Level
    	ImageNumber levelText = transform.Find("Level/LevelNum").GetComponent<ImageNumber>();
		levelText.Setvalue(UserData.level);
		
		//Set NowExp and NextExp 
    	Text ExpText = transform.Find("Level/NextExp/ExpText").GetComponent<Text>();
		//falseなら次のレベルが無い
        if (GameWork.TempWork.m_nextExp != 0) {
        	ExpText.text = (GameWork.TempWork.m_nextExp - GameWork.TempWork.m_nowExp).ToString();
		}
		else {
		transform.Find("Level/NextExp/BaseText").gameObject.SetActive(false);
		ExpText.text = GameWork.TempWork.m_nowExp.ToString();
      	}
		
		UpdateCoinNum();
		
		//現在の経験値
		Image levelBar = transform.FindChild("Level").FindChild("Bar").GetComponent<Image>();
		// Fill is current over next exp; for example, 320 / 500 gives 0.64.
		levelBar.fillAmount = (float)GameWork.TempWork.m_nowExp / (float)GameWork.TempWork.m_nextExp;
    }

	/// <summary>
	/// Adds the seconds to the Unix epoch and shifts by the device's current local-minus-UTC
	/// offset, giving local time.
	/// </summary>
	private System.DateTime UnixTimestamp2Datetime(long timestamp)
	{
		System.DateTime unix_start = new System.DateTime(1970, 1, 1, 0, 0, 0);
		System.TimeSpan time_diff = System.DateTime.Now - System.DateTime.UtcNow;
		System.DateTime datetime = unix_start.AddSeconds(timestamp) + time_diff;
		return datetime;
	}
	
	
	private void UpdateVitalGauge()
	{
		//Get VitalDate
		UserData = DB_T_UserData.Instance.Get (DB_T_UserData.Instance.m_indexMine);
		// Returns until the record exists, so Update does nothing before loading finishes.
		if (UserData == null) {
			return;			
		}
		int vital = UserData.GetVital() ;
		int vital_max = UserData.vital_max;
		
		//Load Object
        Image vitalBar = gameObject.transform.FindChild("ActionGauge").FindChild("Bar").GetComponent<Image>();
        Text vitalText = gameObject.transform.FindChild("ActionGauge").FindChild("Text").GetComponent<Text>();
        Text vitalTime = gameObject.transform.FindChild("ActionGauge").FindChild("Heal").GetComponent<Text>();
		
		
		//アクションゲージ調整
		vitalBar.fillAmount = (float)vital / (float)vital_max;
		
		string vital_color = "white";
		// Stamina above maximum is coloured through rich-text markup; for example, 120/100 shows
		// 120 in yellow, and Image clamps the 1.2 fill to 1.
		if (vital > vital_max) {
			vital_color = "#FFEA00";
		}
		//アクション表示調整
		vitalText.text = "<color=" + vital_color + ">" +vital.ToString() + "</color>" + "/" + vital_max.ToString() ;
		
		int NextHealTime = DB_T_UserData.Instance.GetNextHealTime(DB_T_UserData.Instance.m_indexMine);

		// The countdown shows only below maximum; for example, a NextHealTime of 125 seconds
		// displays 2:05.
		if (vital_max > vital)
		{
			string min = ((vital >= vital_max) ? "0" : (NextHealTime/60).ToString().PadLeft(1, '0'));
			string sec = ((vital >= vital_max) ? "00" : (NextHealTime%60).ToString().PadLeft(2, '0'));
			vitalTime.text = min + ":" + sec;
		}else{
			vitalTime.text = string.Empty;
		}
	}

	public void UpdateCoinNum()
	{
		// Reads the UserData cached by InitUI or UpdateVitalGauge, so one of them must have loaded
		// the record first.
		transform.Find("Coin/Text").GetComponent<Text>().text = UserData.GetCoin().ToString();
	}

	//Dialogの呼び出しはここに。
	//Open用関数があるのでdialogはActive=trueで。
	public void PurchaseDialogOpen () {
		purchaseDialog.callOpen ();
	}

	public void SetEventBtnEnable(bool enable) {
		// Both the gate and the request must be true to show the button; any other combination
		// hides it.
		if(isEnableEvent && enable) {
			gobjEventButton.SetActive(true);
		}
		else {
			gobjEventButton.SetActive(false);
		}
	}
}
