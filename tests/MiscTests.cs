/*
 * Drives the help, Q&A, account take-over, settings, error and client update screens against the
 * Server's state. For each scene, a load callback builds only the objects that the scene's code
 * looks up. After the load, the test wires prefabs and list roots onto the scene script it finds.
 * Results are read back from the object tree by path (dialogs as "Name(Clone)" under OverUI), from
 * Server.State users, from GameWork and from EngineLoop.OpenedURLs. RegisterDialogs has to run
 * before a scene opens a dialog through DialogManager, because it registers the prefabs under
 * DIALOG_PATH.
 */
using System.Collections.Generic;
using GameServerStandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Help, Q&A, the take-over of an account, the settings dialog, the error screen and the client update screen.
/// </summary>
public class MiscTests : Play
{
	// ---------------------------------------------------------------- help and Q&A

	[Fact]
	public void HelpListsTheCategoriesAndTheTopicsOfTheChosenOneAndOpensATopic()
	{
		// Two categories with three topics in all. The first category's two topics are what List2
		// shows once the scene has loaded.
		Server.State.help = new List<HelpCategory>
		{
			Category(1, "Battle", Topic(11, "Attack", "Tap a card."), Topic(12, "Skills", "Fill the gauge.")),
			Category(2, "Cards", Topic(21, "Fusion", "Feed cards to a card.")),
		};
		RegisterDialogs();
		// The callback builds what the scene file holds. List2's ScrollRect is given a vertical
		// Scrollbar built beside it under the same parent.
		LoadScene("HelpScene", () =>
		{
			Header();
			Make("GUI/Canvas/BackScreen/Wrap/DoubleArea/List1/Scrollarea/Content", typeof(RectTransform));
			Make("GUI/Canvas/BackScreen/Wrap/DoubleArea/List2/Scrollarea/Content", typeof(RectTransform));
			Make("GUI/Canvas/BackScreen/Wrap/DoubleArea/List2/Scrollarea", typeof(ScrollRect)).GetComponent<ScrollRect>().verticalScrollbar =
				Make("GUI/Canvas/BackScreen/Wrap/DoubleArea/List2/Scrollbar", typeof(Image), typeof(Scrollbar)).GetComponent<Scrollbar>();
		});
		// The roots and node prefabs are linked here, as the scene file would link them. The lists
		// are only filled on the frames that Until runs later, so they are in place in time.
		HelpScene help = UnityEngine.Object.FindObjectOfType<HelpScene>();
		help.List1Root = GameObject.Find("List1/Scrollarea/Content").transform;
		help.List2Root = GameObject.Find("List2/Scrollarea/Content").transform;
		help.List1Node = NodePrefab("test/List1Node");
		help.List2Node = NodePrefab("test/List2Node");

		// Two rows in List2 means the first category's topics are listed; List1 holds every
		// category.
		Until(() => help.List2Root.childCount == 2);
		Assert.Equal(new[] { "Battle", "Cards" }, Labels(help.List1Root));
		Assert.Equal(new[] { "Attack", "Skills" }, Labels(help.List2Root));
		// Category nodes are named "List1Node_" plus the category id. The chosen category's button
		// is disabled, so a disabled button marks the selection.
		Button first = help.List1Root.Find("List1Node_1").GetComponent<Button>();
		Assert.False(first.enabled);

		// The second category: its topics replace the first's, and the first button is enabled again.
		help.List1Root.Find("List1Node_2").GetComponent<Button>().onClick.Invoke();
		// Unity destroys objects only at the end of the frame. Without this frame, the first
		// category's old topic rows would still be counted beside "Fusion".
		EngineLoop.RunFrame();
		Assert.Equal(new[] { "Fusion" }, Labels(help.List2Root));
		Assert.True(first.enabled);
		Assert.False(help.List1Root.Find("List1Node_2").GetComponent<Button>().enabled);

		// A topic opens its text in the help dialog, the subject centred above the message.
		help.List2Root.GetChild(0).GetComponent<Button>().onClick.Invoke();
		// The dialog is found at once after the click, with no waiting; its texts sit under the
		// scroll content.
		Transform content = GameObject.Find("OverUI/HelpImageDialog(Clone)/Window/Scrollarea/Content").transform;
		List<string> texts = new List<string>();
		foreach (Text text in content.GetComponentsInChildren<Text>())
		{
			// The alignment is prefixed so that one comparison checks both the centred subject
			// (wrapped in a size tag) and the left-aligned message.
			texts.Add(text.alignment + " " + text.text);
		}
		Assert.Equal(new[] { "UpperCenter <size=27>Fusion</size>", "UpperLeft Feed cards to a card." }, texts.ToArray());
	}

