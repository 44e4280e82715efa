using System;
using System.Collections.Generic;
using GameServerStandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The card screens against the server stand-in: the card menu (CardScene) leads to each screen; the
/// tests build the objects each scene looks up and the prefabs it loads.
/// </summary>
public class CardTests : Play
{
	/// <summary>
	/// The logged-in user's record on the server side, found by Login. Tests change it directly
	/// (locks, money, items) to model changes made outside the screen, and the client sees those
	/// changes only through the server.
	/// </summary>
	UserState m_user;

	// ------------------------------------------------------------------ start

	/// <summary>The card menu with the master data and the user (as the download and the title give them).</summary>
	CardScene Login()
	{
		Server.ToString();
		// The master files, downloaded (by the game's own download) before the game's objects are made.
		GameDefine.StratUp(string.Empty);
		Make("GUI/Canvas");
		WWW_MasterUpdate update = new GameObject("Master").AddComponent<WWW_MasterUpdate>();
		// Runs the master update's coroutine on its own object until it has finished.
		Run(update, update.CheckUpdate());
		// Ends the download's run before the card menu's objects are made, keeping the order the
		// comment above describes.
		EngineLoop.Shutdown();

		// Registered before any scene loads, since the summary of DialogPrefabs says DialogManager
		// loads these prefabs when it starts.
		DialogPrefabs();
		// The first scene gets its objects from this call. Build and Wire are attached to the
		// hooks only afterwards, so they serve the scenes the menu changes to.
		LoadScene("CardScene", () => Build("CardScene"));
		ScenePlayer.SceneObjects = Build;
		ScenePlayer.SceneScript = Wire;
		CardScene menu = UnityEngine.Object.FindObjectOfType<CardScene>();
		// The menu was loaded before SceneScript was set, so its fields are wired by hand here.
		Wire(menu);
		UserDataAccessor accessor = SingletonMonoBehaviour<UserDataAccessor>.Instance;
		// Runs the sync to its end so the client's DB holds the user; m_indexMine then gives the
		// id used to find the same user on the server.
		Run(accessor, accessor.SyncUserData());
		m_user = Server.State.FindUser(SingletonMonoBehaviour<DB_T_UserData>.Instance.m_indexMine);
		return menu;
	}

	/// <summary>The scene once it is loaded, before its Start.</summary>
	static T Enter<T>() where T : MainSceneBase
	{
		// Relies on each scene being named after its script's class.
		Until(() => SceneManager.GetActiveScene().name == typeof(T).Name);
		return UnityEngine.Object.FindObjectOfType<T>();
	}

	/// <summary>Sets the fields of a scene's script that its scene file sets (before its Awake).</summary>
	static void Wire(MonoBehaviour scene)
	{
		// Each block fills only the fields of the script type it matches. Every Find here expects
		// the object Build made for that scene, so Build's paths and these must stay in step.
		if (scene is CardScene)
		{
			(scene as CardScene).homeCharacter = GameObject.Find("HomeCharacter").GetComponent<HomeCharacter>();
		}
		if (scene is CardBoxScene)
		{
			(scene as CardBoxScene).cardListCtrl = GameObject.Find("CardListPanel").GetComponent<CardListPanelController>();
		}
		CardCatScene cat = scene as CardCatScene;
		if (cat != null)
		{
			cat.baseCard = GameObject.Find("BaseRoot/BaseCard").GetComponent<CardObject>();
			// The MaterialNode prefab that Build registers in its CardCatScene case.
			cat.materialNode = Resources.Prefabs["MaterialNode"] as GameObject;
			cat.materialRoot = GameObject.Find("MaterialRoot");
			cat.infoRoot = GameObject.Find("InfoRoot");
			cat.moneyRoot = GameObject.Find("MoneyRoot");
			cat.baseRoot = GameObject.Find("BaseRoot");
			cat.cardcatPanel = GameObject.Find("CardcatPanel");
			cat.levelcapPanel = GameObject.Find("LevelcapPanel");
			// Three empty sprite slots, one for each level cap item that Build's
			// LevelcapPanel/Materials makes.
			cat.itemImage = new Sprite[3];
			cat.SS5View = GameObject.Find("SS5View").transform;
			cat.maskObject = GameObject.Find("Mask");
		}
		CardCatResultScene result = scene as CardCatResultScene;
		if (result != null)
		{
			result.paramWindow = GameObject.Find("ParamWindow").transform;
			result.baseCardObject = GameObject.Find("BaseCard").GetComponent<CardObject>();
			result.SS5_Camera = GameObject.Find("SS5Camera").GetComponent<Camera>();
			result.SS5_ViewRoot = GameObject.Find("SS5ViewRoot").transform;
		}
		CardCollectionScene collection = scene as CardCollectionScene;
		if (collection != null)
		{
			collection.frontSprite = new Sprite[10];
			collection.SS5Camera = GameObject.Find("SS5Camera").GetComponent<Camera>();
			collection.SS5ViewRoot = GameObject.Find("SS5ViewRoot").transform;
			collection.cardListView = GameObject.Find("CardList").GetComponent<CardListController>();
		}
	}

