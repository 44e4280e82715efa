using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// GachaScene against the server stand-in: the list of draws, a draw confirmed in GachaDialog, played by
/// gacha/play/, shown by GachaAnimation (swiped and tapped through) and GachaResultDialog; and the refusals.
/// </summary>
public class GachaTests : Play
{
	static readonly Dictionary<string, Type[]> s_kinds = new Dictionary<string, Type[]>
	{
		{ "Rect", new[] { typeof(RectTransform) } },
		{ "Text", new[] { typeof(Text) } },
		{ "Image", new[] { typeof(Image) } },
		{ "Button", new[] { typeof(Image), typeof(Button) } },
	};

	GachaScene m_scene;

	// A root made inactive (so that nothing wakes while it is built) with parts "path:Kind"; an ImageNumber
	// part gets the digit image it copies.
	static GameObject Tree(string name, params string[] parts)
	{
		GameObject root = new GameObject(name);
		root.SetActive(false);
		root.AddComponent<RectTransform>();
		foreach (string part in parts)
		{
			string[] pair = part.Split(':');
			if (pair[1] == "Number")
			{
				Number(root, pair[0]);
			}
			else
			{
				Child(root, pair[0], s_kinds[pair[1]]);
			}
		}
		return root;
	}

	static T Wake<T>(GameObject root, Transform parent, Action<T> fields = null) where T : Component
	{
		T script = root.AddComponent<T>();
		if (fields != null)
		{
			fields(script);
		}
		root.transform.SetParent(parent, false);
		root.SetActive(true);
		return script;
	}

	static void Prefab(string path, GameObject root, Type script)
	{
		root.AddComponent(script);
		Resources.Prefabs[path] = root;
	}

	// The prefabs the scene loads: the dialogs, the result's card icon, the draw's animations, the tutorial's pages.
	static void Prefabs()
	{
		Prefab(DIALOG_PATH + "GachaDialog", Tree("GachaDialog", "Mask:Image", "Window:Rect", "Window/Title:Text", "Window/Message:Text",
			"Window/Button:Button", "Window/Button/Image:Image", "Window/Button/Image/Text:Text", "Window/Close:Button",
			"Window/UsePointBase:Text", "Window/UsePoint:Text", "Window/HavePointBase:Text", "Window/HavePoint:Text"), typeof(GachaDialog));
		Prefab(DIALOG_PATH + "GachaResultDialog", Tree("GachaResultDialog", "Mask:Image", "Window:Rect", "Window/Close:Button",
			"Window/Retry:Button", "Window/Retry/Image:Image", "Window/Retry/Image/Text:Text", "Window/Back:Button", "Window/ListRoot:Rect"), typeof(GachaResultDialog));
		NormalDialogPrefab();
		Prefab(DIALOG_PATH + "PromoActDialog", Tree("PromoActDialog", "Mask:Image", "Window:Rect", "Window/Message:Text",
			"Window/OK:Button", "Window/OK/Image:Image", "Window/OK/Image/Text:Text", "Window/Close:Button"), typeof(PromoActDialog));

		GameObject rectIcon = Prefab("com/Sprite/Card/RectCardIcon", typeof(RectTransform));
		Child(CardIcon(rectIcon), "New", typeof(RectTransform)).SetActive(false);
		rectIcon.AddComponent<RectCardIcon>();

		// Sprite Studio animations: their objects only (without animation data they end at once).
		foreach (string name in new[] { "gca_0000", "gacha0000", "gca_star00", "first_forward00" })
		{
			GameObject anime = new GameObject(name);
			anime.SetActive(false);
			Resources.Prefabs["com/SpriteAnime/" + name] = anime;
		}

		GameObject tutorial = Tree("Tutorial", "GACHA/Message:Rect", "GACHA/Arrow:Rect");
		tutorial.transform.Find("GACHA").gameObject.SetActive(false);
		Prefab("com/Sprite/Battle/Tutorial", tutorial, typeof(BattleTutorial));
	}

