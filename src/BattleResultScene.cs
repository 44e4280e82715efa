/*
 * Runs the screen shown after a battle. SceaneStart sends the outcome, packed with MessagePack and
 * encrypted, to the quest-end API, then stores the returned user, adventure and unlock data in the
 * local tables and in GameWork.TempWork. It then builds one timed GoTweenFlow that slides the
 * panels in, fills the experience gauge across any rank-ups and pops in the drop icons.
 * SceaneUpdate then runs a state machine in which taps, dialog callbacks and the friend buttons
 * move through result, level-up, event point, friend and a chain of reward, area, dungeon and base
 * HP popups. Each Init method either shows its step and sets the state, or falls straight through
 * to the next step, and the chain ends in EXIT, which picks the next scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene controller that fills in the MainSceneBase hooks: SceaneAwake caches objects, SceaneStart
/// loads data and builds the animation, and SceaneUpdate advances the state machine.
/// </summary>
public class BattleResultScene : MainSceneBase {
	/// <summary>
	/// Steps of the result flow. EVENT_POINT, FRIEND and POPUP do nothing per frame; they wait for
	/// a dialog callback or a button handler to move on.
	/// </summary>
	private enum SCENE_STATE {
		NONE,
		RESULT_ANIM,
		RESULT,
        LEVEL_UP,
        EVENT_POINT,
        FRIEND,
        FRIEND_REQUEST,
        CARD_FAVE_EXP,
        POPUP,
        EXIT,
        NUM,
    }

	/// <summary>
	/// Starts as NONE, so SceaneUpdate does nothing until SceaneStart has chosen a state.
	/// </summary>
	SCENE_STATE		m_state	= SCENE_STATE.NONE;
	/// <summary>
	/// One request component is reused for the quest-end call, the tutorial state update and the
	/// friend request. It is added in SceaneAwake.
	/// </summary>
	WWW_Array		m_www;
	MsgPack.ObjectPacker	m_packer;

	private Transform m_tranTitle;
	private Transform m_tranCharBG;
	private Transform m_tranName;
	private Transform m_tranFrame1;
	private Transform m_tranFrame2;

	private Image m_TouchIcon;

	private Transform m_tranLevelUp;
	private RectTransform m_tranLevelUpTitle;

	private GameObject m_gobjFriend;

	private Text m_txtGetMoney;

	/// <summary>
	/// Experience gauge image. Its fillAmount runs from 0 to 1 within one rank and is reset to 0 at
	/// each rank-up.
	/// </summary>
	private Image m_tranExpGaue;
	private ImageNumber m_textTextRank;

	private GameObject m_popup;

	private TextDrumRoll m_textNextPoint;

	private Transform m_tranFavExp;

	private GoTweenFlow m_goFlow;

	/// <summary>
	/// Set only when the server reports is_level_up as 1. InitLevelUp uses it to choose between the
	/// level-up window and skipping ahead.
	/// </summary>
	private bool m_isLevelUp;
	/// <summary>
	/// Values taken from the user record before the new user data replaces it. They are shown as
	/// the "old" column of the level-up window.
	/// </summary>
	private int m_oldLevel;
	private int m_oldVital;
	private int m_oldFriendNum;

	/// <summary>
	/// Index of the next gauge_param segment to load when a segment finishes. It starts at 1
	/// because segment 0 is set up before the flow plays.
	/// </summary>
	private int m_gaugeCount;

	/// <summary>
	/// Set when the battle result includes a friend entry. The two IDs point at the user and card
	/// records added from that entry.
	/// </summary>
	bool m_isFriend;
	int m_friendUserID;
	int m_friendCardID;

	int		m_useDeckID;

	int		m_getCardFavExp;
	Dictionary<string, object> m_dictCardFav;

	/// <summary>
	/// Empty when the result has no event_point. Any other value is shown in a dialog before the
	/// friend step.
	/// </summary>
	string	m_eventPointMess;

	BattleTutorial	m_tutorial;

	/// <summary>
	/// 0 means no story adventure is pending. A positive value is the adventure to play on exit,
	/// and -1 is set during the tutorial. Any nonzero value suppresses the reward and unlock
	/// popups.
	/// </summary>
	int m_advID;

	/// <summary>
	/// Finds UI objects by their hierarchy names and hides the touch icon, level-up, friend,
	/// rank-up title and FavExp objects. Each of these is shown only when its own step begins.
	/// </summary>
	protected override void SceaneAwake() {
		m_tranTitle			= GameObject.Find("Title").transform;
		m_tranCharBG		= GameObject.Find("BG").transform;
		m_tranName			= GameObject.Find("DungeonName").transform;
		m_tranFrame1		= GameObject.Find("Money").transform;
		m_tranFrame2		= GameObject.Find("Exp").transform;
		m_TouchIcon			= GameObject.Find("TouchIcon").GetComponent<Image>();
		m_TouchIcon.enabled = false;
		m_tranLevelUp		= GameObject.Find("LevelUp").transform;
		m_tranLevelUp.gameObject.SetActive(false);
		m_gobjFriend		= GameObject.Find("Friend");
		m_gobjFriend.SetActive(false);
		m_tranExpGaue		= GameObject.Find("Exp/GaugeNextPoint").GetComponent<Image>();
		m_textTextRank		= GameObject.Find("Exp/NumImageRank").GetComponent<ImageNumber>();
		m_popup				= GameObject.Find("Popup");
		m_textNextPoint		= GameObject.Find("Exp/TextNextPoint").GetComponent<TextDrumRoll>();
		m_tranLevelUpTitle	= GameObject.Find("RankUpTitle").GetComponent<RectTransform>();
		m_tranLevelUpTitle.gameObject.SetActive(false);
		m_tranFavExp		= GameObject.Find("FavExp").GetComponent<RectTransform>();
		m_tranFavExp.gameObject.SetActive(false);

		m_www = gameObject.AddComponent<WWW_Array>();

		m_isLevelUp = false;

		m_isFriend	= false;

        m_advID = 0;

        CardInfo.isAllCtrFavDisenable = false;
    }

    protected override System.Collections.IEnumerator SceaneStart() {
        // If the battle data was already handled (it is cleared at the end of this method), no
        // request is sent. With m_autoFadeIn false, EXIT goes to HomeScene unless the tutorial is
        // unfinished.
        if(!GameWork.BattleWork.m_isEnable) {
            m_state = SCENE_STATE.EXIT;
            m_autoFadeIn = false;
            yield break;
        }

        m_packer			= new MsgPack.ObjectPacker();

        // Request payload. turn is sent as uint, and the other fields are passed as they are
        // stored in BattleWork.
        Dictionary<string, object> dctSendData = new Dictionary<string, object>();
        dctSendData.Add("win", GameWork.BattleWork.m_win);
        dctSendData.Add("turn", (uint)GameWork.BattleWork.m_turn);
		dctSendData.Add("battle_id", GameWork.BattleWork.m_battleID);
		dctSendData.Add("stage_id", GameWork.BattleWork.m_questStageID);
		dctSendData.Add("use_coin", GameWork.BattleWork.m_useCoin);
		dctSendData.Add("quest_type", GameWork.BattleWork.m_questType);

		Debug.Log("battle_id:"+GameWork.BattleWork.m_battleID);

		// The dictionary is packed to MessagePack bytes, encrypted with the fixed key and IV, and
		// posted as the single "data" form field.
		string encrypt = Encrypt.EncryptRJ256(GameDefine.ENC_KEY, GameDefine.ENC_IV, m_packer.Pack(dctSendData));
		m_www.AddField("data", encrypt);

		// Waits for the request. Afterwards m_Dict holds the decoded response that the rest of
		// this method reads.
		yield return StartCoroutine(m_www.Access(GameDefine.URL_DOMAIN_API + "quest/qeust_end", true));

		// 自分の情報の情報を取得.
		T_UserDataRecord userDataRecord = DB_T_UserData.Instance.Get(DB_T_UserData.Instance.m_indexMine);

		// The user record fetched just above still holds pre-battle values here. Its level is the
		// starting rank on the gauge, and the gauge callbacks increment it.
		Dictionary<string, object> battle_result = (Dictionary<string, object>)m_www.m_Dict["battle_result"];

		Dictionary<string, object> stage_clear = (Dictionary<string, object>)m_www.m_Dict["stage_clear"];
        // A stage_clear block carries experience, unlocks and new user data. Without it, only
        // user_data is stored.
        if (stage_clear != null) {
            Dictionary<string, object> next_exp = (Dictionary<string, object>)m_www.m_Dict["next_exp"];
            GameWork.TempWork.m_nowExp = System.Convert.ToInt32(next_exp["now_exp"]);
            GameWork.TempWork.m_nextExp = System.Convert.ToInt32(next_exp["needExp"]);
            // Old level, vitality and friend limit are saved before the Add below overwrites the
            // user record with new_user_data.
            if (System.Convert.ToInt32(stage_clear["is_level_up"]) == 1) {
                m_isLevelUp = true;

                m_oldLevel = userDataRecord.level;
                m_oldVital = userDataRecord.vital_max;
                m_oldFriendNum = userDataRecord.GetFreindNumMax();
            }

            DB_T_UserData.Instance.Add((Dictionary<string, object>)stage_clear["new_user_data"]);

            if (stage_clear.ContainsKey("adv")) {
                DB_T_UserQuestAdv.Instance.AddList((IList)stage_clear["adv"]);
            }

            // Only the presence of the key matters, not its value. When it is present, the stored
            // area (or dungeon) ID is reset to 0.
            if (stage_clear.ContainsKey("is_area_clear")) {
                GameWork.BattleWork.m_questAreaID = 0;
            }
            if (stage_clear.ContainsKey("is_dungeon_clear")) {
                GameWork.BattleWork.m_questDungeonID = 0;
            }

            //---------------------
            IList list = (IList)stage_clear["new_area"];
            // Message is a header line, a blank line, then each unlocked area name in brackets,
            // one per line. For IDs [3,5] it reads header, blank, 【name3】, newline, 【name5】. An
            // empty list leaves the message empty, so InitNewArea skips its popup.
            GameWork.TempWork.m_NewAreaMess = string.Empty;
            if (list.Count > 0) {
                GameWork.TempWork.m_NewAreaMess += "新しいエリアが開放されました\n\n";
                for (int i = 0; i < list.Count; ++i) {
                    if (i != 0) {
                        GameWork.TempWork.m_NewAreaMess += "\n";
                    }
                    GameWork.TempWork.m_NewAreaMess += "【"+DB_M_QuestArea.Instance.Get(System.Convert.ToInt32(list[i])).name+"】";
                }
            }

            //---------------------
            list = (IList)stage_clear["new_dungeon"];
            GameWork.TempWork.m_NewDungeonMess = string.Empty;
            if (list.Count > 0) {
                // Same layout as the area message, but built from dungeon master names.
                GameWork.TempWork.m_NewDungeonMess = "新しいダンジョンが開放されました\n\n";
                for (int i = 0; i < list.Count; ++i) {
                    if(i != 0) {
                        GameWork.TempWork.m_NewDungeonMess += "\n";
                    }
                    GameWork.TempWork.m_NewDungeonMess += "【" + DB_M_QuestDungeon.Instance.Get(System.Convert.ToInt32(list[i])).name + "】";
                }
            }

            //---------------------
            list = (IList)stage_clear["get_reward"];
            // Each reward string gets the "acquired" suffix, with entries separated by newlines,
            // and a closing note points to the present box. With no rewards the message stays
            // empty and its popup is skipped.
            GameWork.TempWork.m_GetSpRewardMess = string.Empty;
            if (list.Count > 0) {
                for (int i = 0; i < list.Count; ++i) {
                    if (i != 0) {
                        GameWork.TempWork.m_GetSpRewardMess += "\n";
                    }
                    GameWork.TempWork.m_GetSpRewardMess += list[i] + " を獲得！";
                }
                GameWork.TempWork.m_GetSpRewardMess += "\n\nプレゼントBOXをご確認下さい";
            }

            // Stored as sent. An empty string skips the base HP popup.
            GameWork.TempWork.m_BaseHpUpMess = stage_clear["base_hp_up_mess"].ToString();
        } else {
            DB_T_UserData.Instance.Add((Dictionary<string, object>)m_www.m_Dict["user_data"]);
        }

        // ストーリーイベントシナリオをみていなければ再生させる.
        foreach (T_UserQuestAdvRecord adv in DB_T_UserQuestAdv.Instance.GetByGroup(DB_T_UserData.Instance.m_indexMine)) {
            if (adv.released == 0) {
                // まだみていないアドベンチャーパートなら.
                M_QuestAdvRecord m_adv = DB_M_QuestAdv.Instance.Get(adv.quest_adv_id);
                if (m_adv.play_type == (int)PLAY_TYPE.BATTLE_END) {
                    if (m_adv.play_param_1 == GameWork.BattleWork.m_questStageID) {
                        m_advID = adv.quest_adv_id;
                    }
                }
            }
        }
        


        // The tutorial overlay starts closed and is opened at fixed steps later in the flow.
        m_tutorial = GameObject.Find("Tutorial").GetComponent<BattleTutorial>();
        m_tutorial.Close();

        // チュートリアル中なら.
        {
            T_UserDataRecord ud = DB_T_UserData.Instance.GetMine();
            // While the tutorial is unfinished, the server and local record are moved to
            // END_ADV_1, and m_advID is set to -1. That skips the popup chain, and EXIT goes to
            // FirstEntryScene.
            if (!ud.CheckTutoClear()) {

				GameWork.PlayerData.SetTutoState(TUTO_STATE.BATTLE_RESULT_01);

				yield return StartCoroutine(DB_T_UserData.Instance.UpdateTutoState(m_www, TUTO_STATE.END_ADV_1));
				ud.tuto_state	= (int)TUTO_STATE.END_ADV_1;
				DB_T_UserData.Instance.Add(ud);

				m_advID = -1;
            }
        }



        

		// Result code: 0 means the server rejected the battle data, 1 shows the result screen, and
		// any other value exits immediately.
		int result = System.Convert.ToInt32(battle_result["ret"]);

		switch(result) {
		case 0: {	// パラメータ不正.
			// Hides the result panel and waits in POPUP; closing the dialog sets EXIT.
			SingletonMonoBehaviour<DialogManager>.Instance.Normal(m_popup, "無効な戦闘データが送信されました",
				() => {
					m_state = SCENE_STATE.EXIT;
				}, string.Empty);

			GameObject.Find("Result").SetActive(false);

			m_state = SCENE_STATE.POPUP;
		}	break;

		case 1: {
			m_state = SCENE_STATE.RESULT_ANIM;

			// A single flow holds every entrance tween on one timeline. Its completion handler
			// moves the scene to RESULT.
			m_goFlow = new GoTweenFlow();
			m_goFlow.autoRemoveOnComplete = true;

			// 初期化.
			GameObject.Find("Exp/TextAddPoint").GetComponent<Text>().text = "+" + battle_result["exp"].ToString();

			m_txtGetMoney = GameObject.Find("Money/TextMoney").GetComponent<Text>();
			m_txtGetMoney.text = battle_result["point"].ToString();

			GameObject.Find("DungeonName/Text").GetComponent<Text>().text = battle_result["name"].ToString();

            // Drum-roll counter for experience left to the next rank. Values above 999999 (seven
            // or more digits) switch to a smaller font.
            m_textNextPoint.m_number = System.Convert.ToInt32(stage_clear["next_exp"]);
            m_textNextPoint.m_strHead = "<size=13>次のランクまで残り  </size>";

            if (m_textNextPoint.m_number > 999999)
            {
                m_textNextPoint.m_textNum.fontSize = 15;
            }

			m_eventPointMess	= string.Empty;
			if(battle_result.ContainsKey("event_point")) {
				m_eventPointMess	= battle_result["event_point"].ToString();
			}

			// フレンド情報をセット.
			if (battle_result.ContainsKey("friend")) {
				Dictionary<string, object> friendData = (Dictionary<string, object>)battle_result["friend"];

				m_isFriend = true;

				// ユーザー.
				Dictionary<string, object> dict = (Dictionary<string, object>)friendData["user"];
				m_friendUserID = System.Convert.ToInt32(dict["id"]);
				DB_T_UserData.Instance.Add(dict);
				// カード.
				dict = (Dictionary<string, object>)friendData["card"];
				m_friendCardID = System.Convert.ToInt32(dict["id"]);
				DB_T_UserCard.Instance.Add(dict);
			}

			float starTime = 0f;

			//---------------
			// タイトル

			Vector3 start = m_tranTitle.transform.localPosition;
			// Title starts 100 units above its layout position and drops back to it over 0.5 s at
			// time 0.
			start.y += 100f;

			Vector3 goal = m_tranTitle.transform.localPosition;

			m_tranTitle.transform.localPosition = start;

			GoTween tweenPos = new GoTween(m_tranTitle.transform, 0.5f, new GoTweenConfig()
				.localPosition(goal));

			m_goFlow.insert(starTime, tweenPos);

			//---------------
			// キャラ.
			start = m_tranCharBG.transform.localPosition;
			// Character background starts at x = 0, moves to its layout position, and fades from
			// alpha 0 to 1, both starting at time 0.
			start.x = 0;

			goal = m_tranCharBG.transform.localPosition;

			m_tranCharBG.transform.localPosition = start;

			tweenPos = new GoTween(m_tranCharBG.transform, 0.5f, new GoTweenConfig()
				.localPosition(goal));

			Image img = m_tranCharBG.GetComponent<Image>();

            // Waits for the bust-up sprite to load before building the fade, so the flow is still
            // unstarted during this yield.
            yield return StartCoroutine(SingletonMonoBehaviour<SpriteMng>.Instance.LoadAsync("Sprite/QuestAdv/Bustup/010002", (Sprite spr) => {
                m_tranCharBG.GetComponent<Image>().sprite = spr;
            }));

            img.color = new Color(1f, 1f, 1f, 0f);

			GoTween tweenColor = new GoTween(img, 0.5f, new GoTweenConfig()
				.colorProp("color", new Color(1f, 1f, 1f, 1f)));

			m_goFlow.insert(starTime, tweenPos);
			m_goFlow.insert(starTime, tweenColor);

			//---------------
			// 名称.
			start = m_tranName.transform.localPosition;
			// Name, money and experience panels each slide in from 500 units left over 0.3 s with
			// CubicIn. They start at 0.7 s, 1.0 s and 1.3 s, so the experience panel is in place
			// at 1.6 s.
			start.x -= 500f;

			goal = m_tranName.transform.localPosition;

			m_tranName.transform.localPosition = start;

			tweenPos = new GoTween(m_tranName.transform, 0.3f, new GoTweenConfig()
				.localPosition(goal)
				.setEaseType(GoEaseType.CubicIn));

			m_goFlow.insert(0.7f, tweenPos);

			//---------------
			start = m_tranFrame1.transform.localPosition;
			start.x -= 500f;

			goal = m_tranFrame1.transform.localPosition;

			m_tranFrame1.transform.localPosition = start;

			tweenPos = new GoTween(m_tranFrame1.transform, 0.3f, new GoTweenConfig()
				.localPosition(goal)
				.setEaseType(GoEaseType.CubicIn));

			m_goFlow.insert(1.0f, tweenPos);

			//---------------
			start = m_tranFrame2.transform.localPosition;
			start.x -= 500f;

			goal = m_tranFrame2.transform.localPosition;

			m_tranFrame2.transform.localPosition = start;

			tweenPos = new GoTween(m_tranFrame2.transform, 0.3f, new GoTweenConfig()
				.localPosition(goal)
				.setEaseType(GoEaseType.CubicIn));

			m_goFlow.insert(1.0f + 0.3f, tweenPos);

			// ゲージ.
			starTime = 1.0f + 0.3f + 0.3f;

			// One entry per gauge segment. Rates are in thousandths: a start_rate of 250 gives a
			// starting fill of 0.25.
			IList gauge_param = (IList)stage_clear["gauge_param"];

			float start_rate = System.Convert.ToInt32(stage_clear["start_rate"]) / 1000.0f;

			m_tranExpGaue.fillAmount = start_rate;
			m_textTextRank.Setvalue(userDataRecord.level);

			m_gaugeCount = 1;
			GoTween[] tweenGauge = new GoTween[gauge_param.Count];
			Dictionary<string, object> param = (Dictionary<string, object>)gauge_param[0];
			float execRate = System.Convert.ToInt32(param["goal_rate"]) / 1000.0f;

			// The counter for the first segment runs for the same time as that segment's gauge
			// tween (1 s times its rate) and counts from exp_start to exp_goal.
			m_textNextPoint.SetAnime(1.0f * execRate, starTime,
				System.Convert.ToInt32(param["exp_start"]),System.Convert.ToInt32(param["exp_goal"]));

			for (int i = 0; i < gauge_param.Count; ++i) {
				param = (Dictionary<string, object>)gauge_param[i];
				execRate = System.Convert.ToInt32(param["goal_rate"]) / 1000.0f;

				// A goal rate of zero or less is raised to 0.01, so the tween still has a small
				// duration and target.
				if (0.0f >= execRate) {
					execRate = 0.01f;
				}

				// A full bar takes 1 s. A goal_rate of 500 fills to 0.5 in 0.5 s with linear
				// easing.
				tweenGauge[i] = new GoTween(m_tranExpGaue, 1.0f * execRate, new GoTweenConfig()
					.floatProp("fillAmount", execRate)
					.setEaseType(GoEaseType.Linear));

				start_rate = 0f;

				// Every segment except the last ends in a rank-up. The callback empties the bar,
				// adds 1 to the displayed rank, bounces the number and starts the counter for the
				// next segment. With three segments it fires twice, the rank rises by 2 and
				// m_gaugeCount goes from 1 to 3.
				if (i != gauge_param.Count - 1) {
					tweenGauge[i].setOnCompleteHandler((AbstractGoTween) => {
						m_tranExpGaue.fillAmount = 0.0f;
						userDataRecord.level += 1;
						m_textTextRank.Setvalue(userDataRecord.level);

						m_textTextRank.SetScale(new Vector3(1.95f, 1.3f, 1f));
						m_textTextRank.ScaleTo(0.05f, 0.8f);

						param = (Dictionary<string, object>)gauge_param[m_gaugeCount];
						execRate = System.Convert.ToInt32(param["goal_rate"]) / 1000.0f;
						m_textNextPoint.SetAnime(1.0f * execRate, 0f,
							System.Convert.ToInt32(param["exp_start"]), System.Convert.ToInt32(param["exp_goal"]));

						m_gaugeCount += 1;
					});
				}

				m_goFlow.insert(starTime, tweenGauge[i]);

				// The next segment starts 0.05 s after this one ends. For rates 1.0 and 0.4 from
				// 1.6 s, the segments run at 1.6–2.6 and 2.65–3.05, and drops begin at 3.1 s.
				starTime += 1.0f * execRate + 0.05f;	// 直後に0.05秒余剰を入れておく.
			}

			// アイテム.
			GameObject gobjDropIcon	= GameObject.Find("DropIcon");
			IList listDrop		= (IList)battle_result["drop"];
			int count = 0;
			foreach(Dictionary<string, object> reward in listDrop) {
				Debug.Log("drop:"+reward["type"]+","+reward["value"]);

				Transform	tran	= null;
				float		scale	= 1.0f;

				// Each known reward type instantiates its icon. Cards use scale 0.42, items 0.7
				// and others 1. An unknown type leaves tran null, so it gets no icon and takes no
				// grid slot.
				switch(System.Convert.ToInt32(reward["type"])) {
                case (int)BattleStageRewardRecord.REWARD_TYPE.CARD: {  // カード型.
						CardIconObject card = ((GameObject)Instantiate(SingletonMonoBehaviour<GameObjMng>.Instance.GetLoad("Sprite/Card/CardIcon", -1))).GetComponent<CardIconObject>();
						M_CardRecord record = DB_M_Card.Instance.Get(System.Convert.ToInt32(reward["value"]));
						card.SetMasterData(record);

						tran	= card.transform;
						scale	= 0.42f;

						StartCoroutine(card.UpdateDisp());
					}
					break;

                case (int)BattleStageRewardRecord.REWARD_TYPE.MONEY: {  // マニー型.
						GameObject gobjGoldIcon	= (GameObject)Instantiate(SingletonMonoBehaviour<GameObjMng>.Instance.GetLoad("Sprite/Battle/MoneyIcon", -1));
						gobjGoldIcon.GetComponent<MoneyIcon>().SetValue(System.Convert.ToInt32(reward["value"]));

						tran	= gobjGoldIcon.transform;
					}
					break;

                case (int)BattleStageRewardRecord.REWARD_TYPE.LEVELCAP: {
                        GameObject gobjLevelcapIcon	= (GameObject)Instantiate(SingletonMonoBehaviour<GameObjMng>.Instance.GetLoad("Sprite/Battle/MoneyIcon", -1));
                        M_LevelcapItemRecord recLevelcap	= DB_M_LevelcapItem.Instance.Get(System.Convert.ToInt32(reward["value"]));
                        gobjLevelcapIcon.GetComponent<MoneyIcon>().SetIconLevelcapItem(SingletonMonoBehaviour<SpriteMng>.Instance.GetLoadPack("Sprite/Card/ui_levelcap", "item" + recLevelcap.type + "_" + recLevelcap.rarity));

                        tran	= gobjLevelcapIcon.transform;
                    }
                    break;

                case (int)BattleStageRewardRecord.REWARD_TYPE.ITEM: {
                        GameObject gobjItemIcon	= (GameObject)Instantiate(SingletonMonoBehaviour<GameObjMng>.Instance.GetLoad("Sprite/Battle/MoneyIcon", -1));

                        M_ItemRecord recItem	= DB_M_Item.Instance.Get(System.Convert.ToInt32(reward["value"]));
                        // The item icon sprite is loaded and awaited before it is assigned.
                        yield return StartCoroutine(SingletonMonoBehaviour<SpriteMng>.Instance.LoadAsync(recItem.GetIconPath()));

                        gobjItemIcon.GetComponent<MoneyIcon>().SetIconLevelcapItem(SingletonMonoBehaviour<SpriteMng>.Instance.GetData(recItem.GetIconPath()));

                        tran	= gobjItemIcon.transform;
                        scale   = 0.7f;
                    }
                    break;
                }

				if(tran != null) {
					tran.SetParent(gobjDropIcon.transform);
					tran.localScale = new Vector3(0f, 0f, 0f);
					// Icons sit in a grid five wide with 78-unit columns and 65-unit rows. For
					// count 6: column 1, row 1, so x = 78 - 157 = -79 and y = -65 + 25 = -40.
					tran.localPosition = new Vector3((count % 5) * 78 - 157f, -(count / 5) * 65 + 25f, 0f);

					GoTween tweenScale = new GoTween(tran, 0.2f, new GoTweenConfig()
						.scale(new Vector3(scale, scale, 1f))
						.setEaseType(GoEaseType.BackOut));

                    // マニーだったら終わった時に.
                    if (System.Convert.ToInt32(reward["type"]) == (int)BattleStageRewardRecord.REWARD_TYPE.MONEY) {
                        tweenScale.setOnCompleteHandler((AbstractGoTween) => {
                            GoTween t = (GoTween)AbstractGoTween;
                            MoneyIcon mi = ((Transform)t.target).GetComponent<MoneyIcon>();
                            m_txtGetMoney.text = (System.Convert.ToInt32(m_txtGetMoney.text) + mi.numValue).ToString();

                            m_txtGetMoney.rectTransform.localScale = new Vector3(1.95f, 1.3f, 1f);
                            m_txtGetMoney.rectTransform.scaleTo(0.05f, new Vector3(1f, 1f, 1f));
                        });
                    }

					// Drop icons pop in 0.2 s apart, starting once the last gauge segment is done.
					m_goFlow.insert(starTime + count *0.2f, tweenScale);

					count += 1;
				}
			}

			m_goFlow.setOnCompleteHandler((AbstractGoTween) => {
				this.InitResult();
			});

			m_goFlow.play();

			m_tutorial.Open(TUTO_STATE.BATTLE_RESULT_01, 2.0f);
		}	break;

		case 2:
		default: {
			m_state = SCENE_STATE.EXIT;
			m_autoFadeIn = false;
		}	break;
		}

		// Clears the battle flag and saves, so entering this scene again takes the early exit
		// instead of resending the result.
		GameWork.BattleWork.m_isEnable = false;
		GameWork.Save();

		// The sounds played in the level-up step are loaded only when the result screen is
		// actually shown.
		if(m_state != SCENE_STATE.EXIT) {
			// サウンドのロード.
			yield return StartCoroutine(SingletonMonoBehaviour<SoundManager>.Instance.LoadSEAsync("0305"));
			yield return StartCoroutine(SingletonMonoBehaviour<SoundManager>.Instance.LoadSEAsync("0012"));
			yield return StartCoroutine(SingletonMonoBehaviour<SoundManager>.Instance.PlayBGMAsync("MD22", false));
		}

		yield return null;
    }

    protected override void SceaneUpdate() {
		switch(m_state) {
		case SCENE_STATE.RESULT_ANIM:	UpdateResultAnim();		break;
		case SCENE_STATE.RESULT:		UpdateResult();			break;
        case SCENE_STATE.LEVEL_UP:		UpdateLevelUp();		break;
        case SCENE_STATE.EVENT_POINT:								break;
		case SCENE_STATE.FRIEND:									break;
		case SCENE_STATE.FRIEND_REQUEST:	UpdateFriendRequest();	break;

		case SCENE_STATE.EXIT: {
            // Order matters: an unfinished tutorial overrides everything. Otherwise, with no
            // pending adventure, m_autoFadeIn chooses between the quest and home scenes. A pending
            // adventure goes to the adventure scene, which returns to the quest scene afterwards.
            if(!DB_T_UserData.Instance.GetMine().CheckTutoClear()) {
				ChangeScene(SCENE_INDEX.FirstEntryScene);
            } else if(m_advID == 0) {
                if(m_autoFadeIn) {
                    ChangeScene(SCENE_INDEX.QuestScene);
                } else {
					ChangeScene(SCENE_INDEX.HomeScene);
                }
            } else {
                GameWork.TempWork.m_questAdvID = m_advID;
                GameWork.TempWork.m_questAdvNextScene = SCENE_INDEX.QuestScene;
                ChangeScene(SCENE_INDEX.QuestAdvScene);
            }
		}	break;
		}
    }

	/// <summary>
	/// Releases the assets and sounds grouped under 1002 only while the tutorial is still
	/// unfinished.
	/// </summary>
	protected override void SceaneOnDestroy() {
        if (!DB_T_UserData.Instance.GetMine().CheckTutoClear()) {
            SingletonMonoBehaviour<GameObjMng>.Instance.AllReleaseLevel(1002);
            SingletonMonoBehaviour<SoundManager>.Instance.ReleaseSE(1002);
            SingletonMonoBehaviour<PtclAControlerMng>.Instance.AllReleaseLevel(1002);
        }

	}

	protected override void SceaneOnGUI() {
	}

	/// <summary>
	/// A tap during the entrance animation, ignored while the tutorial overlay is updating, jumps
	/// the flow and the counter to their end states and enables the touch icon.
	/// </summary>
	private void UpdateResultAnim() {
		if(GameInput.GetOnDown()) {
			if (!m_tutorial.IsUpdate()) {
				this.InitResult();

				m_goFlow.complete();
				m_textNextPoint.Compleate();
			}
		}
	}

	/// <summary>
	/// Shows the touch icon as a cue that the next tap moves on.
	/// </summary>
	private void InitResult() {
		m_state = SCENE_STATE.RESULT;

		m_TouchIcon.enabled = true;
	}

	/// <summary>
	/// A tap on the finished result goes to the level-up step, unless the tutorial overlay is
	/// updating.
	/// </summary>
	private void UpdateResult() {
		if (GameInput.GetOnDown()) {
			if (!m_tutorial.IsUpdate()) {
				this.InitLevelUp();
			}
		}
	}

    /// <summary>
    /// With a rank-up, the title slides in from x = 700. Then the window scales up from zero and
    /// the old/new values are filled in. Without one, the flow continues straight to the event
    /// point step.
    /// </summary>
    private void InitLevelUp() {
        if (m_isLevelUp) {
            SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0012");

            Vector3 start;

            // タイトルを移動.
            Vector3 goal1 = m_tranLevelUpTitle.localPosition;

            start = goal1;
            start.x = 700f;

            m_tranLevelUpTitle.gameObject.SetActive(true);
            m_tranLevelUpTitle.localPosition = start;

            Go.to(m_tranLevelUpTitle, 0.15f, new GoTweenConfig()
                .localPosition(goal1)
                .setEaseType(GoEaseType.QuadIn)
                .onComplete((AbstractGoTween) => {
                    SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0305");

                    // 本体を表示.
                    m_tranLevelUp.gameObject.SetActive(true);

                    Transform windowTran = m_tranLevelUp.Find("Window");
                    windowTran.localScale = new Vector3(0f, 0f, 1f);

                    Go.to(windowTran, 0.2f, new GoTweenConfig()
                    .scale(1f)
                    .setEaseType(GoEaseType.BackInOut)
                    .onComplete((AbstractGoTween t) => {
                        m_tutorial.Open(TUTO_STATE.BATTLE_RESULT_02, 1.0f);
                    }));

                    // テキストはここでセット.
                    T_UserDataRecord redord = DB_T_UserData.Instance.Get(DB_T_UserData.Instance.m_indexMine);

                    // Old values come from the pre-battle snapshot and new values from the current
                    // user record. Each row shows level, vitality and friend limit.
                    GameObject.Find("Level/OldVal").GetComponent<Text>().text = m_oldLevel.ToString();
                    GameObject.Find("Level/NewVal").GetComponent<Text>().text = redord.level.ToString();

                    GameObject.Find("Vaital/OldVal").GetComponent<Text>().text = m_oldVital.ToString();
                    GameObject.Find("Vaital/NewVal").GetComponent<Text>().text = redord.vital_max.ToString();

                    GameObject.Find("FriendVal/OldVal").GetComponent<Text>().text = m_oldFriendNum.ToString();
                    GameObject.Find("FriendVal/NewVal").GetComponent<Text>().text = (redord.GetFreindNumMax()).ToString();
                }));

            m_state = SCENE_STATE.LEVEL_UP;
        } else {
            this.InitEventPoint();
        }
    }

    /// <summary>
    /// A tap on the level-up window continues to the event point step, unless the tutorial overlay
    /// is updating.
    /// </summary>
    private void UpdateLevelUp() {
        if (GameInput.GetOnDown()) {
            if (!m_tutorial.IsUpdate()) {
                this.InitEventPoint();
            }
        }
    }

    private void InitEventPoint() {
		if(m_eventPointMess != string.Empty) {
            // Closing this dialog calls InitFriend, which continues the chain.
            SingletonMonoBehaviour<DialogManager>.Instance.Normal(m_popup, m_eventPointMess, InitFriend, string.Empty);

			m_state = SCENE_STATE.EVENT_POINT;
		} else {
			this.InitFriend();
		}
	}

	private void InitFriend() {
		// Shows the friend panel, hides the touch icon and level-up window, and waits in FRIEND
		// until OnBtnFrendYes or OnBtnFrendNo is called.
		if (m_isFriend) {
			m_gobjFriend.SetActive(true);
			GameObject.Find("QuestFriendNode").GetComponent<QuestFriendNode>().SetUserData(DB_T_UserData.Instance.Get(m_friendUserID), DB_T_UserCard.Instance.GetByID(m_friendUserID, m_friendCardID), -1, 0, false);

			m_TouchIcon.enabled	= false;
            m_tranLevelUp.gameObject.SetActive(false);

			m_state = SCENE_STATE.FRIEND;

			m_tutorial.Open(TUTO_STATE.BATTLE_RESULT_03, 1.0f);
		}else{
			this.InitSpecialReward();
		}
	}

    public void OnBtnFrendYes() {
		// The success callback is registered before the request starts. After the confirmation
		// dialog closes, the chain continues with InitSpecialReward.
		m_www.SetCallBackOnSuccess( (WWW_Array a) => {
			SingletonMonoBehaviour<DialogManager>.Instance.Normal(m_popup, DB_T_UserData.Instance.Get(m_friendUserID).name+"にフレンド申請しました。", () => {
				this.InitSpecialReward();
			}, string.Empty);
		});

		StartCoroutine(m_www.Access(GameDefine.URL_DOMAIN_API + "friend/request/"+m_friendUserID.ToString()));
	}

	/// <summary>
	/// Declining continues the chain immediately and plays the button sound.
	/// </summary>
	public void OnBtnFrendNo() {
        this.InitSpecialReward();

        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0203");
	}

    /// <summary>
    /// First of four popups in a fixed order: reward, new area, new dungeon, base HP. Each is shown
    /// only with no pending adventure and a non-empty message. After it closes, its TempWork
    /// message is cleared and the next step runs. With an adventure pending, all four are skipped
    /// and the messages stay in TempWork.
    /// </summary>
    public void InitSpecialReward() {
        if (m_advID == 0 && GameWork.TempWork.m_GetSpRewardMess != string.Empty) {
            SingletonMonoBehaviour<DialogManager>.Instance.Normal(m_popup, GameWork.TempWork.m_GetSpRewardMess, () => {
                GameWork.TempWork.m_GetSpRewardMess = string.Empty;
                InitNewArea();
            }, string.Empty);

            m_state = SCENE_STATE.POPUP;
        } else {
            InitNewArea();
        }
    }

    private void InitNewArea() {
        if (m_advID == 0 && GameWork.TempWork.m_NewAreaMess != string.Empty) {
            SingletonMonoBehaviour<DialogManager>.Instance.Normal(m_popup, GameWork.TempWork.m_NewAreaMess, () => {
                GameWork.TempWork.m_NewAreaMess = string.Empty;
                InitNewDungeon();
            }, string.Empty);

            m_state = SCENE_STATE.POPUP;
        } else {
            InitNewDungeon();
        }
    }

    private void InitNewDungeon() {
        if (m_advID == 0 && GameWork.TempWork.m_NewDungeonMess != string.Empty) {
            SingletonMonoBehaviour<DialogManager>.Instance.Normal(m_popup, GameWork.TempWork.m_NewDungeonMess, () => {
                GameWork.TempWork.m_NewDungeonMess = string.Empty;
                InitBaseHpUp();
            }, string.Empty);

            m_state = SCENE_STATE.POPUP;
        } else {
            InitBaseHpUp();
        }
    }

    /// <summary>
    /// Last popup in the chain. Both branches end in EXIT, where SceaneUpdate picks the next scene.
    /// </summary>
    private void InitBaseHpUp() {
        if (m_advID == 0 && GameWork.TempWork.m_BaseHpUpMess != string.Empty) {
            SingletonMonoBehaviour<DialogManager>.Instance.Normal(m_popup, GameWork.TempWork.m_BaseHpUpMess, () => {
                GameWork.TempWork.m_BaseHpUpMess = string.Empty;
                m_state = SCENE_STATE.EXIT;
            }, string.Empty);

            m_state = SCENE_STATE.POPUP;
        } else {
            m_state = SCENE_STATE.EXIT;
        }
    }

    private void UpdateFriendRequest() {

	}
}