	[Fact]
	public void QAListsHeadingsPairsAndSeparatorsThenTheOtherButtonOpensTheSupportPage()
	{
		// By the expected rows, type 1 gives a "■" heading, 2 a Q./A. pair, 3 a separator, and 9
		// gives no row at all.
		Server.State.qa = new List<QaEntry>
		{
			new QaEntry { type = 1, question = "Account", answer = "About your data." },
			new QaEntry { type = 2, question = "Lost data?", answer = "Use a take-over code." },
			new QaEntry { type = 3 },
			new QaEntry { type = 9, question = "Unknown", answer = "Not shown." },
		};
		LoadScene("QAScene", () =>
		{
			Header();
			GameObject list = Make("GUI/Canvas/Scroll/Content", typeof(RectTransform), typeof(VerticalLayoutGroup));
			list.GetComponent<RectTransform>().sizeDelta = new Vector2(600f, 800f);
			list.GetComponent<VerticalLayoutGroup>().padding = new RectOffset(20, 20, 0, 0);
		});
		QAScene qa = UnityEngine.Object.FindObjectOfType<QAScene>();
		qa.ListRoot = GameObject.Find("Scroll/Content").transform;
		// Prefab registers the built object and returns it. The QAPanel script is added after its
		// Question and Answer children exist.
		qa.QAPanelPrefab = Prefab("test/QAPanel", root =>
		{
			Child(root, "Question", typeof(Text));
			Child(root, "Answer", typeof(Text));
			root.gameObject.AddComponent<QAPanel>();
		});
		qa.QASeparatorPrefab = Prefab("test/QASeparator", root => { });
		qa.QAOtherPrefab = Prefab("test/QAOther", root => Child(root, "Button", typeof(Image), typeof(Button), typeof(FuncButton)));

		// Four rows: heading, pair and separator from the data, then the QAOther row appended
		// last. Type 9 adds nothing, so a fifth row would mean it was shown.
		Until(() => qa.ListRoot.childCount == 4);
		List<string> rows = new List<string>();
		foreach (Transform row in qa.ListRoot)
		{
			// Panels are read as "question|answer", and every other row by its clone name.
			rows.Add(row.name == "QAPanel(Clone)" ? row.Find("Question").GetComponent<Text>().text + "|" + row.Find("Answer").GetComponent<Text>().text : row.name);
		}
		Assert.Equal(new[]
		{
			"■Account|About your data.",
			"<size=\"24\">Q.</size>\nLost data?|<size=\"24\">A.</size>\nUse a take-over code.",
			"QASeparator(Clone)",
			"QAOther(Clone)",
		}, rows.ToArray());

		// Child 3 is the QAOther row. Its button opens GameDefine.URL_QA, which EngineLoop records
		// instead of opening.
		qa.ListRoot.GetChild(3).Find("Button").GetComponent<Button>().onClick.Invoke();
		Assert.Equal(new[] { GameDefine.URL_QA }, EngineLoop.OpenedURLs.ToArray());
	}

	// ---------------------------------------------------------------- backup