	/// <summary>
	/// Adds a card through the server at the given level. Only when hp is non-zero are all four
	/// parameters and the insert date overwritten, so a call with hp 0 keeps the server's values.
	/// For example, Card(2, 20, 500, 10, 20, 30, 300) gives hp 500, atk 10, mp 20, int 30 and date
	/// 300.
	/// </summary>
	T_UserCardRecord Card(int cardId, int level, int hp = 0, int atk = 0, int mp = 0, int intel = 0, int insertDate = 0)
	{
		T_UserCardRecord card = Server.AddCard(m_user, cardId, level);
		if (hp != 0)
		{
			card.prm_hp = hp;
			card.prm_atk = atk;
			card.prm_mp = mp;
			card.prm_int = intel;
			card.insert_date = insertDate;
		}
		return card;
	}

	static CardListPanelController Panel()
	{
		return GameObject.Find("CardListPanel").GetComponent<CardListPanelController>();
	}

	/// <summary>The user card ids in the order the list shows them.</summary>
	static List<int> Shown()
	{
		List<int> ids = new List<int>();
		Transform list = Panel().CardListRoot.transform;
		// The children of CardListRoot in their transform order, which is the order the list
		// shows.
		for (int i = 0; i < list.childCount; i++)
		{
			ids.Add(list.GetChild(i).GetComponent<RectCardIcon>().CardIcon.m_userData.id);
		}
		return ids;
	}

	static string TextOf(string path)
	{
		return GameObject.Find(path).GetComponent<Text>().text;
	}

	// ------------------------------------------------------------------ tests

	[Fact]
	public void CardBoxSortsTheUsersCardsByEachRuleOfTheSortDialog()
	{
		CardScene menu = Login();
		// Stone Guard (rarity 1, aura 2, mana 1), Old Golem (5, 4, 4), Wind Archer (2, 3, 2)
		int a = Card(2, 20, 500, 10, 20, 30, 300).id;
		int b = Card(8, 1, 100, 30, 10, 20, 100).id;
		int c = Card(3, 10, 300, 20, 30, 10, 200).id;
		menu.onBoxButton();
		CardBoxScene box = Enter<CardBoxScene>();
		Until(() => Shown().Count == 3);
		// The box header counts the three cards just added.
		Assert.Equal("3 / 100", TextOf("SubWindow/Text"));

		// These orders come from the parameters above. HP 500/100/300 gives a, c, b. ATK 10/30/20
		// gives b, c, a. MP 20/10/30 gives c, a, b. INT 30/20/10 gives a, b, c. Dates 300/100/200,
		// newest first, give a, c, b.
		int[][] orders =
		{
			new[] { b, c, a },	// 1 rarity, highest first
			new[] { a, c, b },	// 2 aura, lowest first
			new[] { b, c, a },	// 3 mana, highest first
			new[] { b, a, c },	// 4 name
			new[] { a, c, b },	// 5 newest first
			new[] { a, c, b },	// 6 level
			new[] { a, c, b },	// 7 HP
			new[] { b, c, a },	// 8 ATK
			new[] { c, a, b },	// 9 MP
			new[] { a, b, c },	// 10 INT
		};
		// Going from 10 down to 1 means that most sorts start from a different order than the one
		// expected, so a sort that did nothing would usually fail.
		for (int type = 10; type >= 1; type--)
		{
			Sort(box.onSortButton, type);
			Assert.Equal(orders[type - 1], Shown());
		}
	}

