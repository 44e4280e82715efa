using System;
using System.IO;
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
	/// A returning player (tutorial, quest tutorial and stories seen, master data on the device) with vital AP and coin
	/// coins, two cards each leading a deck, and another player with a deck to help; the title logs in, then
	/// QuestScene is loaded and waited for until its world map shows.
	/// </summary>
	QuestScene EnterQuest(int vital, int coin)
	{
		m_user = NewUser("Player", vital, coin);
		m_helper = NewUser("Helper", 20, 0);
		Deck(m_user, 1, 1);
		Deck(m_user, 2, 2);
		Deck(m_helper, 1, 3);

		UserData userData = new UserData();
		userData.m_id = m_user.data.id;
		userData.m_social_id = m_user.social_id;
		new SaveDataCtroler<UserData>("UserData").Save(userData);
		SaveData save = new SaveData();
		save.m_PlayerData.m_tutoState = 255;
		save.m_PlayerData.SetTutorialFlg(TUTO_FLG.QUEST_START, true);
		new SaveDataCtroler<SaveData>("GameData").Save(save);
		string master = Path.Combine(Application.persistentDataPath, "master");
		Directory.CreateDirectory(master);
		foreach (string xml in Directory.GetFiles(Server.MasterDir, "*.xml"))
		{
			File.WriteAllText(Path.Combine(master, Path.GetFileNameWithoutExtension(xml) + ".dat"), Encrypt.EncryptRJ256(GameDefine.ENC_KEY, GameDefine.ENC_IV, File.ReadAllBytes(xml)));
		}

		RegisterPrefabs();
		LoadScene("TitleScene");
		Until(() => SingletonMonoBehaviour<UserDataAccessor>.Instance.IsSuccess());
		LoadScene("QuestScene", BuildQuest);
		Until(() => GameObject.Find("AreaRoot/ListRoot/Scroll/Content").transform.childCount > 0);
		return Object.FindObjectOfType<QuestScene>();
	}

	UserState NewUser(string name, int vital, int coin)
	{
		UserState user = new UserState();
		// The game's save keeps letters and digits of the social id (SaveDataCtroler.Load drops a '-').
		user.social_id = "social" + name;
		UserRecord data = user.data;
		data.id = data.user_id = Server.State.next_user_id++;
		data.user_code = (100000000 + data.id).ToString();
		data.name = name;
		data.comment = string.Empty;
		data.vital = vital;
		data.vital_max = 20;
		data.coin = coin;
		data.level = 1;
		data.card_num_max = 100;
		data.deck_num = 3;
		data.tuto_state = 255;
		data.last_vital_update = GameServer.Now();
		// The stories so far are seen.
		user.played_stories.AddRange(Server.ReadMaster<M_QuestAdvRecord>("m_quest_adv").ConvertAll(adv => adv.id));
		Server.State.users.Add(user);
		return user;
	}

	/// <summary>Deck deckId of the user led by a new card of the master card cardId.</summary>
	void Deck(UserState user, int deckId, int cardId)
	{
		UserCard card = Server.AddCard(user, cardId);
		while (user.decks.Count < deckId)
		{
			user.decks.Add(new UserDeck { id = Server.State.next_user_deck_id++, user_data_id = user.data.id, deck_id = user.decks.Count + 1, deck_name = "Deck" });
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
		foreach (string path in new[] { "EventButton", "Level/NextExp/BaseText" })
		{
			Make("OverUI/Header/" + path);
		}
		foreach (string path in new[] { "Level/NextExp/ExpText", "ActionGauge/Text", "ActionGauge/Heal", "Coin/Text" })
		{
			Make("OverUI/Header/" + path, typeof(Text));
		}
		Make("OverUI/Header/BackButton", typeof(Image), typeof(Button));
		Make("OverUI/Header/Level/Bar", typeof(Image));
		Make("OverUI/Header/ActionGauge/Bar", typeof(Image));
		Make("OverUI/Header/Level/LevelNum/Digit", typeof(Image));
		Make("OverUI/Header/Level/LevelNum", typeof(ImageNumber));
		Make("OverUI/Header", typeof(RectTransform), typeof(Header));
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
		const string dialogs = "ja/LocalTex/Share/Dialog/";
		GameObject normal = Dialog(dialogs + "NormalDialog");
		Child(normal, "Window/Message", typeof(Text));
		Child(normal, "Window/Close", typeof(Image), typeof(Button));
		Child(normal, "Window/Close2", typeof(Image), typeof(Button));
		normal.AddComponent<NormalDialog>();
		GameObject notAp = Dialog(dialogs + "QuestNotApDialog");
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

		GameObject deck = Prefab("com/Sprite/Card/DeckNode", typeof(RectTransform));
		foreach (string path in new[] { "Panel/DeckName", "Panel/SkillName", "Panel/SkillDescription" })
		{
			Child(deck, path, typeof(Text));
		}
		Child(deck, "Panel/LeaderCardArea", typeof(RectTransform));
		Child(deck, "Panel/CardList", typeof(RectTransform));
		foreach (string path in new[] { "ManaIcon/ManaNum", "AtkkerIcon/AtkkerText", "ShooterIcon/ShooterText", "HealerIcon/HealerText", "BoosterIcon/BoosterText" })
		{
			Number(deck, "SubWindow/" + path);
		}
		deck.AddComponent<QuestDeckNode>();

		CardIcon(Prefab("com/Sprite/Card/CardIcon", typeof(RectTransform)));
		GameObject rect = Prefab("com/Sprite/Card/RectCardIcon", typeof(RectTransform));
		CardIcon(Child(rect, "CardIcon", typeof(RectTransform)));
		rect.AddComponent<RectCardIcon>();
		GameObject card = Prefab("com/Sprite/Card/Card", typeof(RectTransform));
		Number(card, "CardBase/ManaNum");
		foreach (string path in new[] { "CardBase", "Image", "CardBase/TypeIcon", "CardBase/TribeIcon", "CardBase/SkillIcon", "CardBase/AbilityIcon" })
		{
			Child(card, path, typeof(Image));
		}
		Stars(card);
		Child(card, "Filter");
		Child(card, "Button", typeof(Image), typeof(Button), typeof(LongPressButton));
		Child(card, "", typeof(BoxCollider2D), typeof(CardObject));
	}

	/// <summary>What QuestFriendNode looks up, under root.</summary>
	static void FriendNode(GameObject root)
	{
		Child(root, "", typeof(Image));
		Number(root, "FriendRankValue");
		Child(root, "Friendname", typeof(Text));
		Child(root, "FriendptValue", typeof(Text));
		Child(root, "Unit/CardIconArea", typeof(RectTransform));
		foreach (string path in new[] { "HpValue", "AtkValue", "MpValue", "IntValue" })
		{
			Number(root, "Unit/" + path);
		}
		Child(root, "Unit/SkillDescription/Text", typeof(Text));
		Child(root, "Unit/SkillDescription", typeof(RectTransform), typeof(TextMarquee));
		Child(root, "Unit/SkillName", typeof(Text));
		Child(root, "", typeof(QuestFriendNode));
	}

	/// <summary>What CardIconObject looks up, under icon.</summary>
	static void CardIcon(GameObject icon)
	{
		foreach (string path in new[] { "CardBase/ManaNum", "CardBase/Param/AtkNum", "CardBase/Param/HpNum", "CardBase/Param/MpNum", "CardBase/Param/IntNum", "CardBase/EditState" })
		{
			Number(icon, path);
		}
		foreach (string path in new[] { "CardBase", "CardBase/Param", "Image", "CardBase/TypeIcon", "CardBase/EditIcon", "LockIcon", "CardBase/TribeIcon" })
		{
			Child(icon, path, typeof(Image));
		}
		Stars(icon);
		Child(icon, "Filter");
		Child(icon, "Button", typeof(Image), typeof(Button), typeof(LongPressButton));
		Child(icon, "", typeof(BoxCollider2D), typeof(CardIconObject));
	}

	static void Stars(GameObject card)
	{
		for (int i = 1; i <= 10; i++)
		{
			Child(card, string.Format("CardBase/Rare/Star{0:D2}", i), typeof(Image));
		}
	}

	/// <summary>An ImageNumber with its digit image.</summary>
	static void Number(GameObject root, string path)
	{
		Child(root, path + "/Digit", typeof(Image));
		Child(root, path, typeof(ImageNumber));
	}

	static GameObject Dialog(string path)
	{
		GameObject dialog = Prefab(path);
		Child(dialog, "Window", typeof(RectTransform));
		Child(dialog, "Mask", typeof(Image));
		return dialog;
	}

	/// <summary>An object standing for a prefab: kept inactive in Resources.Prefabs, so that its copies start active.</summary>
	static GameObject Prefab(string path, params Type[] components)
	{
		GameObject go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
		go.SetActive(false);
		foreach (Type type in components)
		{
			go.AddComponent(type);
		}
		Resources.Prefabs[path] = go;
		return go;
	}

	/// <summary>The object at a path under root (made as needed; "" is root), with the components asked for.</summary>
	static GameObject Child(GameObject root, string path, params Type[] components)
	{
		Transform t = root.transform;
		foreach (string name in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
		{
			Transform found = t.Find(name);
			if (found == null)
			{
				found = new GameObject(name).transform;
				found.SetParent(t, false);
			}
			t = found;
		}
		foreach (Type type in components)
		{
			if (t.gameObject.GetComponent(type) == null)
			{
				t.gameObject.AddComponent(type);
			}
		}
		return t.gameObject;
	}
}