	// What GachaScene's file holds: the scroll of panels with its node prefab, the animation, OverUI with the
	// header and footer.
	static void BuildGacha()
	{
		GameObject overUI = Make("OverUI", typeof(RectTransform));
		Wake<Header>(Tree("Header", "EventButton:Rect", "BackButton:Button", "Level/NextExp/ExpText:Text", "Level/NextExp/BaseText:Text",
			"Level/LevelNum:Number", "Level/Bar:Image", "ActionGauge/Bar:Image", "ActionGauge/Text:Text", "ActionGauge/Heal:Text", "Coin/Text:Text"),
			overUI.transform);
		Make("OverUI/Footer", typeof(RectTransform));

		// The node prefab, kept under an inactive holder so that only its copies wake.
		GameObject holder = new GameObject("Prefabs");
		holder.SetActive(false);
		GameObject node = Tree("GachaNode", "CoinGachaPanel/Panel:Image", "CoinGachaPanel/TitleImage:Image",
			"CoinGachaPanel/Once:Button", "CoinGachaPanel/Once/Image:Image", "CoinGachaPanel/Once/Image/OnceMessage:Rect", "CoinGachaPanel/Once/Image/OnceMessage/Text:Text",
			"CoinGachaPanel/Multiple:Button", "CoinGachaPanel/Multiple/Image:Image", "CoinGachaPanel/Multiple/Image/MultiMessage:Rect", "CoinGachaPanel/Multiple/Image/MultiMessage/Text:Text",
			"PointGachaPanel/Panel:Image", "PointGachaPanel/Once:Button", "PointGachaPanel/Multiple:Button", "PointGachaPanel/Free:Button",
			"PointGachaPanel/FriendPoint/NumText:Text", "InfoButton:Button");
		node.GetComponent<RectTransform>().sizeDelta = new Vector2(800f, 400f);
		node.AddComponent<GachaNode>();
		node.transform.SetParent(holder.transform, false);
		node.SetActive(true);

		GameObject scroll = Tree("GachaScroll", "Content:Rect", "Left:Button", "Right:Button");
		Wake<GachaSelector>(scroll, null, s =>
		{
			s.leftArrowBtn = scroll.transform.Find("Left").GetComponent<Button>();
			s.rightArrowBtn = scroll.transform.Find("Right").GetComponent<Button>();
			s.nodePrefab = node;
		});

		GameObject animation = Tree("GachaAnimation", "SS5ViewRoot:Rect", "Bg:Rect");
		animation.transform.Find("Bg").gameObject.SetActive(false);
		animation.transform.Find("SS5ViewRoot").gameObject.AddComponent<SpriteRenderer>();
		Wake<GachaAnimation>(animation, null, a =>
		{
			a.SS5ViewRoot = animation.transform.Find("SS5ViewRoot");
			a.fadeRander = animation.transform.Find("SS5ViewRoot").GetComponent<SpriteRenderer>();
			a.animationBg = animation.transform.Find("Bg").gameObject;
		});
	}

	// A user made at the title, the master data loaded by the first entry, at a tutorial state and with coins and points
	// (on the server and in the game's own record), then GachaScene with its list shown.
	GameServerStandIn.UserState ToGacha(int tutoState, int coin, int point)
	{
		GameServerStandIn.GameServer server = Server;
		Prefabs();
		LoadScene("TitleScene");
		// The first entry (none of its own objects built) updates the master data, then leaves for the download.
		Until(() => SceneManager.GetActiveScene().name == "DownLoadScene");
		Assert.NotEmpty(DB_M_Card.Instance.GetAll());

		GameServerStandIn.UserState user = server.State.users[0];
		T_UserDataRecord mine = DB_T_UserData.Instance.GetMine();
		user.data.tuto_state = mine.tuto_state = tutoState;
		user.data.coin = mine.coin = coin;
		user.data.point = mine.point = point;

		LoadScene("GachaScene", BuildGacha);
		m_scene = UnityEngine.Object.FindObjectOfType<GachaScene>();
		m_scene.gachaAnimation = UnityEngine.Object.FindObjectOfType<GachaAnimation>();
		Until(() => Node(0) != null && Node(0).Find("PointGachaPanel/FriendPoint/NumText").GetComponent<Text>().text == point.ToString());
		return user;
	}