	/// <summary>Opens the sort dialog with the scene's button, picks a sort type and enters it.</summary>
	static void Sort(Action sortButton, int type)
	{
		sortButton();
		CardSortDialog dialog = UnityEngine.Object.FindObjectOfType<CardSortDialog>();
		// Lets the freshly opened dialog run a frame before its buttons are pressed.
		EngineLoop.RunFrame();
		dialog.sortType.buttons[type - 1].button.GetComponent<Button>().onClick.Invoke();
		dialog.transform.Find("Window/Enter").GetComponent<Button>().onClick.Invoke();
		// Sort type ids are 1-based, matching the radio buttons' ids. Waiting for the label's text
		// confirms that the dialog's choice reached the list.
		string label = new CardSortWork { sortTypeID = type }.GetSortTypeText();
		Until(() => TextOf("SortType/Text") == label);
	}

	[Fact]
	public void CardSellSellsTheTwoSelectedCardsForTheirMoneyAndRefusesALockedCard()
	{
		CardScene menu = Login();
		int a = Card(2, 1).id;
		int b = Card(3, 5).id;
		int locked = Card(6, 1).id;
		m_user.FindCard(locked).is_lock = 1;
		menu.onSellButton();
		Enter<CardSellScene>();
		Until(() => TextOf("SortType/Text") != string.Empty);
		CardListPanelController panel = Panel();

		// The locked card is clicked first, and it must stay unselected without blocking the two
		// clicks that follow.
		panel.GetCardObjByUserCardID(locked).btn.OnPointerClick(null);
		panel.GetCardObjByUserCardID(a).btn.OnPointerClick(null);
		panel.GetCardObjByUserCardID(b).btn.OnPointerClick(null);
		Assert.False(panel.GetCardObjByUserCardID(locked).IsSelect());
		// 100 a star, 10 a level above 1: 100 + 240
		Assert.Equal("340", TextOf("Info/Text"));

		// A new order keeps the choice, numbered as chosen.
		Sort(() => UnityEngine.Object.FindObjectOfType<CardSellScene>().onSortButton(), 6);
		// Sort 6 is by level: b at level 5 comes before the two level 1 cards.
		Assert.Equal(new[] { b, a, locked }, Shown());
		// Selection numbers follow the order of the clicks, not the order the list now shows.
		Assert.Equal(1, panel.GetCardObjByUserCardID(a).GetSelect());
		Assert.Equal(2, panel.GetCardObjByUserCardID(b).GetSelect());

		// b was locked elsewhere since the list came: the server refuses the sale.
		m_user.FindCard(b).is_lock = 1;
		Sell();
		Until(() => Dialog<NormalDialog>() != null);
		Assert.Equal(3, m_user.cards.Count);
		// Money stays at the 1000 the user had, so the refused sale paid nothing.
		Assert.Equal(1000, m_user.data.money);
		// Object.Destroy takes effect at the end of a frame, so one frame is run before the next
		// Sell looks for dialogs.
		UnityEngine.Object.Destroy(Dialog<NormalDialog>().gameObject);
		EngineLoop.RunFrame();

		m_user.FindCard(b).is_lock = 0;
		Sell();
		// 1000 plus the 340 shown before the sale.
		Until(() => TextOf("HaveMoney/Text") == "1340");
		Assert.Equal(new[] { locked }, m_user.cards.ConvertAll(c => c.id));
		Assert.Equal(1340, m_user.data.money);
		Assert.Equal("1 / 100", TextOf("SubWindow/Text"));
		// The client's card table agrees with the server that only the locked card remains.
		Assert.Equal(1, SingletonMonoBehaviour<DB_T_UserCard>.Instance.GetGroupCount(m_user.data.id));
		Assert.False(panel.GetCardObjRootByUserCardID(a).activeSelf);
	}

