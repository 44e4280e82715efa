using GameServerStandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The quest select of a returning player: QuestScene reads quest/get_quest_data, shows the open area, its dungeon
/// and stages, the helpers and the decks, recovers AP with a coin and starts the quest.
/// </summary>
public class QuestTests : Play
{
	UserState m_user;
	UserState m_helper;

	// ---------------------------------------------------------------- tests

	[Fact]
	public void AStageWithAHelperAndTheSecondDeckStartsTheQuestAndGoesToTheBattle()
	{
		QuestScene scene = EnterQuest(20, 1);
		ChooseStageAndHelper(scene);
		Assert.Equal(m_helper.data.id, GameWork.BattleWork.m_questFriendUserID);

		scene.OnArrowButton(true);
		scene.onDeckSelect();
		Until(() => SceneManager.GetActiveScene().name == "BattleMain");

		BattleWork work = GameWork.BattleWork;
		Assert.Equal(new[] { 1, 1, 1, 2 }, new[] { work.m_questAreaID, work.m_questDungeonID, work.m_questStageID, work.m_useDeckID });
		Assert.Equal("normal", work.m_questType);
		Assert.Equal((uint)m_user.battle.battle_id, work.m_battleID);
		Assert.Equal(2, m_user.battle.deck_id);
		Assert.Equal(m_helper.data.id, m_user.battle.friend_user_id);
		// Stage 1 costs 3 AP.
		Assert.Equal(17, GameServer.CurrentVital(m_user.data));
		Assert.Equal(2, GameWork.CardSelect.m_deckID);
	}

	[Fact]
	public void AnAreaWhoseStoryIsUnplayedPlaysItAndKeepsThatAreaToComeBackTo()
	{
		EnterQuest(20, 1, 2);
		Transform areas = GameObject.Find("AreaRoot/ListRoot/Scroll/Content").transform;
		areas.GetChild(0).GetComponent<LongPressButton>().OnPointerClick(new PointerEventData(EventSystem.current));
		Until(() => SceneManager.GetActiveScene().name == "QuestAdvScene");
		Assert.Equal(2, GameWork.TempWork.m_questAdvID);
		Assert.Equal(1, GameWork.BattleWork.m_questAreaID);
	}

	[Fact]
	public void TooLittleApIsRecoveredWithACoin()
	{
		QuestScene scene = EnterQuest(1, 1);
		ChooseStageAndHelper(scene);

		scene.onDeckSelect();
		QuestNotApDialog offer = null;
		Until(() => (offer = Object.FindObjectOfType<QuestNotApDialog>()) != null);
		Assert.Equal("霊石１個で回復", offer.transform.Find("Window/Button/Image/Text").GetComponent<Text>().text);
		offer.transform.Find("Window/Button").GetComponent<Button>().onClick.Invoke();

		NormalDialog done = null;
		Until(() => (done = Object.FindObjectOfType<NormalDialog>()) != null);
		Assert.Equal("APが全回復しました。", done.transform.Find("Window/Message").GetComponent<Text>().text);
		// One coin adds the maximum (20) to what is left.
		T_UserDataRecord mine = SingletonMonoBehaviour<DB_T_UserData>.Instance.GetMine();
		Assert.Equal(21, mine.GetVital());
		Assert.Equal(0, mine.GetCoin());
		Assert.Equal(21, GameServer.CurrentVital(m_user.data));
		Assert.Equal(0, m_user.data.coin);
		Assert.Equal("0", GameObject.Find("OverUI/Header/Coin/Text").GetComponent<Text>().text);
		Assert.Null(m_user.battle);
	}

	[Fact]
	public void TooLittleApWithoutACoinOffersOnlyThePurchase()
	{
		QuestScene scene = EnterQuest(1, 0);
		ChooseStageAndHelper(scene);

		scene.onDeckSelect();
		QuestNotApDialog offer = null;
		Until(() => (offer = Object.FindObjectOfType<QuestNotApDialog>()) != null);
		Assert.Equal(GameDefine.PECULIAR_WORD_COIN + "購入", offer.transform.Find("Window/Button/Image/Text").GetComponent<Text>().text);
		offer.transform.Find("Window/Close").GetComponent<Button>().onClick.Invoke();
		Until(() => offer == null);

		EngineLoop.RunFor(0.5f);
		Assert.Equal("QuestScene", SceneManager.GetActiveScene().name);
		Assert.Equal(1, GameServer.CurrentVital(m_user.data));
		Assert.Null(m_user.battle);
	}