	[Fact]
	public void ATakeOverCodeMakesThisDeviceThatUserOnce()
	{
		// The other user is added before OpenBackup makes this device's user, so "mine" is the
		// only user that is not "other".
		UserState other = OtherUser("K7Q2M9X4PA");
		BackupScene backup = OpenBackup();
		UserState mine = Server.State.users.Find(u => u != other);
		string socialId = mine.social_id;

		// This device's own code is shown.
		backup.onIssueButton();
		// Issuing gives this device's user a code, shown in the dialog as the text closing a color
		// tag.
		Assert.NotNull(mine.inherit_code);
		Assert.Contains(">" + mine.inherit_code + "</color>", DialogText());
		Close();

		// The take-over moves this device's social_id to the other user, clears it from mine, and
		// clears the used code, so the code works only once.
		EnterCode("K7Q2M9X4PA");
		Until(() => DialogText() == "引き継ぎに成功しました。\nタイトル画面へ戻ります。");
		Assert.Equal(socialId, other.social_id);
		Assert.Null(mine.social_id);
		Assert.Null(other.inherit_code);

		// Back on the title, the game logs in as the other user and saves its state.
		Close();
		Until(() => SceneManager.GetActiveScene().name == "FirstEntryScene");
		Assert.Equal(other.data.id, SingletonMonoBehaviour<DB_T_UserData>.Instance.GetMine().id);
		Assert.Equal("Alice", SingletonMonoBehaviour<DB_T_UserData>.Instance.GetMine().name);
		SaveData saved = new SaveData();
		new SaveDataCtroler<SaveData>("GameData").Load(ref saved);
		Assert.Equal(other.data.tuto_state, saved.m_PlayerData.m_tutoState);
	}

	[Fact]
	public void AWrongCodeIsRefusedAndTheAccountStays()
	{
		UserState other = OtherUser("K7Q2M9X4PA");
		OpenBackup();
		UserState mine = Server.State.users.Find(u => u != other);
		string socialId = mine.social_id;

		// A code that no user holds changes nothing: mine keeps its social_id and the other user
		// keeps its code.
		EnterCode("WRONGCODE1");
		Until(() => DialogText() == "引き継ぎに失敗しました。\nコードを確認し、再度お試し下さい。");
		Assert.Equal(socialId, mine.social_id);
		Assert.Equal("K7Q2M9X4PA", other.inherit_code);
	}

	// ---------------------------------------------------------------- settings and errors

	[Fact]
	public void ConfigSetsTheMutesAndFrameRateWhichAreSavedAndReadBack()
	{
		// Built here rather than in RegisterDialogs, as only this test opens it. Each toggle is
		// linked to the script field that reads it.
		Prefab(DIALOG_PATH + "ConfigDialog", root =>
		{
			DialogFrame(root);
			Child(root, "Window/Close", typeof(Image), typeof(Button));
			ConfigDialog script = root.gameObject.AddComponent<ConfigDialog>();
			script.BgmToggle = Child(root, "Window/Bgm", typeof(Toggle)).GetComponent<Toggle>();
			script.SeToggle = Child(root, "Window/Se", typeof(Toggle)).GetComponent<Toggle>();
			script.VoiceToggle = Child(root, "Window/Voice", typeof(Toggle)).GetComponent<Toggle>();
			script.FpsToggle = Child(root, "Window/Fps", typeof(Toggle)).GetComponent<Toggle>();
		});
		StartTitle();
		ConfigDialog config = OpenConfig();
		// Defaults: music on (not muted), frame-rate toggle off.
		Assert.True(config.BgmToggle.isOn);
		Assert.False(config.FpsToggle.isOn);

		// The toggles show "sound on", so turning one off sets its mute flag. Setting isOn fires
		// the listeners that OpenConfig added; the frame then lets the effects show.
		config.BgmToggle.isOn = false;
		config.VoiceToggle.isOn = false;
		config.FpsToggle.isOn = true;
		EngineLoop.RunFrame();
		Assert.True(GameWork.SoundData.m_MuteBGM);
		Assert.True(GameWork.SoundData.m_MuteVoice);
		Assert.False(GameWork.SoundData.m_MuteSE);
		// The BGM mute also reaches the AudioSource on the Singleton object.
		Assert.True(GameObject.Find("Singleton").GetComponent<AudioSource>().mute);
		Assert.Equal(60, Application.targetFrameRate);
		config.transform.Find("Window/Close").GetComponent<Button>().onClick.Invoke();
		Until(() => config == null);

		// The opener saves; what is loaded back is shown again by the dialog.
		GameWork.Save();
		GameWork.SoundData.m_MuteBGM = false;
		GameWork.Quality.fpsType = false;
		GameWork.Load();
		config = OpenConfig();
		Assert.False(config.BgmToggle.isOn);
		Assert.False(config.VoiceToggle.isOn);
		Assert.True(config.SeToggle.isOn);
		Assert.True(config.FpsToggle.isOn);
	}