	/// <summary>Presses Enter and the confirmation's Yes.</summary>
	static void Sell()
	{
		// Expects onEnterButton to open the confirmation at once, since the Yes button is looked
		// up with no wait.
		UnityEngine.Object.FindObjectOfType<CardSellScene>().onEnterButton();
		Dialog<YesNoDialog>().transform.Find("Window/Yes").GetComponent<Button>().onClick.Invoke();
	}

	static T Dialog<T>() where T : DialogBase
	{
		return UnityEngine.Object.FindObjectOfType<T>();
	}

	[Fact]
	public void CardSelectOneSetsTheDeckSlotAndRefusesASecondCopyOfADeckCard()
	{
		CardScene menu = Login();
		int leader = Card(2, 1).id;
		int copy = Card(2, 1).id;
		int other = Card(3, 1).id;
		// decks[1] is deck 2, the deck the picker is sent to below. Its first slot holds a card
		// with master id 2, and copy has that same master id.
		Server.Decks(m_user)[1].user_card_id_1 = leader;
		// As the deck screen sends the user to pick a card for slot 2 of deck 2.
		GameWork.CardSelect.m_oneMode = "deck_edit";
		GameWork.CardSelect.m_deckID = 2;
		// A 0-based slot index: 1 is the deck's second slot.
		GameWork.CardSelect.m_deckCardIndex = 1;
		GameWork.CardSelect.m_returnScene = SCENE_INDEX.CardScene;
		menu.CallCnageScene(SCENE_INDEX.CardSelectOneScene);
		Enter<CardSelectOneScene>();
		Until(() => TextOf("SortType/Text") != string.Empty);
		CardListPanelController panel = Panel();

		panel.GetCardObjByUserCardID(copy).btn.OnPointerClick(null);
		Until(() => Dialog<NormalDialog>() != null);
		// The refused copy leaves the second slot empty.
		Assert.Equal(0, m_user.decks[1].user_card_id_2);

		panel.GetCardObjByUserCardID(other).btn.OnPointerClick(null);
		// A valid pick returns to m_returnScene.
		Until(() => SceneManager.GetActiveScene().name == "CardScene");
		Assert.Equal(other, m_user.decks[1].user_card_id_2);
		Assert.Equal(other, SingletonMonoBehaviour<DB_T_UserDeck>.Instance.GetByID(m_user.data.id, m_user.decks[1].id).user_card_id_2);
	}

	[Fact]
	public void CardCatPreviewsTheFusionThenTheResultShowsTheBaseCardRaisedAndTheMaterialsGone()
	{
		CardScene menu = Login();
		SpriteAnimePrefabs();
		// Red Drake at level 1 with Stone Guard (1 star) and Sea Serpent (2 stars): 100 + 200 exp, level 3
		int baseId = Card(1, 1).id;
		int m1 = Card(2, 1).id;
		int m2 = Card(9, 1).id;
		// As the card pickers leave the choice.
		GameWork.CardSelect.m_oneID = baseId;
		GameWork.CardSelect.m_multiID[0] = m1;
		GameWork.CardSelect.m_multiID[1] = m2;
		GameWork.CardSelect.m_multiCount = 2;
		// Sets the card-combine tutorial flag before the fusion screen opens; the level cap test
		// does the same.
		GameWork.PlayerData.SetTutorialFlg(TUTO_FLG.CARD_COMBINE, true);
		menu.onCatButton();
		CardCatScene cat = Enter<CardCatScene>();
		Until(() => TextOf("InfoRoot/NextLevel") != string.Empty);
		Assert.Equal("3", TextOf("InfoRoot/NextLevel"));
		Assert.Equal("300", TextOf("InfoRoot/LastExp"));
		// Shown before the fusion. The server takes the same amount, and 1000 less 200 is the 800
		// asserted after it.
		Assert.Equal("200", TextOf("MoneyRoot/NeedText"));
		Assert.True(GameObject.Find("CatEnter").GetComponent<Button>().enabled);
		Assert.Equal(3, m_user.cards.Count);

		cat.onEnterButton();
		CardCatResultScene result = Enter<CardCatResultScene>();
		// The result screen first shows the base card's level from before the fusion, while the
		// server already holds level 3.
		Until(() => TextOf("ParamWindow/Level") == "1");
		Assert.Equal(new[] { baseId }, m_user.cards.ConvertAll(c => c.id));
		Assert.Equal(3, m_user.cards[0].level);
		Assert.Equal(800, m_user.data.money);
		// The fusion animation plays; skip it as the player's taps do.
		Until(() => GameObject.Find("SS5ViewRoot/EndNavi") == null && result.SS5_Camera.enabled);
		Func<bool> end = () => TextOf("ParamWindow/Level") == "3" && GameObject.Find("SS5ViewRoot/EndNavi") != null;
		// Up to six skips, each followed by at most 1.2 seconds of play. The loop stops as soon as
		// level 3 shows and the end navigation is back.
		for (int i = 0; i < 6 && !end(); i++)
		{
			result.OnSkipButton();
			EngineLoop.RunUntil(end, 1.2f);
		}
		Assert.Equal("3", TextOf("ParamWindow/Level"));
		// The drum roll settles on the server's new hp.
		Assert.Equal(m_user.cards[0].prm_hp, (int)GameObject.Find("ParamWindow/Param/Hp").GetComponent<TextDrumRoll>().m_number);
	}