	// ---------------------------------------------------------------- the player and the scene

	/// <summary>
	/// A returning player (tutorial, quest tutorial and stories but unplayedStory seen, master data on the device) with vital AP and coin
	/// coins, two cards each leading a deck, and another player with a deck to help; the title logs in, then
	/// QuestScene is loaded and waited for until its world map shows.
	/// </summary>
	QuestScene EnterQuest(int vital, int coin, int unplayedStory = 0)
	{
		m_user = NewUser("Player", vital, coin);
		m_user.played_stories.Remove(unplayedStory);
		m_helper = NewUser("Helper", 20, 0);
		Deck(m_user, 1, 1);
		Deck(m_user, 2, 2);
		Deck(m_helper, 1, 3);

		SaveOnDevice(m_user, 255, false, save => save.m_PlayerData.SetTutorialFlg(TUTO_FLG.QUEST_START, true));
		WriteMasters();

		RegisterPrefabs();
		TitleLogin();
		LoadScene("QuestScene", BuildQuest);
		Until(() => GameObject.Find("AreaRoot/ListRoot/Scroll/Content").transform.childCount > 0);
		return Object.FindObjectOfType<QuestScene>();
	}

	UserState NewUser(string name, int vital, int coin)
	{
		// The game's save keeps letters and digits of the social id (SaveDataCtroler.Load drops a '-').
		UserState user = ServerUser("social" + name, name);
		T_UserDataRecord data = user.data;
		data.vital = vital;
		data.coin = coin;
		// The stories so far are seen.
		user.played_stories.AddRange(Server.ReadMaster<M_QuestAdvRecord>("m_quest_adv").ConvertAll(adv => adv.id));
		return user;
	}

	/// <summary>Deck deckId of the user led by a new card of the master card cardId.</summary>
	void Deck(UserState user, int deckId, int cardId)
	{
		T_UserCardRecord card = Server.AddCard(user, cardId);
		while (user.decks.Count < deckId)
		{
			user.decks.Add(new T_UserDeckRecord { id = Server.State.next_user_deck_id++, user_data_id = user.data.id, deck_id = user.decks.Count + 1, deck_name = "Deck" });
		}
		user.decks[deckId - 1].user_card_id_1 = card.id;
	}

	/// <summary>Presses the area of the world map, its dungeon, its first stage and the first helper.</summary>
	static void ChooseStageAndHelper(QuestScene scene)
	{
		Transform areas = GameObject.Find("AreaRoot/ListRoot/Scroll/Content").transform;
		Assert.Equal(1, areas.childCount);
		Assert.Equal(1, areas.GetChild(0).GetComponent<LongPressButton>().param);
		areas.GetChild(0).GetComponent<LongPressButton>().OnPointerClick(new PointerEventData(EventSystem.current));
		Until(() => GameObject.Find("MapRoot") != null);

		// Area 1 has one open dungeon (the other has no open stage yet).
		Transform map = GameObject.Find("MapRoot/Image").transform;
		Assert.Equal(1, map.childCount);
		map.GetChild(0).GetComponent<DungeonButton>().OnClick();
		Transform stages = GameObject.Find("DungeonDialog/StageList/Content").transform;
		Until(() => stages.childCount == 1 && stages.GetChild(0).GetComponent<StageListNode>() != null);
		Assert.Equal("Meadow Road", GameObject.Find("DungeonDialog/NameValue").GetComponent<Text>().text);
		Assert.Equal("3", stages.GetChild(0).GetComponent<StageListNode>().textCost.text);
		stages.GetChild(0).GetComponent<StageListNode>().OnBtn();

		Transform helpers = GameObject.Find("FriendDialog/List").transform;
		Assert.Equal(1, helpers.childCount);
		Assert.Equal("Helper", helpers.GetChild(0).Find("Friendname").GetComponent<Text>().text);
		helpers.GetChild(0).GetComponent<Button>().onClick.Invoke();
		Assert.Equal("Helper", GameObject.Find("DeckDialog/Panel/QuestFriendNode/Friendname").GetComponent<Text>().text);
		Assert.Equal(3, GameObject.Find("DeckDialog/Panel/ScrollArea/Nodes").transform.childCount);
	}

