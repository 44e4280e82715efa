using System;
using System.Collections.Generic;
using GameServerStandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The home screen of a returning player (tutorial cleared): the title logs in and goes on to HomeScene,
/// which reads user/get_home_data and runs the header, banners, notices, home character and present box.
/// </summary>
public class HomeTests : Play, IDisposable
{
	// ---------------------------------------------------------------- tests

	[Fact]
	public void HomeFillsHeaderAndBannersThenShowsTheNoticesInOrderAndTheCharacter()
	{
		UserState user = ReturningUser("returningplayer01");
		user.data.level = 7;
		user.data.exp = 630;
		user.data.coin = 12;
		user.data.pay_coin = 30;
		Server.State.banners.Add(Banner("http://example.com/a"));
		Server.State.banners.Add(Banner("http://example.com/b"));
		Server.State.login_info.Add(Notice("Login bonus"));
		Server.State.login_info.Add(Notice("Maintenance soon"));
		HomeScene home = EnterHome();

		Transform header = GameObject.Find("OverUI/Header").transform;
		Until(() => header.Find("Coin/Text").GetComponent<Text>().text == "42");
		Assert.Equal(7, header.Find("Level/LevelNum").GetComponent<ImageNumber>().GetNumber());
		Assert.Equal("70", header.Find("Level/NextExp/ExpText").GetComponent<Text>().text);

		// Two banners: the arrows stay, and the two nodes link to the banners in order.
		Assert.True(GameObject.Find("BannerR") != null);
		GameObject.Find("Banner/BannerNode1").GetComponent<HomeBannerNode>().OnBtn();
		GameObject.Find("Banner/BannerNode2").GetComponent<HomeBannerNode>().OnBtn();
		Assert.Equal(new[] { "http://example.com/a", "http://example.com/b" }, EngineLoop.OpenedURLs.ToArray());

		// The tutorial reward notice comes before the server's own, each after the last is closed.
		List<string> shown = new List<string>();
		for (int i = 0; i < 3; i++)
		{
			NormalDialog dialog = null;
			Until(() => (dialog = Object.FindObjectOfType<NormalDialog>()) != null);
			shown.Add(DialogText(dialog));
			Close(dialog);
		}
		Assert.StartsWith("チュートリアルクリア報酬", shown[0]);
		Assert.Equal(new[] { "Login bonus", "Maintenance soon" }, shown.GetRange(1, 2).ToArray());

		// Then the home character says its first line.
		Until(() => home.homeCharacter.message.text == "Welcome back!");
		// A tap on the bubble goes on to the next line.
		home.homeCharacter.OnClickFukidasi();
		Until(() => home.homeCharacter.message.text == "Shall we go on a quest?");
		Assert.Equal("1", PresentBadge());
	}

	[Fact]
	public void APresentIsReceivedOnceAndASecondReceiveIsRefused()
	{
		UserState user = ReturningUser("returningplayer01");
		user.tuto_reward_given = true;
		user.data.coin = 5;
		T_UserPresentRecord coin = Server.AddPresent(user, 4, 10, "Campaign");
		Server.AddPresent(user, 2, 500, "Gold");
		T_UserPresentRecord card = Server.AddPresent(user, 1, 2, "Card");
		T_UserPresentRecord seal = Server.AddPresent(user, 6, 3, "Seal");
		CardPrefabs();
		HomeScene home = EnterHome();
		Assert.Equal("4", PresentBadge());

		home.callOpenPresentDialog();
		PresentNode node = PresentNodes(home.presentDlg).Find(n => n.presentID == coin.id);
		node.receiveButton.OnPointerClick(new PointerEventData(EventSystem.current));
		Until(() => PresentNodes(home.presentDlg).Count == 3);

		Assert.Equal("霊石10個を受け取りました", DialogText(Object.FindObjectOfType<NormalDialog>()));
		Assert.Equal("3", PresentBadge());
		Assert.Equal(15, user.data.coin);
		Until(() => GameObject.Find("OverUI/Header/Coin/Text").GetComponent<Text>().text == "15");

		// The same present again: the server refuses it and the game says it could not be received.
		Close(Object.FindObjectOfType<NormalDialog>());
		home.presentDlg.onReceiveButton(coin.id);
		Until(() => Object.FindObjectOfType<NormalDialog>() != null);
		Assert.StartsWith("所持数限界に達しているため", DialogText(Object.FindObjectOfType<NormalDialog>()));
		Assert.Equal(15, user.data.coin);
		Assert.Equal("3", PresentBadge());

		// A card present puts a card of its master card into the box; a level-cap item present gives one such item.
		Close(Object.FindObjectOfType<NormalDialog>());
		home.presentDlg.onReceiveButton(card.id);
		Until(() => PresentNodes(home.presentDlg).Count == 2);
		Assert.Equal(new[] { 2 }, user.cards.ConvertAll(c => c.card_id).ToArray());
		Assert.Equal(1, user.data.card_num);
		Close(Object.FindObjectOfType<NormalDialog>());
		home.presentDlg.onReceiveButton(seal.id);
		Until(() => PresentNodes(home.presentDlg).Count == 1);
		Assert.Equal(1, user.ItemNum(3));
		Assert.Equal("1", PresentBadge());
	}

