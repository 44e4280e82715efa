/*
 * Drives the quest selection screen as a small state machine held in phase: 0 is the world map of
 * opened areas, 5 an area map with dungeon buttons, 10 the dungeon dialog listing stages, 20 the
 * friend dialog and 30 the deck dialog. SceaneStart fetches quest, friend, deck and story data in
 * one request and fills the local tables. It then opens the world map, an event page or an area,
 * chosen by banner parameters and saved GameWork state. Clicks advance through the area, dungeon,
 * stage, friend and deck handlers, and onFooterBackButton steps back one phase. Before a story or
 * battle scene, the chosen area, dungeon, stage, deck and map scroll go into GameWork.BattleWork,
 * so a later visit can reopen the same spot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class QuestScene : MainSceneBase
{
	private RectTransform friendDlg;

	private RectTransform deckDlg;

	private DungeonDialog dungeonDlg;

	private GameObject footer;

	private WWW_Array www;

	/// <summary>
	/// Current screen step: 0 world map, 5 area map, 10 dungeon dialog, 20 friend dialog, 30 deck
	/// dialog. SceaneUpdate and onFooterBackButton branch on it, so each forward handler must set
	/// it after opening its view.
	/// </summary>
	private int phase;

	private GameObject mapRoot;

	private Image mapImage;

	private int selectedArea;

	private int selectedDungeon;

	private int selectedStage;

	/// <summary>
	/// Zero-based index into the deck list. It is sent as selectedDeck + 1 in m_useDeckID and
	/// stored back into GameWork.CardSelect.m_deckID once a stage starts.
	/// </summary>
	private int selectedDeck;

	/// <summary>
	/// Number of deck nodes built in SceaneStart. In the tutorial this is 1, because the list is
	/// cut down to its first entry.
	/// </summary>
	private int deckNum;

	/// <summary>
	/// Off-screen right, centre and off-screen left anchored positions that the friend and deck
	/// dialogs slide between.
	/// </summary>
	private readonly Vector2 vecDiaogPos_R = new Vector2(960f, 0f);

	private readonly Vector2 vecDiaogPos_C = new Vector2(0f, 0f);

	private readonly Vector2 vecDiaogPos_L = new Vector2(-960f, 0f);

	private RectTransform m_gobjListRoot;

	private RectTransform m_gobjDeckNodeList;

	private GameObject m_gobjMapMask;

	private EventPageDialog m_gobjEventPageDialog;

	private BattleTutorial m_tutorial;

	private GameObject m_tutorialNode;

	private DB_T_UserQuestArea db_uqa;

	private DB_T_UserQuestDungeon db_uqd;

	private DB_T_UserQuestStage db_uqs;

	private List<T_UserQuestAreaRecord> rec_uqa;

	private List<T_UserQuestDungeonRecord> rec_uqd;

	private List<T_UserQuestStageRecord> rec_uqs;

	private DB_M_QuestArea db_Area;

	private DB_M_QuestDungeon db_Dungeon;

	private DB_M_QuestStage db_Stage;

	private M_QuestAreaRecord rec_Area;

	private IList friendDataList;

	/// <summary>
	/// Maps keys of the form "dungeon_id_&lt;id&gt;" or "stage_id_&lt;id&gt;" to the quest type
	/// string sent to the server. A missing key means "normal", and an absent "ex_quest" field
	/// yields an empty map.
	/// </summary>
	private Dictionary<string, object> dictExQuestList;

	private RectTransform rightArrowBtn;

	private RectTransform leftArrowBtn;

	/// <summary>
	/// Set when a press lands on the deck "ScrollArea" in phase 30 and cleared after the swipe is
	/// resolved. The release is only acted on when this flag is set, paired with touchPos as the
	/// press point.
	/// </summary>
	private bool isDeckScroll;

	private Vector2 touchPos;

	/// <summary>
	/// Looks up the scene objects by fixed hierarchy names and adds the request and table
	/// components to this object, so the later code can assume all of these references are present.
	/// </summary>
	protected override void SceaneAwake()
	{
		dungeonDlg = GameObject.Find("DungeonDialog").GetComponent<DungeonDialog>();
		GameObject areaRoot = GameObject.Find("AreaRoot");
		m_gobjListRoot = areaRoot.transform.Find("ListRoot").GetComponent<RectTransform>();
		m_gobjMapMask = GameObject.Find("MapRoot/Mask");
		m_gobjEventPageDialog = GameObject.Find("EventPage").GetComponent<EventPageDialog>();
		footer = GameObject.Find("OverUI/Footer");
		deckDlg = GameObject.Find("DeckDialog").GetComponent<RectTransform>();
		rightArrowBtn = deckDlg.Find("ArrowRight").GetComponent<RectTransform>();
		leftArrowBtn = deckDlg.Find("ArrowLeft").GetComponent<RectTransform>();
		// A single WWW_Array serves every request in this scene, so its m_Dict always holds the
		// reply to the most recent Access call.
		www = base.gameObject.AddComponent<WWW_Array>();
		db_uqa = base.gameObject.AddComponent<DB_T_UserQuestArea>();
		db_uqs = base.gameObject.AddComponent<DB_T_UserQuestStage>();
		db_uqd = base.gameObject.AddComponent<DB_T_UserQuestDungeon>();
		db_Area = base.gameObject.AddComponent<DB_M_QuestArea>();
		db_Dungeon = base.gameObject.AddComponent<DB_M_QuestDungeon>();
		db_Stage = base.gameObject.AddComponent<DB_M_QuestStage>();
		mapRoot = GameObject.Find("MapRoot");
		mapImage = mapRoot.transform.FindChild("Image").GetComponent<Image>();
		// The area map stays hidden until SetArea's sprite callback has a map to show.
		mapRoot.SetActive(false);
		friendDlg = GameObject.Find("FriendDialog").GetComponent<RectTransform>();
		phase = 0;
		selectedDeck = 0;
		CardIconObject.isDispLockIcon = false;
	}

	/// <summary>
	/// Loads everything the scene needs from quest/get_quest_data in one request and sets up the
	/// tutorial or its one-time hint. It builds one deck node per deck and then chooses the first
	/// view. The tables must be filled before any click handler runs, since each of them reads from
	/// these tables.
	/// </summary>
	protected override IEnumerator SceaneStart()
	{
		yield return StartCoroutine(www.Access(GameDefine.URL_DOMAIN_API + "quest/get_quest_data/", true));
		db_uqa.AddList((IList)www.m_Dict["get_opend_area"]);
		rec_uqa = db_uqa.GetByGroup(SingletonMonoBehaviour<DB_T_UserData>.Instance.m_indexMine);
		Debug.Log("\u958b\u653e\u6e08\u307f\u30a8\u30ea\u30a2\u6570: " + rec_uqa.Count);
		Image imgWorldMap = GameObject.Find("WorldMap").GetComponent<Image>();
		yield return StartCoroutine(SingletonMonoBehaviour<SpriteMng>.Instance.LoadAsync(string.Format("Sprite/Quest/World/WorldMap00"), delegate(Sprite spr)
		{
			imgWorldMap.sprite = spr;
		}));
		db_uqd.AddList((IList)www.m_Dict["get_opend_dungeon"]);
		rec_uqd = db_uqd.GetByGroup(SingletonMonoBehaviour<DB_T_UserData>.Instance.m_indexMine);
		Debug.Log("\u958b\u653e\u6e08\u307f\u30c0\u30f3\u30b8\u30e7\u30f3\u6570: " + rec_uqd.Count);
		db_uqs.AddList((IList)www.m_Dict["get_opend_stage"]);
		rec_uqs = db_uqs.GetByGroup(SingletonMonoBehaviour<DB_T_UserData>.Instance.m_indexMine);
		Debug.Log("\u958b\u653e\u6e08\u307f\u30b9\u30c6\u30fc\u30b8\u6570: " + rec_uqs.Count);
		if (www.m_Dict.ContainsKey("ex_quest"))
		{
			dictExQuestList = (Dictionary<string, object>)www.m_Dict["ex_quest"];
		}
		else
		{
			dictExQuestList = new Dictionary<string, object>();
		}
		friendDlg.GetComponent<FriendDialog>().SetFriendList((IList)www.m_Dict["get_quest_friend"]);
		friendDataList = (IList)www.m_Dict["get_quest_friend"];
		Dictionary<string, object> workDict = (Dictionary<string, object>)www.m_Dict["get_user_deck"];
		SingletonMonoBehaviour<DB_T_UserDeck>.Instance.AddList((IList)workDict["deck"]);
		SingletonMonoBehaviour<DB_T_UserCard>.Instance.AddList((IList)workDict["card"]);
		List<T_UserDeckRecord> listDeck = SingletonMonoBehaviour<DB_T_UserDeck>.Instance.GetByGroup(SingletonMonoBehaviour<DB_T_UserData>.Instance.m_indexMine);
		m_gobjDeckNodeList = GameObject.Find("DeckDialog/Panel/ScrollArea/Nodes").GetComponent<RectTransform>();
		GameObject deckObj = SingletonMonoBehaviour<GameObjMng>.Instance.GetLoad("Sprite/Card/DeckNode");
		T_UserDataRecord ud = SingletonMonoBehaviour<DB_T_UserData>.Instance.GetMine();
		// An uncleared tutorial skips straight to the friend dialog for stage 1 of dungeon 1. The
		// back buttons are hidden, deck scrolling is disabled and only the first deck is kept.
		if (!ud.CheckTutoClear())
		{
			ud.tuto_state = 24;
			selectedDungeon = 1;
			StageButtonClick(1);
			GameObject.Find("DeckDialog/Back").SetActive(false);
			GameObject.Find("FriendDialog/Back").SetActive(false);
			m_tutorial = GameObject.Find("Tutorial").GetComponent<BattleTutorial>();
			m_tutorial.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
			m_tutorial.Close();
			m_tutorial.Open(TUTO_STATE.QUEST_01);
			selectedDeck = 0;
			listDeck.RemoveRange(1, listDeck.Count - 1);
			GameObject.Find("DeckDialog/Panel/ScrollArea").GetComponent<ScrollRect>().enabled = false;
		}
		else
		{
			// The simple hint is shown once: the flag is saved right away, and m_questAreaID is
			// reset so the scene opens on the world map.
			if (!GameWork.PlayerData.GetTutorialFlg(TUTO_FLG.QUEST_START))
			{
				GameObject tutorialPrefab = (GameObject)Resources.Load("ja/LocalTex/Share/Tutorial/SimpleTutorial");
				m_tutorialNode = (GameObject)UnityEngine.Object.Instantiate(tutorialPrefab);
				m_tutorialNode.name = "TutorialNode";
				m_tutorialNode.transform.SetParent(GameObject.Find("OverUI").transform, false);
				m_tutorialNode.GetComponent<SimpleTutorial>().Init(SIMPLE_TUTO.QUEST_START, delegate
				{
				});
				m_tutorialNode.GetComponent<SimpleTutorial>().Open();
				GameWork.PlayerData.SetTutorialFlg(TUTO_FLG.QUEST_START, true);
				GameWork.BattleWork.m_questAreaID = 0;
				GameWork.Save();
			}
			// Restores the deck used last time. For example, a stored m_deckID of 3 selects index
			// 2, and 0 clamps to index 0.
			selectedDeck = Math.Max(GameWork.CardSelect.m_deckID - 1, 0);
		}
		foreach (T_UserDeckRecord item in listDeck)
		{
			QuestDeckNode component = UnityEngine.Object.Instantiate(deckObj).GetComponent<QuestDeckNode>();
			component.transform.SetParent(m_gobjDeckNodeList, false);
			component.SetData(item, false);
		}
		deckNum = listDeck.Count;
		// Deck nodes sit side by side, so the list is offset by -960 per index. Index 2 gives x =
		// -1920. The arrow on a side with no further deck is hidden.
		Vector2 pos = new Vector2(-960 * selectedDeck, m_gobjDeckNodeList.anchoredPosition.y);
		m_gobjDeckNodeList.anchoredPosition = pos;
		if (selectedDeck == 0)
		{
			leftArrowBtn.gameObject.SetActive(false);
		}
		if (selectedDeck == deckNum - 1)
		{
			rightArrowBtn.gameObject.SetActive(false);
		}
		SingletonMonoBehaviour<DB_T_UserQuestAdv>.Instance.AllRemove();
		SingletonMonoBehaviour<DB_T_UserQuestAdv>.Instance.AddList((IList)www.m_Dict["get_story_oepn"]);
		yield return StartCoroutine(SingletonMonoBehaviour<SoundManager>.Instance.LoadSEAsync("0252"));
		yield return StartCoroutine(SingletonMonoBehaviour<SoundManager>.Instance.PlayBGMAsync("MD19"));
		GetHeader().SetBackButtonFunc(onFooterBackButton);
		// The back button is only shown when the scene reopens into an area saved by an earlier
		// visit.
		GetHeader().SetBackButtonActive(GameWork.BattleWork.m_questAreaID != 0);
		GameObject.Find("Footer").GetComponent<Footer>().SetCallBackSameScene(onFooterQuestButton);
		IList listQuestEvent = (IList)www.m_Dict["quest_event"];
		if (listQuestEvent.Count > 0)
		{
			yield return StartCoroutine(m_gobjEventPageDialog.SetData((Dictionary<string, object>)listQuestEvent[0]));
		}
		int paramArea = -1;
		int paramPosX = -1;
		int paramPosY = -1;
		int paramDungeon = 0;
		// Banner parameters are slash separated. For example, "quest/area/3/400/200/12" gives area
		// 3, view point (400, 200) and dungeon 12, while "quest/event/<category>" selects an event
		// category. The parameter is cleared so it applies only once.
		if (GameWork.TempWork.m_bannerParam != string.Empty)
		{
			string[] bannerParams = GameWork.TempWork.m_bannerParam.Split('/');
			if (bannerParams.Length >= 1 && bannerParams[0] == "quest")
			{
				if (bannerParams.Length >= 2 && bannerParams[1] == "area")
				{
					paramArea = int.Parse(bannerParams[2]);
					paramPosX = ((bannerParams.Length >= 4) ? int.Parse(bannerParams[3]) : (-1));
					paramPosY = ((bannerParams.Length >= 5) ? int.Parse(bannerParams[4]) : (-1));
					paramDungeon = ((bannerParams.Length >= 6) ? int.Parse(bannerParams[5]) : (-1));
				}
				if (bannerParams.Length >= 2 && bannerParams[1] == "event")
				{
					GameWork.TempWork.m_questEventCategory = bannerParams[2];
				}
			}
			GameWork.TempWork.m_bannerParam = string.Empty;
		}
		// Entering an area directly disables the automatic fade-in. SetArea's sprite callback runs
		// its own FadeIn while the fade mask is up.
		if (paramArea > 0)
		{
			yield return StartCoroutine(SetArea(paramArea, paramPosX, paramPosY));
			if (paramDungeon > 0)
			{
				DungeonButtonClick(paramDungeon);
			}
			m_autoFadeIn = false;
		}
		else if (GameWork.BattleWork.m_questAreaID == 0)
		{
			// With no area to restore, a non-"normal" event category opens the event page, but
			// only if the reply listed a quest event. Otherwise the world map is built.
			if (GameWork.TempWork.m_questEventCategory != string.Empty && GameWork.TempWork.m_questEventCategory != "normal")
			{
				if (listQuestEvent.Count > 0)
				{
					m_gobjEventPageDialog.Open();
				}
			}
			else
			{
				setWorldMap();
			}
		}
		else
		{
			// Returning from a story or battle reopens the saved area and, if one was saved, its
			// dungeon dialog.
			yield return StartCoroutine(SetArea(GameWork.BattleWork.m_questAreaID));
			if (GameWork.BattleWork.m_questDungeonID != 0)
			{
				DungeonButtonClick(GameWork.BattleWork.m_questDungeonID);
			}
			m_autoFadeIn = false;
		}
		yield return null;
	}

	/// <summary>
	/// Reads input each frame unless a battle tutorial is updating or a simple tutorial node still
	/// exists. In phase 10, a press on the map mask closes the dungeon dialog. In phase 30, a swipe
	/// on the deck area pages the deck list.
	/// </summary>
	protected override void SceaneUpdate()
	{
		if (!(m_tutorial != null) || !m_tutorial.IsUpdate())
		{
			if ((bool)m_tutorialNode)
			{
				return;
			}
			if (phase == 10 && GameInput.GetOnDown() && GameInput.GetHitObject() == m_gobjMapMask)
			{
				dungeonDlg.Out();
				m_gobjMapMask.SetActive(false);
				phase = 5;
			}
			if (phase == 30)
			{
				if (GameInput.GetOnDown() && GameInput.GetHitObject() != null && GameInput.GetHitObject().name == "ScrollArea")
				{
					touchPos = GameInput.GetPos();
					isDeckScroll = true;
				}
				// A release is ignored while the purchase dialog or the AP shortage popup is open,
				// so closing those popups does not move the decks.
				if (GameInput.GetOnUp() && isDeckScroll && !GameObject.Find("OverUI").transform.FindChild("PurchaseDialog").gameObject.activeInHierarchy && GameObject.Find("PopupRoot").transform.FindChild("QuestNotApDialog(Clone)") == null)
				{
					Vector2 vector = GameInput.GetPos();
					// 40000 is 200 squared, so a drag longer than 200 units pages the list. A
					// release left of the press moves to the next deck. For example, dragging from
					// x=500 to x=250 gives 62500 and moves forward. Shorter drags tween back to
					// the current deck's offset.
					if ((touchPos - vector).sqrMagnitude > 40000f)
					{
						DeckScroll(vector.x < touchPos.x);
					}
					else
					{
						Vector2 pos = default(Vector2);
						pos.x = -960 * selectedDeck;
						pos.y = m_gobjDeckNodeList.anchoredPosition.y;
						Go.to(m_gobjDeckNodeList, 0.2f, new GoTweenConfig().anchoredPosition(pos));
						isDeckScroll = false;
					}
				}
			}
		}
	}

	protected override void SceaneOnDestroy()
	{
	}

	protected override void SceaneOnGUI()
	{
	}

	/// <summary>
	/// Only type 0 plays a sound. A failed play is only logged.
	/// </summary>
	public void callPlaySE(int type)
	{
		if (type == 0 && !SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0006"))
		{
			Debug.Log("\u518d\u751f\u5931\u6557");
		}
	}

	public void onChangeScene(SCENE_INDEX scene)
	{
		ChangeScene(scene);
	}

	/// <summary>
	/// Rebuilds the world map list from scratch: one AreaButton per opened area, skipping the area
	/// of the quest event that GetEnable returns. It then slides the list root to x=312.
	/// </summary>
	private void setWorldMap()
	{
		m_gobjMapMask.SetActive(false);
		GameObject areaNodePrefab = Resources.Load<GameObject>("ja/LocalTex/Quest/Map/World/AreaNode");
		GameObject areaRoot = GameObject.Find("AreaRoot");
		int count = rec_uqa.Count;
		int areaID = 0;
		M_QuestEventRecord enable = SingletonMonoBehaviour<DB_M_QuestEvent>.Instance.GetEnable();
		foreach (Transform item in areaRoot.transform.GetChild(0).GetChild(0).GetChild(0))
		{
			UnityEngine.Object.Destroy(item.gameObject);
		}
		for (int i = 0; i < count; i++)
		{
			if (enable == null || enable.area_id != rec_uqa[i].area_id)
			{
				areaID = rec_uqa[i].area_id;
				rec_Area = db_Area.Get(areaID);
				GameObject areaNode = UnityEngine.Object.Instantiate(areaNodePrefab);
				areaNode.transform.SetParent(areaRoot.transform.GetChild(0).GetChild(0).GetChild(0));
				areaNode.GetComponent<AreaButton>().Init(areaID, AreaButtonClick);
			}
		}
		// The count includes any skipped event area. With 5 or more opened areas, one extra node
		// is added with ID -1 and no click callback.
		if (count >= 5)
		{
			GameObject extraNode = UnityEngine.Object.Instantiate(areaNodePrefab);
			extraNode.transform.SetParent(areaRoot.transform.GetChild(0).GetChild(0).GetChild(0));
			extraNode.GetComponent<AreaButton>().Init(-1, null);
		}
		mapRoot.SetActive(false);
		Vector3 localPosition = m_gobjListRoot.localPosition;
		localPosition.x = 312f;
		Go.to(m_gobjListRoot, 0.2f, new GoTweenConfig().localPosition(localPosition).setEaseType(GoEaseType.SineIn));
	}

	/// <summary>
	/// Before opening an area, this looks for an unreleased story entry with play_type 5 whose
	/// play_param_1 equals the area ID. If one is found, the story scene is shown first, with
	/// QuestScene as the next scene and this area saved, so the area reopens afterwards.
	/// </summary>
	public void AreaButtonClick(int areaID)
	{
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0202");
		int advID = 0;
		foreach (T_UserQuestAdvRecord item in SingletonMonoBehaviour<DB_T_UserQuestAdv>.Instance.GetByGroup(SingletonMonoBehaviour<DB_T_UserData>.Instance.m_indexMine))
		{
			if (item.released == 0)
			{
				M_QuestAdvRecord advRecord = SingletonMonoBehaviour<DB_M_QuestAdv>.Instance.Get(item.quest_adv_id);
				if (advRecord.play_type == 5 && advRecord.play_param_1 == areaID)
				{
					advID = item.quest_adv_id;
				}
			}
		}
		if (advID != 0)
		{
			GameWork.TempWork.m_questAdvID = advID;
			GameWork.TempWork.m_questAdvNextScene = SCENE_INDEX.QuestScene;
			GameWork.BattleWork.m_questAreaID = areaID;
			GameWork.BattleWork.m_questDungeonID = 0;
			ChangeScene(SCENE_INDEX.QuestAdvScene);
		}
		else
		{
			StartCoroutine(SetArea(areaID));
		}
	}

	/// <summary>
	/// Shows an area map. It replaces the dungeon buttons with one per opened dungeon of the area,
	/// slides the area list and left UI out, waits 0.5 s, sets phase 5 and loads the area sprite.
	/// viewX and viewY, when both differ from -1, choose the scroll position.
	/// </summary>
	private IEnumerator SetArea(int areaID, int viewX = -1, int viewY = -1)
	{
		Debug.Log("Area ID: " + areaID);
		selectedArea = areaID;
		int dungeonNum = 0;
		GameObject btnPrefab = Resources.Load<GameObject>("ja/LocalTex/Quest/Map/Button");
		rec_Area = db_Area.Get(areaID);
		List<T_UserQuestDungeonRecord> dungeons = db_uqd.GetByAreaID(SingletonMonoBehaviour<DB_T_UserData>.Instance.m_indexMine, areaID);
		dungeonNum = dungeons.Count;
		foreach (Transform item in mapImage.gameObject.transform)
		{
			UnityEngine.Object.Destroy(item.gameObject);
		}
		for (int j = 0; j < dungeonNum; j++)
		{
			int dungeonID = dungeons[j].dungeon_id;
			M_QuestDungeonRecord dungeonInfo = db_Dungeon.Get(dungeonID);
			GameObject button = UnityEngine.Object.Instantiate(btnPrefab);
			button.transform.SetParent(mapImage.transform);
			button.GetComponent<DungeonButton>().Init(dungeonID, DungeonButtonClick);
			float posX = dungeonInfo.position_x;
			float posY = dungeonInfo.position_y;
			// position_y is negated, so larger master values place a button lower in Unity's y-up
			// UI.
			posY *= -1f;
			RectTransform component = button.GetComponent<RectTransform>();
			component.localScale = new Vector3(1f, 1f, 1f);
			component.anchoredPosition3D = new Vector3(posX, posY, 0f);
		}
		Vector3 pos = m_gobjListRoot.localPosition;
		// The offsets are added to the current positions, not set outright. setWorldMap and
		// onFooterBackButton move them back by setting absolute x values.
		pos.x += 350f;
		GoTween moveA = new GoTween(m_gobjListRoot, 0.2f, new GoTweenConfig().localPosition(pos).setEaseType(GoEaseType.SineIn));
		new GoTweenChain().append(moveA).play();
		pos = m_tranUILeft.localPosition;
		pos.x += -542f;
		GoTween moveB = new GoTween(m_tranUILeft, 0.2f, new GoTweenConfig().localPosition(pos).setEaseType(GoEaseType.SineIn));
		new GoTweenChain().append(moveB).appendDelay(0.4f).play();
		if (!m_fade.IsMask())
		{
			m_fade.FadeOut(0.5f, 0f);
		}
		yield return new WaitForSeconds(0.5f);
		phase = 5;
		StartCoroutine(SingletonMonoBehaviour<SpriteMng>.Instance.LoadAsync("Sprite/Quest/Area/Area" + rec_Area.id, delegate(Sprite Sprite)
		{
			if (Sprite != null)
			{
				mapImage.sprite = Sprite;
				mapImage.SetNativeSize();
				mapImage.GetComponent<RectTransform>().localPosition = new Vector3(0f, 0f, 0f);
				mapImage.enabled = true;
				// A saved area restores the map scroll written by the other handlers, which store
				// 10000 plus the truncated position. For example, x = -350.7 is stored as 9650 and
				// restored as -350. The area ID is then cleared and saved, so this restore happens
				// once.
				if (GameWork.BattleWork.m_questAreaID != 0)
				{
					mapImage.transform.localPosition = new Vector3(GameWork.BattleWork.m_questMapPosX - 10000, GameWork.BattleWork.m_questMapPosY - 10000, 0f);
					GameWork.BattleWork.m_questAreaID = 0;
					GameWork.Save();
				}
				if (viewX != -1 && viewY != -1)
				{
					float rootWidth = mapRoot.GetComponent<RectTransform>().rect.width;
					float rootHeight = mapRoot.GetComponent<RectTransform>().rect.height;
					float mapWidth = mapImage.GetComponent<RectTransform>().rect.width;
					float mapHeight = mapImage.GetComponent<RectTransform>().rect.height;
					float rangeX = mapWidth - rootWidth;
					float rangeY = mapHeight - rootHeight;
					float x = 0f;
					float y = 0f;
					// The map is shifted left as viewX grows and down as viewY grows. It is then
					// clamped to half the overflow. For example, a 2000-wide map in a 960-wide
					// root gives rangeX 1040, and viewX 300 yields x = 700, which is clamped to
					// 520.
					x = mapWidth / 2f - (float)viewX;
					y = 0f - mapHeight / 2f + (float)viewY;
					x = Math.Max(Math.Min(x, rangeX / 2f), (0f - rangeX) / 2f);
					y = Math.Max(Math.Min(y, rangeY / 2f), (0f - rangeY) / 2f);
					mapImage.transform.localPosition = new Vector3(x, y, 0f);
				}
			}
			mapRoot.SetActive(true);
			footer.SetActive(false);
			// The back button and fade-in run here only when a fade mask is still showing and no
			// fade is running. This is the case when SceaneStart opened the area with the
			// automatic fade-in turned off.
			if (m_fade.IsMask() && !m_fade.IsUpdate())
			{
				GetHeader().SetBackButtonActive(true);
				m_fade.FadeIn(0.5f);
			}
		}));
	}

	/// <summary>
	/// Opens the dungeon dialog with one stage node per opened stage and sets phase 10. An
	/// unreleased story entry with play_type 3 for this dungeon takes precedence. The loop does not
	/// stop at a match, so the last matching entry is used, and the area, dungeon, map scroll and
	/// quest type are saved before the story scene.
	/// </summary>
	public void DungeonButtonClick(int dungeonID)
	{
		Debug.Log("Dungeon ID: " + dungeonID);
		int advID = 0;
		foreach (T_UserQuestAdvRecord item in SingletonMonoBehaviour<DB_T_UserQuestAdv>.Instance.GetByGroup(SingletonMonoBehaviour<DB_T_UserData>.Instance.m_indexMine))
		{
			if (item.released == 0)
			{
				M_QuestAdvRecord advRecord = SingletonMonoBehaviour<DB_M_QuestAdv>.Instance.Get(item.quest_adv_id);
				if (advRecord.play_type == 3 && advRecord.play_param_1 == dungeonID)
				{
					advID = item.quest_adv_id;
				}
			}
		}
		if (advID != 0)
		{
			GameWork.TempWork.m_questAdvID = advID;
			GameWork.TempWork.m_questAdvNextScene = SCENE_INDEX.QuestScene;
			GameWork.BattleWork.m_questAreaID = selectedArea;
			GameWork.BattleWork.m_questDungeonID = dungeonID;
			GameWork.BattleWork.m_questMapPosX = 10000 + (int)mapImage.transform.localPosition.x;
			GameWork.BattleWork.m_questMapPosY = 10000 + (int)mapImage.transform.localPosition.y;
			string key = "dungeon_id_" + dungeonID;
			if (dictExQuestList.ContainsKey(key))
			{
				GameWork.BattleWork.m_questType = dictExQuestList[key].ToString();
			}
			else
			{
				GameWork.BattleWork.m_questType = "normal";
			}
			ChangeScene(SCENE_INDEX.QuestAdvScene);
			return;
		}
		GameObject nodePrefab = (GameObject)Resources.Load("ja/LocalTex/Quest/UI/StageListNode");
		GameObject content = GameObject.Find("StageList").transform.FindChild("Content").gameObject;
		selectedDungeon = dungeonID;
		m_gobjMapMask.SetActive(true);
		M_QuestDungeonRecord dungeonRecord = db_Dungeon.Get(dungeonID);
		List<T_UserQuestStageRecord> stages = db_uqs.GetByDungeonID(SingletonMonoBehaviour<DB_T_UserData>.Instance.m_indexMine, dungeonID);
		int count = stages.Count;
		foreach (Transform item2 in content.transform)
		{
			UnityEngine.Object.Destroy(item2.gameObject);
		}
		for (int i = 0; i < count; i++)
		{
			M_QuestStageRecord rec = db_Stage.Get(stages[i].stage_id);
			GameObject node = UnityEngine.Object.Instantiate(nodePrefab);
			RectTransform component = node.GetComponent<RectTransform>();
			node.transform.SetParent(content.transform);
			component.localScale = new Vector3(1f, 1f, 1f);
			component.localPosition = new Vector3(0f, 0f, 0f);
			node.GetComponent<StageListNode>().SetData(rec);
			node.GetComponent<StageListNode>().callback = StageButtonClick;
		}
		// The dialog's "Text" child is shown only when the dungeon has no opened stages.
		dungeonDlg.transform.Find("Text").gameObject.SetActive(count <= 0);
		Image imgDungeonName = GameObject.Find("DungeonName").GetComponent<Image>();
		// The name image is cleared and made transparent until its sprite arrives. The callback
		// then fades it to white over 0.05 s.
		imgDungeonName.sprite = null;
		imgDungeonName.color = Color.clear;
		StartCoroutine(SingletonMonoBehaviour<SpriteMng>.Instance.LoadAsync(string.Format("Sprite/Quest/DungeonName/DungeonName{0:D5}", dungeonRecord.id), delegate(Sprite spr)
		{
			imgDungeonName.sprite = spr;
			Go.to(imgDungeonName, 0.05f, new GoTweenConfig().colorProp("color", Color.white));
		}));
		dungeonDlg.SetData(dungeonRecord.name, string.Empty);
		dungeonDlg.In();
		phase = 10;
	}

	/// <summary>
	/// Slides the friend dialog in from the right and freezes the dungeon dialog's animation, then
	/// sets phase 20. SceaneStart also calls this directly for the tutorial.
	/// </summary>
	public void StageButtonClick(int stageID)
	{
		selectedStage = stageID;
		friendDlg.GetComponent<FriendDialog>().Enable();
		TextMarquee[] array = UnityEngine.Object.FindObjectsOfType<TextMarquee>();
		foreach (TextMarquee textMarquee in array)
		{
			textMarquee.ResetPos();
		}
		friendDlg.anchoredPosition = vecDiaogPos_R;
		Go.to(friendDlg, 0.2f, new GoTweenConfig().setEaseType(GoEaseType.QuadIn).anchoredPosition(vecDiaogPos_C));
		dungeonDlg.SetAnimEnable(false);
		phase = 20;
	}

	public void BattleButtonClick(int stageID)
	{
		Debug.Log("\u30b9\u30c6\u30fc\u30b8\u30ea\u30af\u30a8\u30b9\u30c8\uff1a" + selectedDungeon + "-" + stageID);
		ChangeScene(SCENE_INDEX.BattleMain);
	}

	/// <summary>
	/// Slides the friend dialog out left and the deck dialog in, then shows the matching friend on
	/// the deck panel. The friend ID is stored for _StageStart's request. The deck list jumps to
	/// the current deck without a tween, and the arrows start looping until onFooterBackButton
	/// kills their tweens. Phase 30 is then set.
	/// </summary>
	public void onFriendSelect(int friendID = 0)
	{
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0202");
		Go.to(friendDlg, 0.2f, new GoTweenConfig().setEaseType(GoEaseType.QuadIn).anchoredPosition(vecDiaogPos_L));
		deckDlg.anchoredPosition = vecDiaogPos_R;
		Go.to(deckDlg, 0.2f, new GoTweenConfig().setEaseType(GoEaseType.QuadIn).anchoredPosition(vecDiaogPos_C));
		for (int i = 0; i < friendDataList.Count; i++)
		{
			// Each friend entry is a dictionary whose "user_data" dictionary is wrapped in a
			// T_UserDataRecord only to read its id.
			T_UserDataRecord userData = new T_UserDataRecord((Dictionary<string, object>)((Dictionary<string, object>)((IList)friendDataList)[i])["user_data"]);
			if (friendID == userData.id)
			{
				deckDlg.transform.FindChild("Panel").FindChild("QuestFriendNode").GetComponent<QuestFriendNode>()
					.SetUserData((Dictionary<string, object>)((IList)friendDataList)[i]);
			}
		}
		Vector2 pos = default(Vector2);
		pos.x = -960 * selectedDeck;
		pos.y = m_gobjDeckNodeList.anchoredPosition.y;
		m_gobjDeckNodeList.anchoredPosition = pos;
		isDeckScroll = false;
		Go.to(rightArrowBtn, 0.5f, new GoTweenConfig().anchoredPosition(new Vector2(-5f, 0f), false).setIterations(-1, GoLoopType.PingPong)
			.setEaseType(GoEaseType.SineIn));
		Go.to(leftArrowBtn, 0.5f, new GoTweenConfig().anchoredPosition(new Vector2(5f, 0f), false).setIterations(-1, GoLoopType.PingPong)
			.setEaseType(GoEaseType.SineIn));
		GameWork.BattleWork.m_questFriendUserID = friendID;
		phase = 30;
		if (m_tutorial != null)
		{
			m_tutorial.Open(TUTO_STATE.QUEST_02);
		}
	}

	/// <summary>
	/// Starts the selected stage unless the stage cost exceeds the current AP or the card box is
	/// nearly full. Low AP shows a popup offering coin recovery when coins remain, or a purchase
	/// dialog otherwise. A nearly full box asks for confirmation first.
	/// </summary>
	public void onDeckSelect(int deckID = 0)
	{
		GameObject pop = GameObject.Find("PopupRoot");
		T_UserDataRecord rec = SingletonMonoBehaviour<DB_T_UserData>.Instance.Get(SingletonMonoBehaviour<DB_T_UserData>.Instance.m_indexMine);
		M_QuestStageRecord stageRecord = db_Stage.Get(selectedStage);
		if (stageRecord.need_cost > rec.GetVital())
		{
			if (rec.GetCoin() > 0)
			{
				SingletonMonoBehaviour<DialogManager>.Instance.QuestNotApDisp(pop, "<color=#FFF04CFF>AP\u304c\u4e0d\u8db3\u3057\u3066\u3044\u307e\u3059\uff01</color>\n\n" + GameDefine.PECULIAR_WORD_COIN + "\u3092\uff11\u500b\u4f7f\u7528\u3059\u308b\u3053\u3068\u3067\n\u6700\u5927AP\u5206\u56de\u5fa9\u3055\u305b\u308b\u3053\u3068\u304c\u3067\u304d\u307e\u3059\u3002\n\uff08\u73fe\u5728\u306e\u6240\u6301\u6570\uff1a" + rec.GetCoin() + "\u500b\uff09", "\u970a\u77f3\uff11\u500b\u3067\u56de\u5fa9", delegate
				{
					// The success callback is registered on the shared www before the request
					// starts. A reply with state "OK" then replaces the local user data with the
					// returned record.
					www.SetCallBackOnSuccess(delegate(WWW_Array wwwArray)
					{
						if (wwwArray.m_Dict["state"].ToString() == "OK")
						{
							SingletonMonoBehaviour<DB_T_UserData>.Instance.Add((Dictionary<string, object>)wwwArray.m_Dict["user_data"]);
						}
					});
					StartCoroutine(_UseCoinRecover());
				});
			}
			else
			{
				SingletonMonoBehaviour<DialogManager>.Instance.QuestNotApDisp(pop, "<color=#FFF04CFF>AP\u304c\u4e0d\u8db3\u3057\u3066\u3044\u307e\u3059\uff01</color>\n\n" + GameDefine.PECULIAR_WORD_COIN + "\u3092\uff11\u500b\u4f7f\u7528\u3059\u308b\u3053\u3068\u3067\n\u6700\u5927AP\u5206\u56de\u5fa9\u3055\u305b\u308b\u3053\u3068\u304c\u3067\u304d\u307e\u3059\u3002\n\uff08\u73fe\u5728\u306e\u6240\u6301\u6570\uff1a" + rec.GetCoin() + "\u500b\uff09", GameDefine.PECULIAR_WORD_COIN + "\u8cfc\u5165", delegate
				{
					Transform transform = GameObject.Find("OverUI").transform.FindChild("PurchaseDialog");
					transform.GetComponent<PurchaseDialog>().callOpen();
				});
			}
		}
		else if (rec.card_num >= rec.card_num_max - 4)
		{
			SingletonMonoBehaviour<DialogManager>.Instance.YesNo(GameObject.Find("OverUI"), rec.card_num + "/" + rec.card_num_max + "\n\n\u6240\u6301\u6700\u5927\u6570\u3092\u8d85\u3048\u308b\u5834\u5408\u3001\n\u30ab\u30fc\u30c9\u5831\u916c\u3092\u7372\u5f97\u3067\u304d\u306a\u304f\u306a\u308a\u307e\u3059\u304c\u3001\n\u3088\u308d\u3057\u3044\u3067\u3059\u304b\uff1f", delegate
			{
				GameWork.BattleWork.m_questAreaID = selectedArea;
				GameWork.BattleWork.m_questDungeonID = selectedDungeon;
				GameWork.BattleWork.m_questStageID = selectedStage;
				GameWork.BattleWork.m_useDeckID = selectedDeck + 1;
				GameWork.BattleWork.m_questMapPosX = 10000 + (int)mapImage.transform.localPosition.x;
				GameWork.BattleWork.m_questMapPosY = 10000 + (int)mapImage.transform.localPosition.y;
				string key = "stage_id_" + selectedStage;
				if (dictExQuestList.ContainsKey(key))
				{
					GameWork.BattleWork.m_questType = dictExQuestList[key].ToString();
				}
				else
				{
					GameWork.BattleWork.m_questType = "normal";
				}
				StartCoroutine(_StageStart());
			}, null, string.Empty, string.Empty, "<color=#ff2828>\u30ab\u30fc\u30c9\u6240\u6301\u6570\u306b\u7a7a\u304d\u304c\u3042\u308a\u307e\u305b\u3093\u3002</color>");
		}
		else
		{
			SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0252");
			GameWork.BattleWork.m_questAreaID = selectedArea;
			GameWork.BattleWork.m_questDungeonID = selectedDungeon;
			GameWork.BattleWork.m_questStageID = selectedStage;
			// m_useDeckID is one-based, so deck index 0 is sent as 1.
			GameWork.BattleWork.m_useDeckID = selectedDeck + 1;
			GameWork.BattleWork.m_questMapPosX = 10000 + (int)mapImage.transform.localPosition.x;
			GameWork.BattleWork.m_questMapPosY = 10000 + (int)mapImage.transform.localPosition.y;
			string key2 = "stage_id_" + selectedStage;
			if (dictExQuestList.ContainsKey(key2))
			{
				GameWork.BattleWork.m_questType = dictExQuestList[key2].ToString();
			}
			else
			{
				GameWork.BattleWork.m_questType = "normal";
			}
			StartCoroutine(_StageStart());
		}
	}

	public void OnArrowButton(bool right)
	{
		DeckScroll(right);
	}

	/// <summary>
	/// Moves selectedDeck one step, clamped to 0..deckNum-1, and shows or hides the arrows at the
	/// ends. For example, with 3 decks, moving from index 1 forward reaches 2 and hides the right
	/// arrow. The list is always tweened to the index's offset, which also snaps it back at an end.
	/// The sound plays only when the index changes.
	/// </summary>
	private void DeckScroll(bool add)
	{
		Vector2 pos = default(Vector2);
		int previousDeck = selectedDeck;
		if (!add && selectedDeck > 0)
		{
			selectedDeck--;
			if (selectedDeck == 0)
			{
				leftArrowBtn.gameObject.SetActive(false);
			}
			if (!rightArrowBtn.gameObject.activeSelf)
			{
				rightArrowBtn.gameObject.SetActive(true);
			}
		}
		if (add && deckNum - 1 > selectedDeck)
		{
			selectedDeck++;
			if (selectedDeck == deckNum - 1)
			{
				rightArrowBtn.gameObject.SetActive(false);
			}
			if (!leftArrowBtn.gameObject.activeSelf)
			{
				leftArrowBtn.gameObject.SetActive(true);
			}
		}
		pos.x = -960 * selectedDeck;
		pos.y = m_gobjDeckNodeList.anchoredPosition.y;
		Go.to(m_gobjDeckNodeList, 0.2f, new GoTweenConfig().anchoredPosition(pos));
		if (previousDeck != selectedDeck)
		{
			SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0207");
		}
		isDeckScroll = false;
	}

	private IEnumerator _UseCoinRecover()
	{
		yield return StartCoroutine(www.Access(GameDefine.URL_DOMAIN_API + "user/use_coin_recover", true));
		if (www.m_Dict["state"].ToString() == "OK")
		{
			SingletonMonoBehaviour<DialogManager>.Instance.Normal(GameObject.Find("PopupRoot"), "AP\u304c\u5168\u56de\u5fa9\u3057\u307e\u3057\u305f\u3002");
			GetHeader().UpdateCoinNum();
		}
	}

	/// <summary>
	/// Asks the server to start the stage, with stage, deck, friend and quest type as path
	/// segments. On "OK" it records the battle, saves the deck choice for the next visit, resets
	/// the battle log and advances the tutorial state if it is not cleared. It then goes to a story
	/// scene or straight to battle. Any other status leads to the error scene.
	/// </summary>
	private IEnumerator _StageStart()
	{
		yield return StartCoroutine(www.Access(GameDefine.URL_DOMAIN_API + "quest/quest_start/" + selectedStage + "/" + GameWork.BattleWork.m_useDeckID + "/" + GameWork.BattleWork.m_questFriendUserID + "/" + GameWork.BattleWork.m_questType, true));
		if (www.m_Dict["status"].ToString() == "OK")
		{
			GameWork.BattleWork.m_isEnable = true;
			GameWork.BattleWork.m_battleType = 1u;
			GameWork.BattleWork.m_battleID = Convert.ToUInt32(www.m_Dict["battle_id"]);
			GameWork.BattleWork.m_useCoin = 0u;
			GameWork.CardSelect.m_deckID = selectedDeck + 1;
			GameWork.Save();
			SaveBattleLog.BattleLog.m_battleID = GameWork.BattleWork.m_battleID;
			SingletonMonoBehaviour<SaveBattleLog>.Instance.Clear();
			SingletonMonoBehaviour<SaveBattleLog>.Instance.Save();
			T_UserDataRecord ud = SingletonMonoBehaviour<DB_T_UserData>.Instance.GetMine();
			if (!ud.CheckTutoClear())
			{
				yield return StartCoroutine(SingletonMonoBehaviour<DB_T_UserData>.Instance.UpdateTutoState(www, TUTO_STATE.BATTLE_11));
			}
			int advID = 0;
			// The first unreleased story entry with play_type 1 for this stage plays before the
			// battle. BattleMain is set as the scene after it, and the area and map scroll are
			// saved for the return.
			foreach (T_UserQuestAdvRecord item in SingletonMonoBehaviour<DB_T_UserQuestAdv>.Instance.GetByGroup(SingletonMonoBehaviour<DB_T_UserData>.Instance.m_indexMine))
			{
				if (item.released == 0)
				{
					M_QuestAdvRecord advRecord = SingletonMonoBehaviour<DB_M_QuestAdv>.Instance.Get(item.quest_adv_id);
					if (advRecord.play_type == 1 && advRecord.play_param_1 == GameWork.BattleWork.m_questStageID)
					{
						advID = item.quest_adv_id;
						break;
					}
				}
			}
			if (advID != 0)
			{
				GameWork.BattleWork.m_questAreaID = selectedArea;
				GameWork.BattleWork.m_questMapPosX = 10000 + (int)mapImage.transform.localPosition.x;
				GameWork.BattleWork.m_questMapPosY = 10000 + (int)mapImage.transform.localPosition.y;
				GameWork.TempWork.m_questAdvNextScene = SCENE_INDEX.BattleMain;
				GameWork.TempWork.m_questAdvID = advID;
				ChangeScene(SCENE_INDEX.QuestAdvScene);
			}
			else
			{
				ChangeScene(SCENE_INDEX.BattleMain);
			}
		}
		else
		{
			ChangeScene(SCENE_INDEX.ErrorScene);
		}
	}

	/// <summary>
	/// Steps back one phase. From 0 it leaves for home. From 5 it shows the event page after a
	/// fade-out when an event category is set, otherwise the world map. From 10 it closes the
	/// dungeon dialog. From 20 it slides the friend dialog away and re-enables the dungeon
	/// animation. From 30 it swaps the deck dialog back for the friend dialog and stops the arrow
	/// tweens.
	/// </summary>
	public void onFooterBackButton()
	{
		if (phase == 0)
		{
			ChangeScene(SCENE_INDEX.HomeScene);
		}
		else if (phase == 5)
		{
			if (GameWork.TempWork.m_questEventCategory != string.Empty)
			{
				m_fade.SetOnComp(delegate
				{
					m_gobjEventPageDialog.Open();
					GetHeader().SetBackButtonActive(false);
					footer.SetActive(true);
				});
				m_fade.FadeOut(0.5f);
			}
			else
			{
				setWorldMap();
				Vector2 anchoredPosition = m_tranUILeft.anchoredPosition;
				anchoredPosition.x = 0f;
				Go.to(m_tranUILeft, 0.2f, new GoTweenConfig().anchoredPosition(anchoredPosition).setEaseType(GoEaseType.SineIn));
				footer.SetActive(true);
				phase = 0;
				GetHeader().SetBackButtonActive(false);
			}
		}
		else if (phase == 10)
		{
			dungeonDlg.Out();
			m_gobjMapMask.SetActive(false);
			phase = 5;
		}
		else if (phase == 20)
		{
			SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0203");
			Go.to(friendDlg, 0.2f, new GoTweenConfig().setEaseType(GoEaseType.QuadIn).anchoredPosition(vecDiaogPos_R));
			Go.to(dungeonDlg.GetComponent<RectTransform>(), 0.2f, new GoTweenConfig().setEaseType(GoEaseType.QuadIn).anchoredPosition(vecDiaogPos_C).onComplete(delegate
			{
				dungeonDlg.SetAnimEnable(true);
			}));
			phase = 10;
		}
		else if (phase == 30)
		{
			SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0203");
			Go.to(friendDlg, 0.2f, new GoTweenConfig().setEaseType(GoEaseType.QuadIn).anchoredPosition(vecDiaogPos_C));
			Go.to(deckDlg, 0.2f, new GoTweenConfig().setEaseType(GoEaseType.QuadIn).anchoredPosition(vecDiaogPos_R));
			phase = 20;
			Go.killAllTweensWithTarget(rightArrowBtn);
			Go.killAllTweensWithTarget(leftArrowBtn);
		}
	}

	public void onFooterHomeButton()
	{
		ChangeScene(SCENE_INDEX.HomeScene);
	}

	/// <summary>
	/// Toggles the extra information on every stage node in the list, each animated over 0.2 s.
	/// </summary>
	public void onClickDungeonName()
	{
		GameObject content = GameObject.Find("StageList").transform.FindChild("Content").gameObject;
		foreach (Transform item in content.transform)
		{
			StageListNode component = item.GetComponent<StageListNode>();
			component.SetDispExtraInfo(!component.IsDispExtraInfo(), 0.2f);
		}
	}

	/// <summary>
	/// Registered as the footer's same-scene callback. It acts only while an event category is set:
	/// it clears the category, closes the event page and returns to the world map with a fade-in.
	/// </summary>
	public void onFooterQuestButton()
	{
		if (GameWork.TempWork.m_questEventCategory != string.Empty)
		{
			GameWork.TempWork.m_questEventCategory = string.Empty;
			setWorldMap();
			Vector2 anchoredPosition = m_tranUILeft.anchoredPosition;
			anchoredPosition.x = 0f;
			Go.to(m_tranUILeft, 0.2f, new GoTweenConfig().anchoredPosition(anchoredPosition).setEaseType(GoEaseType.SineIn));
			footer.SetActive(true);
			phase = 0;
			GetHeader().SetBackButtonActive(false);
			m_gobjEventPageDialog.Close();
			m_fade.FadeIn(0.5f);
		}
	}
}