	/// <summary>The objects of the quest scene's file that the scene's code looks up.</summary>
	static void BuildQuest()
	{
		Header();
		Make("OverUI/Footer", typeof(RectTransform), typeof(Footer));
		Make("UIRoot/Left", typeof(RectTransform));
		Make("PopupRoot", typeof(RectTransform));
		Make("WorldMap", typeof(Image));

		Make("AreaRoot/ListRoot/Scroll/Content", typeof(RectTransform));
		Make("AreaRoot/ListRoot", typeof(RectTransform));
		Make("MapRoot/Mask", typeof(Image));
		Make("MapRoot/Image", typeof(Image));
		Make("MapRoot", typeof(RectTransform));

		Make("DungeonDialog/NameValue", typeof(Text));
		Make("DungeonDialog/Text", typeof(Text));
		Make("DungeonDialog/DungeonName", typeof(Image));
		Make("DungeonDialog/StageList/Content", typeof(RectTransform));
		Make("DungeonDialog", typeof(RectTransform), typeof(Animator), typeof(DungeonDialog));

		EventPageDialog eventPage = Make("EventPage", typeof(RectTransform), typeof(EventPageDialog)).GetComponent<EventPageDialog>();
		eventPage.tranRewardWindw = Make("EventPage/RewardWindow", typeof(RectTransform)).GetComponent<RectTransform>();
		eventPage.imgMask = Make("EventPage/Mask", typeof(Image)).GetComponent<Image>();
		eventPage.imageOverImage = Make("EventPage/OverImage", typeof(Image)).GetComponent<Image>();

		Make("FriendDialog/List", typeof(RectTransform));
		Make("FriendDialog/Back");
		FriendDialog friends = Make("FriendDialog", typeof(RectTransform), typeof(FriendDialog)).GetComponent<FriendDialog>();
		friends.friendNode = (GameObject)Resources.Prefabs["test/QuestFriendNode"];
		friends.listRoot = GameObject.Find("FriendDialog/List").transform;

		Make("DeckDialog/ArrowRight", typeof(RectTransform));
		Make("DeckDialog/ArrowLeft", typeof(RectTransform));
		Make("DeckDialog/Back");
		Make("DeckDialog/Panel/ScrollArea/Nodes", typeof(RectTransform));
		FriendNode(Make("DeckDialog/Panel/QuestFriendNode"));
		Make("DeckDialog", typeof(RectTransform));
	}

	/// <summary>The prefabs the quest select loads (DialogManager loads its dialogs when it starts).</summary>
	static void RegisterPrefabs()
	{
		NormalDialogPrefab();
		GameObject notAp = DialogPrefab("QuestNotApDialog");
		Child(notAp, "Window/Message", typeof(Text));
		Child(notAp, "Window/Button/Image/Text", typeof(Text));
		Child(notAp, "Window/Button", typeof(Image), typeof(Button));
		Child(notAp, "Window/Close", typeof(Image), typeof(Button));
		notAp.AddComponent<QuestNotApDialog>();

		GameObject area = Prefab("ja/LocalTex/Quest/Map/World/AreaNode", typeof(RectTransform));
		Child(area, "Image", typeof(Image));
		Child(area, "AreaName", typeof(Text));
		Child(area, "", typeof(Button), typeof(LongPressButton), typeof(AreaButton));
		GameObject dungeon = Prefab("ja/LocalTex/Quest/Map/Button", typeof(RectTransform));
		Child(dungeon, "Icon", typeof(Image));
		Child(dungeon, "Name", typeof(Text));
		Child(dungeon, "", typeof(Button), typeof(DungeonButton));
		GameObject stage = Prefab("ja/LocalTex/Quest/UI/StageListNode", typeof(RectTransform));
		StageListNode node = stage.AddComponent<StageListNode>();
		node.textCost = Child(stage, "Cost", typeof(Text)).GetComponent<Text>();
		node.extraInfo = Child(stage, "ExtraInfo", typeof(RectTransform), typeof(CanvasGroup)).GetComponent<CanvasGroup>();

		GameObject helper = Prefab("test/QuestFriendNode", typeof(RectTransform));
		FriendNode(helper);
		Child(helper, "", typeof(Button), typeof(FuncButton));

		DeckNodePrefab();
		CardPrefabs();
	}
}