	[Fact]
	public void AFailedConnectionShowsTheErrorThenGoesBackToTheTitle()
	{
		// With the Server stopped, the title's first request fails. ScenePlayer.Install and
		// SceneManager are used directly so that ErrorScene gets its BackScreen, where the error
		// dialog is parented instead of OverUI.
		Server.Stop();
		RegisterDialogs();
		ScenePlayer.Install();
		ScenePlayer.SceneObjects = scene =>
		{
			if (scene == "ErrorScene")
			{
				Make("GUI/Canvas/BackScreen", typeof(RectTransform));
			}
		};
		SceneManager.LoadScene("TitleScene");
		Until(() => GameObject.Find("BackScreen/NormalDialog(Clone)") != null);
		Assert.Equal("ErrorScene", SceneManager.GetActiveScene().name);
		string text = GameObject.Find("BackScreen/NormalDialog(Clone)/Window/Message").GetComponent<Text>().text;
		Assert.StartsWith("サーバーとの接続に失敗しました。", text);
		// The dialog shows the message kept in GameWork.TempWork, and closing it goes back to the
		// title.
		Assert.Equal(GameWork.TempWork.m_errMsg, text);

		GameObject.Find("BackScreen/NormalDialog(Clone)/Window/Close").GetComponent<Button>().onClick.Invoke();
		Until(() => SceneManager.GetActiveScene().name == "TitleScene");
	}

	[Fact]
	public void ANewerClientOnTheServerSendsThePlayerToTheStore()
	{
		// A server client version of 9.0.0 with the client check turned on sends the title to
		// ClientUpdateScene.
		Server.ClientVersion = "9.0.0";
		WWW_Array.isVerCheck = WWW_Array.VER_CHECK_CLIENT;
		ScenePlayer.Install();
		ScenePlayer.SceneObjects = scene =>
		{
			if (scene == "ClientUpdateScene")
			{
				Make("GUI/Canvas/NormalDialog/Window", typeof(RectTransform));
				Make("GUI/Canvas/NormalDialog/Window/Message", typeof(Text));
				Make("GUI/Canvas/NormalDialog/Window/Close", typeof(Image), typeof(Button));
				Make("GUI/Canvas/NormalDialog/Window/Close2", typeof(Image), typeof(Button));
				// The Mask starts inactive, and GameObject.Find finds only active objects. Finding
				// it at the wait below therefore means the dialog has been opened.
				Make("GUI/Canvas/NormalDialog/Mask", typeof(Image)).SetActive(false);
				Make("GUI/Canvas/NormalDialog", typeof(RectTransform), typeof(NormalDialog));
			}
		};
		SceneManager.LoadScene("TitleScene");
		Until(() => SceneManager.GetActiveScene().name == "ClientUpdateScene");

		// Once the server has answered, the dialog opens and its button opens the store link instead of closing.
		Until(() => GameObject.Find("NormalDialog/Mask") != null);
		GameObject.Find("NormalDialog/Window/Close").GetComponent<Button>().onClick.Invoke();
		EngineLoop.RunFor(0.2f);
		Assert.Equal(new[] { Server.ClientUrl }, EngineLoop.OpenedURLs.ToArray());
		// The button opened the store link and the dialog is still there, so the press did not
		// close it.
		Assert.NotNull(GameObject.Find("NormalDialog"));
	}

	// ---------------------------------------------------------------- the player and the scenes

	/// <summary>A user of another device, named Alice, with a take-over code, past the name entry.</summary>
	UserState OtherUser(string code)
	{
		// The user has both id fields set to 500 and a tuto_state past the name entry.
		UserState user = new UserState();
		user.social_id = "other-device";
		user.inherit_code = code;
		user.data.id = user.data.user_id = 500;
		user.data.user_code = "100000500";
		user.data.name = "Alice";
		user.data.comment = string.Empty;
		user.data.vital = user.data.vital_max = 20;
		user.data.level = 3;
		user.data.tuto_state = (int)TUTO_STATE.DATA_DL_TUTO;
		Server.State.users.Add(user);
		return user;
	}