	[Fact]
	public void ReceiveAllEmptiesTheBoxAndTheDialogListsTheSumsByKind()
	{
		UserState user = ReturningUser("returningplayer01");
		user.tuto_reward_given = true;
		user.data.money = 100;
		Server.AddPresent(user, 4, 10, "Coin");
		Server.AddPresent(user, 2, 500, "Gold");
		Server.AddPresent(user, 2, 300, "Gold");
		Server.AddPresent(user, 6, 3, "Seal");
		HomeScene home = EnterHome();

		home.callOpenPresentDialog();
		home.presentDlg.onAllReceiveButton();
		PresentAllReceiveDialog dialog = null;
		Until(() => (dialog = Object.FindObjectOfType<PresentAllReceiveDialog>()) != null);

		List<string> rows = new List<string>();
		foreach (Transform row in dialog.transform.Find("Window/Content"))
		{
			if (row.Find("Name") != null)
			{
				rows.Add(row.Find("Name").GetComponent<Text>().text + " " + row.Find("Value").GetComponent<Text>().text);
			}
		}
		Assert.Equal(new[] { "霊石 10個", "ゴールド 800G", "限凸素材 1個" }, rows.ToArray());
		Assert.Equal(string.Empty, dialog.transform.Find("Window/Caution").GetComponent<Text>().text);
		Until(() => PresentNodes(home.presentDlg).Count == 0);
		Assert.Null(PresentBadge());
		Assert.Equal(900, user.data.money);
		Assert.Equal(1, user.ItemNum(3));
		Assert.Empty(user.presents);
	}

	[Fact]
	public void APreregistrationCodeFromTheLaunchUrlPutsItsRewardInTheBoxOnce()
	{
		UserState user = ReturningUser("returningplayer01");
		user.tuto_reward_given = true;
		Server.State.preregist_codes.Add(new PreregistCode { code = "ABC123", item_type = 4, item_value = 50 });
		HomeScene home = EnterHome();
		Assert.Null(PresentBadge());

		home.onNativeCreate("app://preregist/ABC123");
		Until(() => PresentBadge() == "1");
		Assert.Equal("事前登録特典をプレゼントボックスに送信しました", DialogText(Object.FindObjectOfType<NormalDialog>()));

		Close(Object.FindObjectOfType<NormalDialog>());
		home.onNativeCreate("app://preregist/ABC123");
		Until(() => Object.FindObjectOfType<NormalDialog>() != null);
		Assert.Equal("特典を受け取り済みです", DialogText(Object.FindObjectOfType<NormalDialog>()));
		Assert.Single(user.presents);
	}

	/// <summary>HomeScene turns on the version checks of every later request; a new launch starts without them.</summary>
	void IDisposable.Dispose()
	{
		WWW_Array.isVerCheck = WWW_Array.VER_CHECK_TYPE_OFF;
		Dispose();
	}

	// ---------------------------------------------------------------- the player and the scene

	/// <summary>Starts the title and waits until HomeScene has loaded its data.</summary>
	HomeScene EnterHome()
	{
		RegisterDialogs();
		LoadScene("TitleScene");
		ScenePlayer.SceneObjects = scene =>
		{
			if (scene == "HomeScene")
			{
				BuildHome();
			}
		};
		HomeScene home = null;
		Until(() => (home = Object.FindObjectOfType<HomeScene>()) != null);
		// The scene file links the scene to its character.
		home.homeCharacter = GameObject.Find("Character").GetComponent<HomeCharacter>();
		// Shown: the fade-in has ended and the notices or the character have started.
		Until(() => Object.FindObjectOfType<NormalDialog>() != null || home.homeCharacter.message.text != string.Empty);
		return home;
	}