	[Fact]
	public void CardCollectionGivesTheRewardOfACardRaisedToItsMaxLevelOnce()
	{
		CardScene menu = Login();
		Card(1, 30);
		Card(2, 1);
		// Marks the drake's collection entry as having reached level cap step 1. The info window's
		// second tab below rests on this.
		m_user.collection.Find(c => c.card_id == 1).levelcap_step = 1;
		menu.onCollectionButton();
		CardCollectionScene scene = Enter<CardCollectionScene>();
		// The first page shows the library's first ten cards; those the user has had are open.
		CardObject drake = scene.cardListView.transform.GetChild(0).GetComponent<CardObject>();
		Until(() => drake.m_masterData != null);
		Assert.Equal(1, drake.m_masterData.id);
		// The third slot's card was never owned (the user has cards 1 and 2), so it stays closed.
		Assert.Null(scene.cardListView.transform.GetChild(2).GetComponent<CardObject>().m_masterData);

		drake.btn.OnPointerClick(null);
		// The client's copy of the user shows the reward, and the server's record is checked next.
		Until(() => SingletonMonoBehaviour<DB_T_UserData>.Instance.GetMine().coin == 55);
		Assert.Equal(55, m_user.data.coin);
		Assert.True(m_user.collection.Find(c => c.card_id == 1).rewarded);
		// The reward's message waits for a tap.
		TextMesh message = GameObject.Find("SS5ViewRoot/Message").GetComponent<TextMesh>();
		Until(() => message.text == "Hello from card 1.");
		// A single touch that lasts one frame and is then cleared, so it is not seen as still
		// held.
		Input.Touches.Add(new Touch { phase = TouchPhase.Began });
		EngineLoop.RunFrame();
		Input.Touches.Clear();
		Until(() => message.text == string.Empty);
		// Its information then shows the tab of each level cap step it has reached.
		Transform window = GameObject.Find("BackScreen").GetComponentInChildren<CollectionCardInfo>().transform.Find("Window");
		Until(() => !window.Find("BtnType01").GetComponent<Button>().interactable);
		Assert.True(window.Find("BtnType02").gameObject.activeSelf);

		// Received: the card now opens its information instead.
		drake.btn.OnPointerClick(null);
		// A second click gives no second reward, and the coin stays at 55 on both sides.
		Until(() => GameObject.Find("BackScreen").GetComponentInChildren<CollectionCardInfo>() != null);
		Assert.Equal(55, m_user.data.coin);
		Assert.Equal(55, SingletonMonoBehaviour<DB_T_UserData>.Instance.GetMine().coin);

		// A tribe with fewer cards than a page fills only its first slots.
		scene.OnTribeButton(1);
		// The tenth slot stays hidden when tribe 1 has fewer than ten cards.
		Until(() => !scene.cardListView.transform.GetChild(9).gameObject.activeSelf);
	}