	/// <summary>A new user on this device (through the title), then the backup screen with its code fetched.</summary>
	BackupScene OpenBackup()
	{
		RegisterDialogs();
		StartTitle();
		// Header builds the scene's header. Its BackButton appearing under OverUI is the sign that
		// the scene has started.
		LoadScene("BackupScene", Header);
		Until(() => GameObject.Find("OverUI/Header/BackButton") != null);
		return UnityEngine.Object.FindObjectOfType<BackupScene>();
	}

	static void EnterCode(string code)
	{
		// The code is typed straight into the InputField, then Enter is pressed, with no keyboard
		// involved.
		UnityEngine.Object.FindObjectOfType<BackupScene>().onInputButton();
		Transform dialog = GameObject.Find("OverUI/InputDialog(Clone)").transform;
		dialog.Find("Window/InputField").GetComponent<InputField>().text = code;
		dialog.Find("Window/Enter").GetComponent<Button>().onClick.Invoke();
	}

	static ConfigDialog OpenConfig()
	{
		// The prefab built in this test has no persistent listeners, so each opened dialog has its
		// toggles bound to its handlers here.
		ConfigDialog config = DialogManager.Instance.Config(GameObject.Find("GUI/Canvas"));
		// The prefab's toggles call the dialog's handlers.
		config.BgmToggle.onValueChanged.AddListener(config.onBgmMuteToggle);
		config.SeToggle.onValueChanged.AddListener(config.onSeMuteToggle);
		config.VoiceToggle.onValueChanged.AddListener(config.onVoiceMuteToggle);
		config.FpsToggle.onValueChanged.AddListener(config.onFpsLowToggle);
		return config;
	}

	/// <summary>The dialog prefabs these scenes open through DialogManager.</summary>
	static void RegisterDialogs()
	{
		NormalDialogPrefab();
		InputDialogPrefab();
		// CreateInfoView builds its detail lines from this Text-only prefab.
		GameObject textNode = Prefab("test/InfoText", root => root.gameObject.AddComponent<Text>());
		Prefab(DIALOG_PATH + "CreateInfoView", root => root.gameObject.AddComponent<CreateInfoView>().InfoDetailTextNode = textNode);
		Prefab(DIALOG_PATH + "HelpImageDialog", root =>
		{
			DialogFrame(root);
			Child(root, "Window/Close", typeof(Image), typeof(Button));
			// The help content gets a fixed size, presumably so that the text inside it has a
			// width to lay out in.
			Child(root, "Window/Scrollarea/Content", typeof(RectTransform)).GetComponent<RectTransform>().sizeDelta = new Vector2(600f, 400f);
			root.gameObject.AddComponent<HelpImageDialog>();
		});
	}

	/// <summary>A list node: a button with its label two levels down.</summary>
	static GameObject NodePrefab(string path)
	{
		// Each node is a button with its label at Frame/Label, which is where Labels reads it.
		return Prefab(path, root =>
		{
			Child(root, "Frame/Label", typeof(Text));
			root.gameObject.AddComponent<Image>();
			root.gameObject.AddComponent<Button>();
			root.gameObject.AddComponent<FuncButton>();
		});
	}

	static HelpCategory Category(int id, string name, params HelpTopic[] topics)
	{
		return new HelpCategory { id = id, name = name, topics = new List<HelpTopic>(topics) };
	}

	static HelpTopic Topic(int id, string subject, string message)
	{
		return new HelpTopic { id = id, subject = subject, message = message };
	}

	/// <summary>The labels of a list's rows.</summary>
	static string[] Labels(Transform list)
	{
		List<string> labels = new List<string>();
		foreach (Transform row in list)
		{
			// Labels are returned in child order, which is the order the list shows them in.
			labels.Add(row.Find("Frame/Label").GetComponent<Text>().text);
		}
		return labels.ToArray();
	}

	static string DialogText()
	{
		// Returns null while no NormalDialog is open, so Until can poll this for a text.
		GameObject message = GameObject.Find("OverUI/NormalDialog(Clone)/Window/Message");
		return message == null ? null : message.GetComponent<Text>().text;
	}

	static void Close()
	{
		// Presses Close on the first NormalDialog found, then waits until no such dialog is left.
		GameObject.Find("OverUI/NormalDialog(Clone)/Window/Close").GetComponent<Button>().onClick.Invoke();
		Until(() => GameObject.Find("OverUI/NormalDialog(Clone)") == null);
	}
}