	/// <summary>The objects of the home scene's file that the scene's code looks up.</summary>
	static void BuildHome()
	{
		foreach (string button in new[] { "Present", "Mission" })
		{
			Make("UIRoot/Right/" + button + "/Image/NumFrame/TextNum", typeof(Text));
			Make("UIRoot/Right/" + button + "/Image/NumFrame", typeof(Image));
			Make("UIRoot/Right/" + button, typeof(PresentButton));
		}
		Make("UIRoot/Right/Event");
		Make("UIRoot/Left/BannerL");
		Make("UIRoot/Left/BannerR");
		Make("UIRoot/Left/Banner/BannerNode1", typeof(Image), typeof(HomeBannerNode));
		Make("UIRoot/Left/Banner/BannerNode2", typeof(Image), typeof(HomeBannerNode));
		Make("UIRoot/Left/Banner", typeof(HomeBanner));
		Make("UIRoot/Left", typeof(RectTransform));
		Make("UIRoot/Right", typeof(RectTransform));

		Header();
		Make("OverUI/Footer/Friend/Icon");
		Make("OverUI/Footer", typeof(RectTransform), typeof(Footer));

		HomeCharacter character = Make("Character", typeof(HomeCharacter)).GetComponent<HomeCharacter>();
		character.scene = "HomeScene";
		character.bustup_file_name = string.Empty;
		character.bustup = Make("Character/Bustup", typeof(Image)).GetComponent<Image>();
		character.fukidasi = Make("Character/Fukidasi");
		character.message = Make("Character/Fukidasi/Message", typeof(Text)).GetComponent<Text>();
	}

	/// <summary>The dialog prefabs that DialogManager loads for this path, with what their scripts look up.</summary>
	static void RegisterDialogs()
	{
		NormalDialogPrefab();

		GameObject node = Prefab("test/PresentNode", root =>
		{
			PresentNode script = root.gameObject.AddComponent<PresentNode>();
			script.iconImage = Child(root, "Icon", typeof(Image)).GetComponent<Image>();
			script.dateText = Child(root, "Date", typeof(Text)).GetComponent<Text>();
			script.itemNameText = Child(root, "Name", typeof(Text)).GetComponent<Text>();
			script.commentText = Child(root, "Comment", typeof(Text)).GetComponent<Text>();
			script.receiveButton = Child(root, "Receive", typeof(Button), typeof(LongPressButton)).GetComponent<LongPressButton>();
		});
		Prefab(DIALOG_PATH + "PresentDialog", root =>
		{
			DialogFrame(root);
			Child(root, "Window/allreceive/Image", typeof(Image));
			Child(root, "Window/allreceive", typeof(Button));
			Child(root, "Window/NumFrame/Num", typeof(Text));
			PresentDialog script = root.gameObject.AddComponent<PresentDialog>();
			script.nodePrefab = node;
			script.container = Child(root, "Window/Scroll/Content");
			script.helpText = Child(root, "Window/HelpText", typeof(Text));
		});

		GameObject row = Prefab("test/AllReceiveNode", root =>
		{
			Child(root, "Name", typeof(Text));
			Child(root, "Value", typeof(Text));
		});
		Prefab(DIALOG_PATH + "PresentAllReceiveDialog", root =>
		{
			DialogFrame(root);
			Child(root, "Window/Close", typeof(Button));
			Child(root, "Window/Content/Message", typeof(Text));
			Child(root, "Window/Caution", typeof(Text));
			root.gameObject.AddComponent<PresentAllReceiveDialog>().allRecieveNodePrefab = row;
		});
	}

	// ---------------------------------------------------------------- reading the screen

	static BannerRecord Banner(string url)
	{
		return new BannerRecord { link_type = 2, link_url = url, link_param = string.Empty, category = "event", image_name = "banner", image_version = 1 };
	}

	static NoticeRecord Notice(string comment)
	{
		return new NoticeRecord { type = "dlg_n", comment = comment };
	}

	/// <summary>Presses the dialog's close button and waits until it is gone.</summary>
	static void Close(NormalDialog dialog)
	{
		dialog.transform.Find("Window/Close").GetComponent<Button>().onClick.Invoke();
		Until(() => dialog == null);
	}

	static string DialogText(NormalDialog dialog)
	{
		return dialog.transform.Find("Window/Message").GetComponent<Text>().text;
	}

	/// <summary>The present box badge's number, or null while the badge is hidden.</summary>
	static string PresentBadge()
	{
		GameObject frame = GameObject.Find("Present/Image/NumFrame");
		return frame == null ? null : frame.transform.Find("TextNum").GetComponent<Text>().text;
	}

	static List<PresentNode> PresentNodes(PresentDialog dialog)
	{
		List<PresentNode> nodes = new List<PresentNode>();
		foreach (Transform child in dialog.container.transform)
		{
			if (child != null && child.gameObject != null)
			{
				nodes.Add(child.GetComponent<PresentNode>());
			}
		}
		return nodes;
	}
}
