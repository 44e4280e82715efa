using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// A new user from the title through FirstEntryScene: terms of use, name entry, tutorial download,
/// monologue, and on to the prologue.
/// </summary>
public class FirstEntryTests : Play
{
	Text m_terms;

	// What FirstEntryScene's file holds: the objects its SceaneAwake finds by name.
	void BuildFirstEntry()
	{
		DownLoadingInfo info = Make("Canvas/DownLoading", typeof(DownLoadingInfo)).GetComponent<DownLoadingInfo>();
		info.imgGauge = Make("Canvas/DownLoading/Gauge", typeof(Image)).GetComponent<Image>();
		info.textPercent = Make("Canvas/DownLoading/Percent", typeof(Text)).GetComponent<Text>();
		Make("Canvas/Agreement", typeof(RectTransform));
		Make("Canvas/Agreement/BtnYes", typeof(Button));
		Make("Canvas/Agreement/BtnNo", typeof(Button));
		Make("Canvas/Agreement/BtnCheck", typeof(Button));
		Make("Canvas/TextWindow", typeof(RectTransform));
		m_terms = Make("Canvas/TextWindow/Scroll View/Viewport/Content/Text", typeof(Text)).GetComponent<Text>();
		Make("Canvas/TextWindow/Close", typeof(Button));
		Make("Canvas/Monolog/Text", typeof(Text));
		Make("Canvas/OverUI");
	}

	static GameObject Dialog(string name)
	{
		return GameObject.Find("OverUI/" + name + "(Clone)");
	}

	static string Message()
	{
		GameObject dialog = Dialog("NormalDialog");
		return dialog == null ? null : dialog.transform.Find("Window/Message").GetComponent<Text>().text;
	}

	static void Press(GameObject go)
	{
		go.GetComponent<Button>().onClick.Invoke();
	}

	// A new user from the title up to the opened name entry.
	GameServerStandIn.UserState ToNameEntry()
	{
		GameServerStandIn.GameServer server = Server;
		NormalDialogPrefab();
		InputDialogPrefab();
		LoadScene("TitleScene");
		ScenePlayer.SceneObjects = scene =>
		{
			if (scene == "FirstEntryScene")
			{
				BuildFirstEntry();
			}
		};
		Until(() => GameObject.Find("Agreement/BtnYes") != null);
		Assert.Equal(File.ReadAllText(Path.Combine(server.ResDir, "Agreement01.txt")), m_terms.text);

		// Accepting the terms moves the tutorial on and opens the name entry (a press counts once the scene takes input).
		Until(() =>
		{
			Press(GameObject.Find("Agreement/BtnYes"));
			return Dialog("InputDialog") != null;
		});
		GameServerStandIn.UserState user = server.State.users[0];
		Assert.Equal((int)TUTO_STATE.NAME_ENTRY, user.data.tuto_state);
		return user;
	}

	static void EnterName(string name)
	{
		GameObject dialog = Dialog("InputDialog");
		dialog.transform.Find("Window/InputField").GetComponent<InputField>().text = name;
		Press(dialog.transform.Find("Window/Enter").gameObject);
	}

	[Fact]
	public void NewUserAgreesNamesDownloadsAndGoesToThePrologue()
	{
		GameServerStandIn.UserState user = ToNameEntry();
		EnterName("Alice");

		// The download notice, then the download itself.
		Until(() => Dialog("NormalDialog") != null);
		Assert.Equal("Alice", user.data.name);
		Assert.Equal((int)TUTO_STATE.DATA_DL_TUTO, user.data.tuto_state);
		Press(Dialog("NormalDialog").transform.Find("Window/Close").gameObject);
		Until(() => Message() == "ダウンロードが完了しました。");
		string dat = Path.Combine(Application.persistentDataPath, "dat");
		Assert.Equal(File.ReadAllText(Path.Combine(Server.ResDir, "dat/tuto.zip/tuto/tuto_01.txt")), File.ReadAllText(Path.Combine(dat, "tuto/tuto_01.txt")));
		Assert.False(File.Exists(Path.Combine(dat, "tuto.zip")));
		Assert.False(File.Exists(Path.Combine(dat, "common_01.txt")));

		// The monologue plays (hurried on), then the prologue's first story follows.
		Press(Dialog("NormalDialog").transform.Find("Window/Close").gameObject);
		Time.timeScale = 20f;
		Until(() => Application.loadedLevelName == "QuestAdvScene", 30f);
		Assert.Equal((int)TUTO_STATE.PROLOG_ADV_1, user.data.tuto_state);
		Assert.True(GameWork.PlayerData.IsTutoExec(TUTO_STATE.PROLOG_ADV_1));
		Assert.Equal("Alice", SingletonMonoBehaviour<DB_T_UserData>.Instance.GetMine().name);
		Assert.Equal(1, GameWork.TempWork.m_questAdvID);
	}

	[Fact]
	public void AnEmptyNameIsRefusedAndAskedAgain()
	{
		GameServerStandIn.UserState user = ToNameEntry();
		EnterName(string.Empty);

		Until(() => Message() != null);
		Assert.Equal("名前を入力してください", Message());
		Press(Dialog("NormalDialog").transform.Find("Window/Close").gameObject);
		Until(() => Dialog("InputDialog") != null);
		Assert.Equal(string.Empty, user.data.name);
		Assert.Equal((int)TUTO_STATE.NAME_ENTRY, user.data.tuto_state);
	}

	[Fact]
	public void ARefusedStepFollowsTheServersStateFromTheTitle()
	{
		GameServerStandIn.UserState user = ToNameEntry();
		// Meanwhile the tutorial went on elsewhere: the server refuses the step back.
		user.data.tuto_state = (int)TUTO_STATE.PROLOG_ADV_2;
		EnterName("Bob");

		Until(() => Application.loadedLevelName == "QuestAdvScene", 30f);
		Assert.Equal((int)TUTO_STATE.PROLOG_ADV_2, user.data.tuto_state);
		Assert.True(GameWork.PlayerData.IsTutoExec(TUTO_STATE.PROLOG_ADV_2));
		Assert.Equal(2, GameWork.TempWork.m_questAdvID);
	}
}
