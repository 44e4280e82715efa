/*
 * Drives the card-combining screen, where one base card and up to ten material cards are picked in
 * separate selection scenes and passed back through GameWork.CardSelect. SceaneStart waits for the
 * user record and loads the card list from the server if none is cached. It then rebuilds the base
 * card and material slots from the stored selection, and asks the server for a preview of
 * experience and cost to fill the gauges and set up the combine button. When the base card has
 * reached the level of its next level-cap step, a second panel for the level-cap release is shown,
 * and two mode buttons switch between it and the combine panel. Combining and level-cap release
 * each send a server request guarded by the shared app_do flag, then change scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using System.Collections;
using System.Collections.Generic;

public class CardCatScene : MainSceneBase
{
	public CardObject  baseCard;
    public GameObject  materialNode;
    public GameObject  materialRoot;
    public GameObject  infoRoot;
    public GameObject  moneyRoot;
    public GameObject  materialOption;
    public GameObject  baseRoot;
    public GameObject  cardcatPanel;
    public GameObject  levelcapPanel;
    public Sprite[]    itemImage;
    public Transform   SS5View;     //!< SS5の描画先
    public GameObject  maskObject;

	private GameObject m_tutorialNode;

    /// <summary>
    /// Shared request component for every server call in the scene; each call overwrites m_Dict, so
    /// each response is read right after its yield.
    /// </summary>
    private WWW_Array  www;
	/// <summary>
	/// All cards the user owns, read once in SceaneStart and used to match the selected IDs.
	/// </summary>
	private List<T_UserCardRecord> rec_UserCard;
	/// <summary>
	/// Selected base card; when nothing is selected it stays a new record with id 0, and every
	/// check for a missing base card tests id == 0.
	/// </summary>
	private T_UserCardRecord rec_UserBaseCard;
	private T_UserDataRecord rec_UserData;

    private Text       baseCardHelp;
	private CardIconObject[] cardIconObj;
    /// <summary>
    /// Material user-card IDs by slot, 0 for an empty slot; it is passed back to
    /// CardSelect.m_multiID as the same array when a selection scene opens.
    /// </summary>
    private int[]      selectID;
    /// <summary>
    /// Set while a combine or level-cap request runs, so Enter and onLevelcapEnterButton ignore
    /// further taps.
    /// </summary>
    private bool       app_do;

    /// <summary>
    /// Tweened between 1 and 0.25 in a ping-pong loop by Go.to in SceaneStart and copied to the
    /// help texts each frame.
    /// </summary>
    public float alpha { get; set; }

    /// <summary>
    /// True when the base card or any material slot is empty; only then does SceaneUpdate pulse the
    /// help texts.
    /// </summary>
    private bool isHelperShow;

    /// <summary>
    /// Runs before SceaneStart, so www exists for its first request.
    /// </summary>
    protected override void SceaneAwake()
    {
        app_do      = false;
        www = this.gameObject.AddComponent<WWW_Array>();
		CardInfo.isAllCtrFavDisenable = true;
    }

    protected override IEnumerator SceaneStart()
    {
		// Polls once per frame until the user's own record is available, because every later step
		// reads its id and money.
		do {
			rec_UserData = SingletonMonoBehaviour<DB_T_UserData>.Instance.Get(SingletonMonoBehaviour<DB_T_UserData>.Instance.m_indexMine);
			yield return 1;
		}while(rec_UserData == null);

		moneyRoot.transform.FindChild("NeedText").GetComponent<Text>().text = "0";
        moneyRoot.transform.FindChild("HaveText").GetComponent<Text>().text = rec_UserData.money.ToString();

		// Fetches decks and cards only when no card of this user is cached; both tables are
		// cleared first so the server lists replace them.
		if(SingletonMonoBehaviour<DB_T_UserCard>.Instance.GetGroupCount(rec_UserData.id) == 0) {
			yield return StartCoroutine(www.Access(GameDefine.URL_DOMAIN_API + "user/get_user_deck/", true));
			SingletonMonoBehaviour<DB_T_UserDeck>.Instance.AllRemove();
			SingletonMonoBehaviour<DB_T_UserCard>.Instance.AllRemove();
			
			SingletonMonoBehaviour<DB_T_UserDeck>.Instance.AddList((IList)www.m_Dict["deck"]);
			SingletonMonoBehaviour<DB_T_UserCard>.Instance.AddList((IList)www.m_Dict["card"]);
		}
		rec_UserCard = SingletonMonoBehaviour<DB_T_UserCard>.Instance.GetByGroup(rec_UserData.id);
		
		// Configures the selection scenes opened from here: one base card, one to ten free
		// materials, and a return to this scene.
		GameWork.CardSelect.m_oneMode        = "default";
		GameWork.CardSelect.m_multiMode      = "free_only";
		GameWork.CardSelect.m_multiMin       = 1;
		GameWork.CardSelect.m_multiMax       = 10;
		GameWork.CardSelect.m_returnScene    = SCENE_INDEX.CardCatScene;


		M_CardRecord rec_BaseCard = new M_CardRecord();
		rec_UserBaseCard = new T_UserCardRecord();

		baseCardHelp  = GameObject.Find("HelpText").GetComponent<Text>();
        // m_oneID 0 means no base card; otherwise the matching owned card is shown and its master
        // record kept for the max-level and rarity checks below. If no owned card matches, the
        // base stays empty.
        if (GameWork.CardSelect.m_oneID != 0)
        {
            for (int l = 0; l < rec_UserCard.Count; l++)
            {
                if (rec_UserCard[l].id == GameWork.CardSelect.m_oneID)
                {
					rec_BaseCard = SingletonMonoBehaviour<DB_M_Card>.Instance.Get(rec_UserCard[l].card_id);
					rec_UserBaseCard = rec_UserCard[l];
					
					baseCard.SetUserData(rec_UserCard[l]);
					StartCoroutine(baseCard.UpdateDisp());
                }
            }
        }

        baseCard.btn.clickCallback = onBaseButton;

		// Starts true only when there is no base card; with one, the base help text is hidden, and
		// the slot loop below sets the flag again if any slot is empty.
		isHelperShow = (rec_UserBaseCard.id == 0);
        if (!isHelperShow)
        {
            baseCardHelp.gameObject.SetActive(isHelperShow);
        }

        // Ten slot nodes are created and m_multiID is read at indices 0 to 9, so it needs at least
        // ten entries.
        selectID = new int[GameWork.CardSelect.m_multiID.Length];
		cardIconObj = new CardIconObject[10];
        for (int i = 0; i < 10; i++)
        {
			GameObject node = GameObject.Instantiate<GameObject>(materialNode); 
			node.transform.SetParent(materialRoot.transform, false);
			cardIconObj[i] = node.transform.GetChild(0).GetComponent<CardIconObject>();
			
			cardIconObj[i].btn.clickCallback = onMateriButton;

            // A matching ID is copied to selectID and cleared in CardSelect.m_multiID even for a
            // locked card; a locked card is only left undrawn. A nonzero ID with no owned match
            // leaves the slot blank with no help text.
            if (GameWork.CardSelect.m_multiID[i] != 0)
            {
                for (int l = 0; l < rec_UserCard.Count; l++)
                {
                    if (rec_UserCard[l].id == GameWork.CardSelect.m_multiID[i])
                    {
						if(rec_UserCard[l].is_lock == 0) {
							cardIconObj[i].SetUserData(rec_UserCard[l]);
							StartCoroutine(cardIconObj[i].UpdateDisp(true));
						}
						
                        selectID[i] = GameWork.CardSelect.m_multiID[i];
                        GameWork.CardSelect.m_multiID[i] = 0;
                    }
                }
            }
            else
            {
                if (!isHelperShow)
                {
                    isHelperShow = true;
                }
                cardIconObj[i].SetHelpText("選択", 42, false);
            }
        }
		
		{
			// Becomes true only after a successful preview shows the user can pay need_money; it
			// gates the combine button further down.
			bool moneyCheck = false;

			if(rec_UserBaseCard.id != 0) {
				infoRoot.transform.FindChild("NextLevel").GetComponent<Text>().text = string.Empty;
				
				//素材の選択に応じた経験値情報の取得
				{
					string param = "";
					// Joins the nonzero material IDs with underscores and skips empty slots;
					// selectID {12, 0, 7} makes the path end in "12_7".
					for (int i = 0; i < selectID.Length; i++)
					{
						if (selectID[i] != 0)
					    {
					        if (param != "")
					        {
					            param += "_";
					        }
					        param += selectID[i];
					    }
					}
					yield return StartCoroutine(www.Access(GameDefine.URL_DOMAIN_API + "card/pre_card_cat/" + rec_UserBaseCard.id + "/" + param, true));
					Debug.Log(GameDefine.URL_DOMAIN_API + "card/pre_card_cat/" + rec_UserBaseCard.id + "/" + param);
				}
				
				Dictionary<string, object> res = www.m_Dict;
				// The preview also returns the user data, which is stored and read again so the
				// money shown below is current.
				if(System.Convert.ToString(res["status"]) == "OK") {

					float hp          = 0;
					int db_lv         = System.Convert.ToInt32(res["before_level"]);
					int da_lv         = System.Convert.ToInt32(res["after_level"]);
					float db_need_exp = System.Convert.ToInt32(res["need_exp"]);
					float db_now_exp  = System.Convert.ToInt32(res["now_exp"]);

					SingletonMonoBehaviour<DB_T_UserData>.Instance.Add((Dictionary<string, object>)res["user_data"]);
					rec_UserData = SingletonMonoBehaviour<DB_T_UserData>.Instance.GetMine();

					// GaugeBefore is full only when the base card is below its max level and the
					// preview level rises; otherwise it is empty.
					if (rec_BaseCard.max_level == System.Convert.ToInt32(res["before_level"]))
					{
						hp = 0;
					}
					else
					{
						hp = (db_lv < da_lv) ? 1 : 0;
					}
					infoRoot.transform.FindChild("GaugeBefore").GetComponent<Image>().fillAmount = hp;

					// GaugeAfter shows now_exp as a share of need_exp, and zero when either is
					// zero; now_exp 30 with need_exp 120 gives 0.25.
					if (db_need_exp == 0)
					{
						hp = 0;
					}
					else
					{
						if (db_now_exp == 0)
						{
							hp = 0;
						}
						else
						{
							hp = db_now_exp / db_need_exp;			//パーセンテージ計算
						}
					}
				
					// Experience still needed, floored at 0; need_exp 120 and now_exp 30 show 90.
					int lastExp = System.Convert.ToInt32(res["need_exp"]) - System.Convert.ToInt32(res["now_exp"]);
					if (lastExp < 0)
					{
						lastExp = 0;
					}

					infoRoot.transform.FindChild("GaugeAfter").GetComponent<Image>().fillAmount = hp;
					infoRoot.transform.FindChild("LastExp").GetComponent<Text>().text = lastExp.ToString();
					Text nextlevel = infoRoot.transform.FindChild("NextLevel").GetComponent<Text>();
					nextlevel.text = rec_UserBaseCard.GetLevelString(false, da_lv);
					
					// The next-level text turns yellow only when the level rises.
					if((db_lv < da_lv)) {
						nextlevel.color = new Color(1, 1, 0);
					}

					moneyRoot.transform.FindChild("NeedText").GetComponent<Text>().text = res["need_money"].ToString();
					moneyRoot.transform.FindChild("HaveText").GetComponent<Text>().text = rec_UserData.money.ToString();
					// Owned money below need_money turns the text red and leaves moneyCheck false.
					if(rec_UserData.money < System.Convert.ToUInt32(res["need_money"]))
					{
						moneyRoot.transform.FindChild("HaveText").GetComponent<Text>().color = new Color(1,0,0);
					}
					else
					{
						moneyCheck = true;
						moneyRoot.transform.FindChild("HaveText").GetComponent<Text>().color = new Color(1,1,1);
					}
				}
			}

			//進化ボタン判定
			{
				Transform tr = GameObject.Find("CatEnter").transform;
				GameObject btn1 = baseRoot.transform.FindChild("ModeButton1").gameObject;
				GameObject btn2 = baseRoot.transform.FindChild("ModeButton2").gameObject;
				
				// Both mode buttons start hidden with the combine panel shown; this layout stays
				// when there is no base card or no reachable level-cap step.
				levelcapPanel.SetActive(false);
				cardcatPanel.SetActive(true);
				btn1.SetActive(false);
				btn2.SetActive(false);

				//進化ボタン表示
				if(rec_UserBaseCard.id != 0) {
					// The release panel appears only if the next step exists and the card's level
					// has reached that step's need_level.
					int next_step = rec_UserBaseCard.levelcap_step + 1;
					int[] myItemNum = new int[3];
					string[] numStr = new string[3]{"", "", ""};
					// Release cost indexed by current levelcap_step as row and rarity minus one as
					// column; step 1 with rarity 3 costs 8000. levelcap_step must be 0 or 1 and
					// rarity 1 to 5.
					int[][] needMoney = new int[][]{new int[]{1000,2000,3000,4000,5000},new int[]{6000,7000,8000,9000,10000}};

					M_CardLevelcapRecord LevelcapRec = SingletonMonoBehaviour<DB_M_CardLevelcap>.Instance.GetByLevelcapStep(rec_UserBaseCard.card_id, next_step);
					//存在しないステップ、またはレベルに達していなければ進化ボタンを表示しない
					if((LevelcapRec != null) && (LevelcapRec.need_level <= rec_UserBaseCard.level))
					{
						yield return StartCoroutine(www.Access(GameDefine.URL_DOMAIN_API + "item/levelcap_item/", true));
						IList item_data = (IList)www.m_Dict["res"];
						// Takes the owned counts of the three required items from the server list;
						// an item not in the list counts as 0.
						for (int i = 0; i < item_data.Count; i++)
						{
							int _itemID  = System.Convert.ToInt32(((Dictionary<string, object>)item_data[i])["item_id"]);
							int _itemNum = System.Convert.ToInt32(((Dictionary<string, object>)item_data[i])["num"]);
							if(_itemID == LevelcapRec.item_id_1) {
								myItemNum[0] = _itemNum;
							}
							else if(_itemID == LevelcapRec.item_id_2) {
								myItemNum[1] = _itemNum;
							}
							else if(_itemID == LevelcapRec.item_id_3) {
								myItemNum[2] = _itemNum;
							}
						}

						// A required count is shown in red when the owned count is short, and each
						// text reads required/owned, such as 3/1.
						numStr[0] = (myItemNum[0] >= LevelcapRec.item_num_1) ? LevelcapRec.item_num_1.ToString() : "<color=#FF0000>" + LevelcapRec.item_num_1.ToString() + "</color>";
						numStr[1] = (myItemNum[1] >= LevelcapRec.item_num_2) ? LevelcapRec.item_num_2.ToString() : "<color=#FF0000>" + LevelcapRec.item_num_2.ToString() + "</color>";
						numStr[2] = (myItemNum[2] >= LevelcapRec.item_num_3) ? LevelcapRec.item_num_3.ToString() : "<color=#FF0000>" + LevelcapRec.item_num_3.ToString() + "</color>";

						Transform materials = levelcapPanel.transform.FindChild("Materials");
						// Item IDs are 1-based indices into itemImage.
						materials.FindChild("Item1").GetComponent<Image>().sprite = itemImage[LevelcapRec.item_id_1 - 1];
						materials.FindChild("Item2").GetComponent<Image>().sprite = itemImage[LevelcapRec.item_id_2 - 1];
						materials.FindChild("Item3").GetComponent<Image>().sprite = itemImage[LevelcapRec.item_id_3 - 1];
						materials.FindChild("Item1text").GetComponent<Text>().text = numStr[0] + "/" + myItemNum[0];
						materials.FindChild("Item2text").GetComponent<Text>().text = numStr[1] + "/" + myItemNum[1];
						materials.FindChild("Item3text").GetComponent<Text>().text = numStr[2] + "/" + myItemNum[2];

						Transform Money = levelcapPanel.transform.FindChild("Money");
						Money.FindChild("NeedText").GetComponent<Text>().text = needMoney[rec_UserBaseCard.levelcap_step][rec_BaseCard.rarity - 1].ToString();
						Money.FindChild("HaveText").GetComponent<Text>().text = rec_UserData.money.ToString();

						Transform btn_tr = levelcapPanel.transform.FindChild("LevelcapEnter");
						// The release button is active only when the money and all three item
						// counts are enough; the click listener is added only in that case.
						if(rec_UserData.money >= needMoney[rec_UserBaseCard.levelcap_step][rec_BaseCard.rarity - 1] &&
								myItemNum[0] >= LevelcapRec.item_num_1 &&
								myItemNum[1] >= LevelcapRec.item_num_2 &&
								myItemNum[2] >= LevelcapRec.item_num_3)
						{
							btn_tr.GetComponent<Button>().enabled = true;
							btn_tr.GetComponent<Image>().color = new Color(1, 1, 1);
							btn_tr.GetComponent<Button>().onClick.AddListener(() =>
							{
								onLevelcapEnterButton();
							});
						}
						else
						{
							btn_tr.GetComponent<Button>().enabled = false;
							btn_tr.GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f);
						}

						// The two mode buttons swap the panels; the visible button always leads to
						// the hidden panel.
						btn1.GetComponent<LongPressButton>().clickCallback = (n)=>
						{
							cardcatPanel.SetActive(false);
							btn1.SetActive(false);
							levelcapPanel.SetActive(true);
							btn2.SetActive(true);
				        };
						btn2.GetComponent<LongPressButton>().clickCallback = (n)=>
						{
							cardcatPanel.SetActive(true);
							btn1.SetActive(true);
							levelcapPanel.SetActive(false);
							btn2.SetActive(false);
				        };

			            // With no materials selected the screen opens on the release panel,
			            // otherwise on the combine panel.
			            if(GameWork.CardSelect.m_multiCount == 0) {
							cardcatPanel.SetActive(false);
							btn1.SetActive(false);
							levelcapPanel.SetActive(true);
							btn2.SetActive(true);
						}
						else {
							cardcatPanel.SetActive(true);
							btn1.SetActive(true);
							levelcapPanel.SetActive(false);
							btn2.SetActive(false);
						}
					}
				}

				GetHeader().SetBackButtonScene(SCENE_INDEX.CardScene);
				
				//チュートリアル表示
				if (!GameWork.PlayerData.GetTutorialFlg(TUTO_FLG.CARD_COMBINE))
				{
				    GameObject resource = (GameObject)Resources.Load("ja/LocalTex/Share/Tutorial/SimpleTutorial");
				    m_tutorialNode = GameObject.Instantiate<GameObject>(resource);
				    m_tutorialNode.name = "TutorialNode";
					m_tutorialNode.transform.SetParent(GameObject.Find("OverUI").transform, false);
				
					m_tutorialNode.GetComponent<SimpleTutorial>().Init(SIMPLE_TUTO.CARD_COMBINE, () => { }, 0.5f);
					m_tutorialNode.GetComponent<SimpleTutorial>().Open();
					
					GameWork.PlayerData.SetTutorialFlg(TUTO_FLG.CARD_COMBINE, true);
					GameWork.Save();
				}
				
				{
					bool multiCheck = false;
					for(int i=0;i<selectID.Length;i++)
					{
						if(selectID[i] != 0)
						{
							multiCheck = true;
							break;
						}
					}
				
					// The combine button needs a base card, at least one material and enough money
					// according to the preview; otherwise it is disabled and greyed.
					if(rec_UserBaseCard.id != 0 && multiCheck && moneyCheck)
					{
						tr.GetComponent<Button>().enabled = true;
						tr.GetComponent<Image>().color = new Color(1, 1, 1);
					}
					else
					{
						tr.GetComponent<Button>().enabled = false;
						tr.GetComponent<Image>().color = new Color(0.5f,0.5f,0.5f);
					}
					
					alpha = 1.0f;
				    // Go animates the alpha property from 1 toward 0.25 and back every 0.5
				    // seconds, with no iteration limit.
				    Go.to(this, 0.5f, new GoTweenConfig().floatProp("alpha", 0.25f).setIterations(-1, GoLoopType.PingPong).setEaseType(GoEaseType.SineIn));
					maskObject.SetActive(false);
					
					yield return StartCoroutine(SingletonMonoBehaviour<SoundManager>.Instance.PlayBGMAsync("MD21"));
				}
			}
		}
		yield return null;
    }

    protected override void SceaneUpdate()
    {
        // Applies the tweened alpha only while some help text is showing.
        if (isHelperShow)
        {
            SetAlpha(alpha);
        }
    }

    protected override void SceaneOnDestroy() {}

    protected override void SceaneOnGUI() {}

    public void onEnterButton()
    {
        Enter();

        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0202", false, 0f);
	}

    private void Enter()
    {
        // Checks run in order: request in progress, no base card, no materials; each stops with a
        // log or dialog. A material of rarity 3 or more then asks for confirmation before _Enter
        // starts.
        if (app_do)
        {
            Debug.Log("ボタン連打？");

            return;
        }

        if (rec_UserBaseCard.id == 0)
        {
			SingletonMonoBehaviour<DialogManager>.Instance.Normal(GameObject.Find("OverUI"), "ベースカードが選択されていません");

            return;
        }

        if (GameWork.CardSelect.m_multiCount == 0)
        {
			SingletonMonoBehaviour<DialogManager>.Instance.Normal(GameObject.Find("OverUI"), "素材が選択されていません");

            return;
        }

        bool is_over_three_select_flg = false;
        // Scans every filled slot, skipping empty ones, so a rarity 3 or higher card placed
        // after a gap is still checked.
        for (int i = 0; i < selectID.Length; i++)
        {
            if (selectID[i] != 0)
            {
                if (cardIconObj[i].m_masterData.rarity >= 3) {
                    is_over_three_select_flg = true;
                    break;
                }
                continue;
            }
        }
        if (is_over_three_select_flg)
        {
			SingletonMonoBehaviour<DialogManager>.Instance.YesNo(GameObject.Find("OverUI"), "<size=26><color=#ff2828ff>合成確認</color></size>\n\n素材に<color=#FFF04CFF>★3以上</color>のカードが含まれています。\n合成しますか？", ()=>{
	            StartCoroutine("_Enter");
			});
            return;
        }

        StartCoroutine("_Enter");
    }
	
	/// <summary>
	/// Sends the combine request with the same underscore-joined ID list as the preview. On OK the
	/// result dictionary gets the material IDs under mix_card_id, the material selection is reset,
	/// and the result scene opens; otherwise a dialog is shown.
	/// </summary>
	private IEnumerator _Enter() {
        string param = "";
        for (int i = 0; i < selectID.Length; i++)
        {
            if (selectID[i] != 0)
            {
                if (param != "")
                {
                    param += "_";
                }
                param += selectID[i];
            }
        }

        // Set before the request so taps during the wait are ignored.
        app_do = true;

        // The base ID stays in CardSelect after combining, while only the materials are reset
        // below.
        GameWork.CardSelect.m_oneID = rec_UserBaseCard.id;
        yield return StartCoroutine(www.Access(GameDefine.URL_DOMAIN_API + "card/card_cat/" + GameWork.CardSelect.m_oneID + "/" + param, true));
		
		if(System.Convert.ToString(www.m_Dict["status"]) == "OK") {
			GameWork.TempWork.m_CardCatResult = (Dictionary<string, object>)www.m_Dict["res"];
			GameWork.TempWork.m_CardCatResult.Add("mix_card_id", selectID);
			GameWork.CardSelect.ResetMulti();

			ChangeScene(SCENE_INDEX.CardCatResultScene, true);
		}
		else {
			SingletonMonoBehaviour<DialogManager>.Instance.Normal(GameObject.Find("OverUI"), "不足しています。", ()=>{
				
			});
		}

    }

    public void onBackButton()
    {
        // Clears both the base and the material selection before going back.
        GameWork.CardSelect.ResetOne();
        GameWork.CardSelect.ResetMulti();

        ChangeScene(SCENE_INDEX.CardScene, true);
    }

    public void onBaseButton(int n)
    {
        CardIconObject.isDeckMode = true;

		// Stores the current base and materials so the selection scene, which returns here through
		// m_returnScene, lets SceaneStart restore them.
		GameWork.CardSelect.m_oneID         = rec_UserBaseCard.id;
		GameWork.CardSelect.m_multiID       = selectID;

        ChangeScene(SCENE_INDEX.CardSelectOneScene, true);

        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0202", false, 0f);
    }

    public void onMateriButton(int n)
    {
        CardIconObject.isDeckMode = false;

		// Same hand-off as onBaseButton, but opens the multi-select scene.
		GameWork.CardSelect.m_oneID         = rec_UserBaseCard.id;
		GameWork.CardSelect.m_multiID       = selectID;
		GameWork.CardSelect.m_isCardCatMode = true;
		
        ChangeScene(SCENE_INDEX.CardSelectMultiScene, true);

        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0202", false, 0f);
    }

    private void SetAlpha(float alpha)
    {
        // White with the given alpha; the base help text changes only when there is no base card,
        // and the slot help text changes on all ten icons.
        Color c = new Color(1.0f, 1.0f, 1.0f, alpha);

        if (rec_UserBaseCard.id == 0)
        {
            baseCardHelp.color = c;
        }
        for (int i = 0; i < cardIconObj.Length; i++)
        {
			cardIconObj[i].SetHelpTextColor(c);
        }
    }

	//レベルキャップ開放ボタン
	private void onLevelcapEnterButton()
	{
		// Ignores the tap while another request is running.
		if(app_do) {
			Debug.Log("ボタン連打？");
			return;
		}

		StartCoroutine("LevelcapEnterCoroutine");
	}
	
	private GameObject levelcapOpenSS5Prefab = null;			//!< 「強くなったよ」SS5のプレハブ
	private SS5MYController SS5LevelcapOpen = null;				//!< 「強くなったよ」用アニメーションコントローラーの参照
	/// <summary>
	/// Sends the release request, then loads the animation prefab before the response status is
	/// checked.
	/// </summary>
	private IEnumerator LevelcapEnterCoroutine()
	{
		app_do = true;
		yield return StartCoroutine(www.Access(GameDefine.URL_DOMAIN_API + "card/levelcap_open/" + rec_UserBaseCard.id, true));
		IEnumerator corutine = SingletonMonoBehaviour<GameObjMng>.Instance.LoadAsync("SpriteAnime/g_toppa0000", null, -1);
		yield return StartCoroutine(corutine);
		levelcapOpenSS5Prefab = SingletonMonoBehaviour<GameObjMng>.Instance.GetData((int)corutine.Current);

		if(System.Convert.ToString(www.m_Dict["status"]) == "OK") {
			maskObject.SetActive(true);
			
			Dictionary<string, object> res = (Dictionary<string, object>)www.m_Dict["res"];
			// err 0 means success; any other value is shown in the error dialog.
			if(System.Convert.ToInt32(res["err"]) == 0) {
				
				//成功時はレベルキャップを増やす
				rec_UserBaseCard.levelcap_step = rec_UserBaseCard.levelcap_step + 1;

				//進化ボタンを非表示にする
				baseRoot.transform.FindChild("ModeButton1").gameObject.SetActive(false);
				baseRoot.transform.FindChild("ModeButton2").gameObject.SetActive(false);

				//素材を非表示にする
				Transform materials = levelcapPanel.transform.FindChild("Materials");
				// Item icons and counts are hidden while the animation plays.
				materials.FindChild("Item1").gameObject.SetActive(false);
				materials.FindChild("Item2").gameObject.SetActive(false);
				materials.FindChild("Item3").gameObject.SetActive(false);
				materials.FindChild("Item1text").gameObject.SetActive(false);
				materials.FindChild("Item2text").gameObject.SetActive(false);
				materials.FindChild("Item3text").gameObject.SetActive(false);

				string anime_name = "";
				M_CardRecord rec_BaseCard = SingletonMonoBehaviour<DB_M_Card>.Instance.Get(rec_UserBaseCard.card_id);
				// Animation by rarity: 5 uses anime_3, 3 or 4 uses anime_2, and lower rarities use
				// anime_1.
				if(rec_BaseCard.rarity == 5) {
					anime_name = "anime_3";
				}
				else if(rec_BaseCard.rarity >= 3) {
					anime_name = "anime_2";
				}
				else {
					anime_name = "anime_1";
				}
				// Loads the card sprite named by GetImageName after the step was raised; it
				// replaces the base card image during the animation.
				corutine = SingletonMonoBehaviour<SpriteMng>.Instance.LoadAsync("Sprite/Card/Card" + rec_UserBaseCard.GetImageName(), null, 0);
				yield return StartCoroutine(corutine);
				Sprite sprNewCard = SingletonMonoBehaviour<SpriteMng>.Instance.GetData((int)corutine.Current);
				
				//「強くなったよ」SS5の表示
				GameObject obj = GameObject.Instantiate<GameObject>(levelcapOpenSS5Prefab);
				obj.transform.SetParent(SS5View, false);
				obj.transform.localPosition = new Vector3(-44, 0, 0);
				SS5LevelcapOpen = obj.AddComponent<SS5MYController>();
				yield return 0; //2重起動防止のため1フレ待つ

				SS5LevelcapOpen.AnimationPlay(anime_name, 1, -1, 0f);
				// After 1.6 seconds of animation the base card image is swapped, then the
				// coroutine waits until the animation ends.
				yield return new WaitForSeconds(1.6f);
				baseCard.SetImage(sprNewCard, 1);
				while (SS5LevelcapOpen.IsAnimationPlay())
				{
					yield return 0;
				}
				
				maskObject.SetActive(false);
				
				// Reloads this scene so SceaneStart rebuilds the panels for the new step.
				ChangeScene(SCENE_INDEX.CardCatScene, true);
			}
			else {
				SingletonMonoBehaviour<DialogManager>.Instance.Normal(GameObject.Find("OverUI"), "エラーが発生しました(" + System.Convert.ToInt32(res["err"]) + ")");
			}
		}
		else {
			SingletonMonoBehaviour<DialogManager>.Instance.Normal(GameObject.Find("OverUI"), "不足しています。", ()=>{
				
			});
		}

		// Reached after every outcome that does not change scene, including both error dialogs.
		app_do = false;
	}
}