	static Transform Node(int index)
	{
		GameObject content = GameObject.Find("GachaScroll/Content");
		return content != null && content.transform.childCount > index ? content.transform.GetChild(index) : null;
	}

	static GameObject Dialog(string name)
	{
		return GameObject.Find("OverUI/" + name + "(Clone)");
	}

	static string Message(string dialog)
	{
		return Dialog(dialog) == null ? null : Dialog(dialog).transform.Find("Window/Message").GetComponent<Text>().text;
	}

	static void Press(Transform button)
	{
		button.GetComponent<Button>().onClick.Invoke();
	}

	// Confirms the open GachaDialog, then swipes the pack open and taps through the cards (a finger on every
	// other frame) until the result dialog is ready.
	void Draw()
	{
		Until(() => Dialog("GachaDialog") != null);
		Press(Dialog("GachaDialog").transform.Find("Window/Button"));
		Time.timeScale = 20f;
		bool finger = false;
		Until(() =>
		{
			finger = !finger;
			Input.Touches.Clear();
			if (finger)
			{
				Touch touch = new Touch();
				touch.phase = TouchPhase.Moved;
				touch.deltaPosition = new Vector2(200f, 0f);
				Input.Touches.Add(touch);
			}
			GameObject result = Dialog("GachaResultDialog");
			return result != null && !m_scene.gachaAnimation.isPlay && result.transform.Find("Window/Back").GetComponent<Button>().enabled;
		}, 60f);
		Input.Touches.Clear();
		Time.timeScale = 1f;
	}

	static int ResultCards()
	{
		return Dialog("GachaResultDialog").transform.Find("Window/ListRoot").childCount;
	}

	static List<int> BoxCardIds(GameServerStandIn.UserState user)
	{
		return user.cards.ConvertAll(c => c.card_id);
	}

	[Fact]
	public void ListShowsThePanelsAndASingleAndATenDrawSpendTheCostAndFillTheBox()
	{
		GameServerStandIn.UserState user = ToGacha((int)TUTO_STATE.ALL_CLEAR, 30, 2500);

		// The event and coin panels loop on three nodes, the middle one on the first (event) panel.
		Assert.Equal(3, GameObject.Find("GachaScroll/Content").transform.childCount);
		GachaPanelData shown = Node(1).GetComponent<GachaNode>().gachaData;
		Assert.Equal("03", string.Format("{0:D2}", shown.panelType));
		Assert.Equal(new[] { 7, 8, 1, 2 }, new[] { shown.coinOnceID, shown.coinMultiGachaID, shown.pointOnceID, shown.pointMultiID });
		Assert.Equal(5, Node(0).GetComponent<GachaNode>().gachaData.coinOnceID);
		Assert.True(GameObject.Find("GachaScroll/Right").activeSelf);
		Assert.True(Node(1).Find("PointGachaPanel/Once").gameObject.activeSelf);

		// A single event draw for 10 coins.
		Press(Node(1).Find("CoinGachaPanel/Once"));
		Until(() => Dialog("GachaDialog") != null);
		Assert.Equal("10", Dialog("GachaDialog").transform.Find("Window/UsePoint").GetComponent<Text>().text);
		Assert.Equal("30", Dialog("GachaDialog").transform.Find("Window/HavePoint").GetComponent<Text>().text);
		Draw();
		Assert.Equal(1, ResultCards());
		Assert.Equal(20, user.data.coin);
		Assert.Equal(20, DB_T_UserData.Instance.GetMine().GetCoin());
		Assert.Equal(new List<int>(m_scene.gachaResCardIds), BoxCardIds(user));

		// Back, then ten cards for 2000 friend points.
		Press(Dialog("GachaResultDialog").transform.Find("Window/Back"));
		Until(() => Dialog("GachaResultDialog") == null);
		Press(Node(1).Find("PointGachaPanel/Multiple"));
		Draw();
		Assert.Equal(10, ResultCards());
		Assert.Equal(500, user.data.point);
		Assert.Equal(500, DB_T_UserData.Instance.GetMine().point);
		Assert.Equal(11, user.cards.Count);
		Assert.Equal(11, DB_T_UserData.Instance.GetMine().card_num);
		Assert.Equal(new List<int>(m_scene.gachaResCardIds), BoxCardIds(user).GetRange(1, 10));
		Assert.Equal("500", Node(1).Find("PointGachaPanel/FriendPoint/NumText").GetComponent<Text>().text);
	}