	[Fact]
	public void CardCatOpensTheLevelCapWithItsItemsAndMoney()
	{
		CardScene menu = Login();
		int drake = Card(1, 30).id;
		m_user.data.money = 5000;
		m_user.levelcap_items.Add(new ItemCount { item_id = 1, num = 2 });
		m_user.levelcap_items.Add(new ItemCount { item_id = 2, num = 1 });
		// Two of item 1 and one each of items 2 and 3. Step 1 uses one of each, leaving 1, 0, 0.
		m_user.levelcap_items.Add(new ItemCount { item_id = 3, num = 1 });
		Prefab(GameDefine.RESOURCE_ROOT_COM + "SpriteAnime/g_toppa0000", typeof(Script_SpriteStudio_PartsRoot));
		GameWork.CardSelect.m_oneID = drake;
		GameWork.PlayerData.SetTutorialFlg(TUTO_FLG.CARD_COMBINE, true);
		menu.onCatButton();
		CardCatScene cat = Enter<CardCatScene>();
		// Step 1 of a 3 star card: 3000 and one of each seal.
		Transform panel = cat.levelcapPanel.transform;
		Until(() => panel.Find("Money/NeedText").GetComponent<Text>().text == "3000");
		Assert.True(panel.gameObject.activeSelf);
		// The item's need and have counts: one needed, two held.
		Assert.Equal("1/2", panel.Find("Materials/Item1text").GetComponent<Text>().text);
		Button enter = panel.Find("LevelcapEnter").GetComponent<Button>();
		Assert.True(enter.enabled);

		enter.onClick.Invoke();
		// A destroyed component compares equal to null under Unity's == operator, so this waits
		// until the level cap has left the scene.
		Until(() => cat == null);
		Assert.Equal(1, m_user.FindCard(drake).levelcap_step);
		// 5000 less the 3000 the panel asked for.
		Assert.Equal(2000, m_user.data.money);
		Assert.Equal(new[] { 1, 0, 0 }, m_user.levelcap_items.ConvertAll(i => i.num));
		Assert.Equal(1, SingletonMonoBehaviour<DB_T_UserCard>.Instance.GetByID(m_user.data.id, drake).levelcap_step);
		// Back in the screen, step 2 asks for level 35: the level cap is not offered.
		cat = Enter<CardCatScene>();
		Until(() => TextOf("InfoRoot/LastExp") != string.Empty);
		Assert.False(cat.levelcapPanel.activeSelf);
		// The mode button is gone on the second visit.
		Assert.Null(GameObject.Find("BaseRoot/ModeButton1"));
	}

	/// <summary>The SpriteStudio animations the fusion result plays (parts its code takes away).</summary>
	static void SpriteAnimePrefabs()
	{
		const string root = GameDefine.RESOURCE_ROOT_COM;
		GameObject mix = Prefab(root + "SpriteAnime/mix00", typeof(Script_SpriteStudio_PartsRoot));
		// The card art goes into material 1's slots.
		mix.GetComponent<Script_SpriteStudio_PartsRoot>().TableMaterial = new Material[2 * (int)Define_SpriteStudio.BlendType.TERMINATOR];
		// The children the fusion code looks for and takes away.
		Child(mix, "part_2");
		Child(mix, "part_3/NewCell");
		Child(mix, "NewCell_2");
		Prefab(root + "SpriteAnime/mix_effect00", typeof(Script_SpriteStudio_PartsRoot));
		Prefab(root + "SpriteAnime/level_up0000", typeof(Script_SpriteStudio_PartsRoot));
	}

	// ------------------------------------------------------------------ scene objects