	[Fact]
	public void TooFewCoinsAreRefusedWithTheOfferToBuyAndNothingIsSent()
	{
		GameServerStandIn.UserState user = ToGacha((int)TUTO_STATE.ALL_CLEAR, 9, 0);

		Press(Node(1).Find("CoinGachaPanel/Once"));
		Until(() => Dialog("GachaDialog") != null);
		Press(Dialog("GachaDialog").transform.Find("Window/Button"));
		Until(() => Dialog("PromoActDialog") != null);

		Assert.Equal("<color=#ff2828ff>" + GameDefine.PECULIAR_WORD_COIN + "が不足しています。</color>", Message("PromoActDialog"));
		EngineLoop.RunFor(0.5f);
		Assert.Null(Dialog("GachaResultDialog"));
		Assert.Equal(9, user.data.coin);
		Assert.Equal(9, DB_T_UserData.Instance.GetMine().GetCoin());
		Assert.Empty(user.cards);
	}

	[Fact]
	public void TheServersRefusalOfADrawIsShown()
	{
		// The game's record still counts coins the server no longer has.
		GameServerStandIn.UserState user = ToGacha((int)TUTO_STATE.ALL_CLEAR, 60, 0);
		user.data.coin = 40;

		Press(Node(0).Find("CoinGachaPanel/Multiple"));
		Until(() => Dialog("GachaDialog") != null);
		Press(Dialog("GachaDialog").transform.Find("Window/Button"));
		Until(() => Dialog("NormalDialog") != null);

		Assert.Equal("コインが足りません", Message("NormalDialog"));
		Assert.Equal(40, user.data.coin);
		Assert.Empty(user.cards);
	}

	[Fact]
	public void TheTutorialsFreeDrawEndsTheTutorialAndGoesOnToTheFirstEntry()
	{
		GameServerStandIn.UserState user = ToGacha((int)TUTO_STATE.GACHA, 0, 0);

		// One panel of the free draw only, under the tutorial's page; no header or footer.
		Assert.Equal(1, GameObject.Find("GachaScroll/Content").transform.childCount);
		Assert.Equal(GameServerStandIn.GameServer.GACHA_TUTORIAL, Node(0).GetComponent<GachaNode>().gachaData.coinOnceID);
		Assert.Null(GameObject.Find("OverUI/Header"));
		Until(() => GameObject.Find("OverUI/Tutorial(Clone)/GACHA/Arrow") != null);

		Press(Node(0).Find("CoinGachaPanel/Once"));
		Until(() => Dialog("GachaDialog") != null);
		Assert.False(Dialog("GachaDialog").transform.Find("Window/Close").gameObject.activeSelf);
		Draw();
		Assert.Equal(10, ResultCards());
		Assert.Equal(10, user.cards.Count);

		// Only a close button: it ends the tutorial and goes on.
		Transform close = Dialog("GachaResultDialog").transform.Find("Window/Close");
		Assert.False(Dialog("GachaResultDialog").transform.Find("Window/Retry").gameObject.activeSelf);
		Press(close);
		Until(() => SceneManager.GetActiveScene().name == "FirstEntryScene");
		Assert.Equal((int)TUTO_STATE.END_ADV_2, user.data.tuto_state);
	}
}