	/// <summary>What each scene's file holds that the scene looks up.</summary>
	static void Build(string scene)
	{
		// Scenes with no case here get no objects.
		switch (scene)
		{
		case "CardScene":
			Make("HomeCharacter/Bustup", typeof(Image));
			Make("HomeCharacter/Fukidasi/Message", typeof(Text));
			HomeCharacter chara = Make("HomeCharacter", typeof(HomeCharacter)).GetComponent<HomeCharacter>();
			chara.scene = "CardScene";
			chara.bustup_file_name = string.Empty;
			chara.bustup = GameObject.Find("HomeCharacter/Bustup").GetComponent<Image>();
			chara.fukidasi = GameObject.Find("HomeCharacter/Fukidasi");
			chara.message = GameObject.Find("HomeCharacter/Fukidasi/Message").GetComponent<Text>();
			Header();
			break;
		case "CardCatScene":
			Header();
			Make("HelpText", typeof(Text));
			Make("CatEnter", typeof(Image), typeof(Button));
			foreach (string path in new[] { "MoneyRoot/NeedText", "MoneyRoot/HaveText", "InfoRoot/NextLevel", "InfoRoot/LastExp", "LevelcapPanel/Money/NeedText", "LevelcapPanel/Money/HaveText" })
			{
				Make(path, typeof(Text));
			}
			Make("InfoRoot/GaugeBefore", typeof(Image));
			Make("InfoRoot/GaugeAfter", typeof(Image));
			for (int i = 1; i <= 3; i++)
			{
				Make("LevelcapPanel/Materials/Item" + i, typeof(Image));
				Make("LevelcapPanel/Materials/Item" + i + "text", typeof(Text));
			}
			Make("LevelcapPanel/LevelcapEnter", typeof(Image), typeof(Button));
			Make("BaseRoot/ModeButton1", typeof(Image), typeof(Button), typeof(LongPressButton));
			Make("BaseRoot/ModeButton2", typeof(Image), typeof(Button), typeof(LongPressButton));
			// Makes BaseRoot/BaseCard, which Wire reads as the base card.
			CardIcon(GameObject.Find("BaseRoot"), "BaseCard", typeof(CardObject));
			Make("MaterialRoot");
			Make("CardcatPanel");
			Make("SS5View");
			Make("Mask");
			// The prefab Wire gives to the scene as its materialNode.
			CardIcon(Prefab("MaterialNode"));
			break;
		case "CardCatResultScene":
			Header();
			foreach (string path in new[] { "Level", "Param/SkillLv1", "Param/Skill1", "Param/Ability1", "Param/Ability2", "Param/Ability3", "Param/Ability4",
				"Param/AbilityLv1", "Param/AbilityLv2", "Param/AbilityLv3", "Param/AbilityLv4" })
			{
				Make("ParamWindow/" + path, typeof(Text));
			}
			foreach (string path in new[] { "Param/Hp", "Param/Atk", "Param/Mp", "Param/Int", "NextExp" })
			{
				Make("ParamWindow/" + path, typeof(Text), typeof(TextDrumRoll));
			}
			Make("ParamWindow/GaugeAfter", typeof(Image));
			CardIcon(Make("CardRoot"), "BaseCard", typeof(CardObject));
			Make("SS5Camera", typeof(Camera));
			foreach (string path in new[] { "BG", "SSMask", "EndNavi" })
			{
				// Each renderer is given a 4 x 4 sprite pivoted at its centre.
				Make("SS5ViewRoot/" + path, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
			}
			break;
		case "CardCollectionScene":
			Header();
			Make("BackScreen");
			Make("Main Camera", typeof(Camera));
			Make("PageNum", typeof(Text));
			for (int i = 0; i < 10; i++)
			{
				Make("SortBtns/Tribe" + i, typeof(Image), typeof(Button));
			}
			Make("SS5Camera", typeof(Camera));
			foreach (string path in new[] { "Mask", "BG", "CardImage" })
			{
				Make("SS5ViewRoot/" + path, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
			}
			Make("SS5ViewRoot/Message", typeof(TextMesh), typeof(MeshRenderer));
			Make("Frames");
			CardIcon(Prefab(GameDefine.RESOURCE_ROOT_COM + "Sprite/Card/Card"), "", typeof(CardObject));
			Prefab(GameDefine.RESOURCE_ROOT_COM + "Sprite/Card/LevelFrame");
			Prefab(GameDefine.RESOURCE_ROOT_COM + "SpriteAnime/picture_book_max", typeof(Script_SpriteStudio_PartsRoot));
			// The collection's card information prefab, built part by part below; the test later
			// finds its CollectionCardInfo under BackScreen.
			GameObject info = Prefab("ja/LocalTex/Card/CollectionCardInfo");
			CardIcon(Child(info, "Window"), "Card", typeof(CardObject));
			Child(info, "Window/Card/Image", typeof(RectTransform));
			foreach (string path in new[] { "ID", "Name", "Profile", "Serif" })
			{
				Child(info, "Window/Information/" + path, typeof(Text));
			}
			for (int i = 1; i <= 5; i++)
			{
				Child(info, "Window/Information/Rare/Star0" + i, typeof(Image));
			}
			for (int i = 1; i <= 3; i++)
			{
				Child(info, "Window/BtnType0" + i, typeof(Image), typeof(Button));
			}
			Child(info, "Window/RightArrow", typeof(RectTransform));
			Child(info, "Window/LeftArrow", typeof(RectTransform));
			info.AddComponent<CollectionCardInfo>();
			// The list's arrows are set before it wakes, as its scene file does.
			GameObject list = Make("CardList");
			// Inactive at first, so that its Awake is held back until the arrows are set and the
			// object is switched on again below.
			list.SetActive(false);
			CardListController view = list.AddComponent<CardListController>();
			view.rightArrow = Make("RightArrow", typeof(Image), typeof(Button)).GetComponent<Button>();
			view.leftArrow = Make("LeftArrow", typeof(Image), typeof(Button)).GetComponent<Button>();
			list.SetActive(true);
			break;
		// These three list screens share one layout, and the sell and pick tests read the same
		// paths as the box test.
		case "CardBoxScene":
		case "CardSellScene":
		case "CardSelectOneScene":
			Header();
			Make("SubWindow/Text", typeof(Text));
			Make("SortType/Text", typeof(Text));
			Make("HaveMoney/Text", typeof(Text));
			Make("Info/Text", typeof(Text));
			Make("Enter/Image", typeof(Image));
			Make("Enter", typeof(Image), typeof(Button));
			Make("Cast", typeof(Image), typeof(Button));
			CardList();
			break;
		}
	}

	/// <summary>The CardListPanel with its node prefab.</summary>
	static void CardList()
	{
		Make("CardListPanel/Scrollarea", typeof(RectTransform), typeof(Image));
		Make("CardListPanel/Scrollarea/CardList", typeof(RectTransform));
		CardListPanelController panel = Make("CardListPanel", typeof(CardListPanelController)).GetComponent<CardListPanelController>();
		// Starts the panel's icon list empty.
		panel.rectCardIconList = new List<RectCardIcon>();
		GameObject node = Prefab("CardNode", typeof(RectTransform));
		CardIcon(node);
		// Shown reads each node's RectCardIcon to get its user card id.
		node.AddComponent<RectCardIcon>();
		panel.CardNodePrefab = node;
	}

	/// <summary>The dialogs the card screens open (DialogManager loads them when it starts), and the effect of a tap.</summary>
	static void DialogPrefabs()
	{
		Prefab(GameDefine.RESOURCE_ROOT_COM + "Sprite/Common/TouchEffect", typeof(RectTransform), typeof(Image));

		NormalDialogPrefab();
		YesNoDialogPrefab();

		GameObject sort = DialogPrefab("CardSortDialog");
		Child(sort, "Window/Close", typeof(Image), typeof(Button));
		Child(sort, "Window/Enter", typeof(Image), typeof(Button));
		RadioButtonGroup group = Child(sort, "Window/SortType", typeof(RadioButtonGroup)).GetComponent<RadioButtonGroup>();
		// Ten sort types, each with an id from 1 to 10, which Sort reaches through buttons[type -
		// 1].
		group.buttons = new RadioButtonGroup.RadioButton[10];
		for (int i = 0; i < 10; i++)
		{
			group.buttons[i].id = i + 1;
			group.buttons[i].button = Child(sort, "Window/SortType/Sort" + (i + 1), typeof(Image), typeof(Button), typeof(SelectableButton)).GetComponent<SelectableButton>();
		}
		CardSortDialog dialog = sort.AddComponent<CardSortDialog>();
		// The dialog gets no filters, so only the sort type is chosen.
		dialog.typeFilter = new CardSortDialog.SortSelectableButton[0];
		dialog.auraFilter = new CardSortDialog.SortSelectableButton[0];
		dialog.tribeFilter = new CardSortDialog.SortSelectableButton[0];
		dialog.sortType = group;
	}
}
