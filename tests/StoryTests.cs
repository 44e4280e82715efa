using System;
using System.Collections.Generic;
using System.IO;
using GameServerStandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// A story through QuestAdvScene: AdvMain plays the sample script (master m_quest_adv id 1, the text asset
/// com/AdvScript/adv_0001 of src/Resources) with its bust-ups, name and log windows and fades, then the scene
/// sends story/set_played/ and goes on.
/// </summary>
public class StoryTests : Play
{
	AdvMain m_adv;
	Button m_next;

	public StoryTests()
	{
		// The game's text assets ship in src/Resources, beside the code.
		string dir = AppDomain.CurrentDomain.BaseDirectory;
		while (!Directory.Exists(Path.Combine(dir, "src")))
		{
			dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
		}
		Environment.SetEnvironmentVariable("RESOURCES_PATH", Path.Combine(dir, "src", "Resources"));
	}

	[Fact]
	public void TheSampleStoryPlaysToItsEndThenIsMarkedPlayedAndTheNextSceneFollows()
	{
		UserState user = LoggedIn(255);
		StartStory(1, SCENE_INDEX.QuestScene);
		TextMesh text = m_adv.textMess.GetComponent<TextMesh>();
		Text name = m_adv.nameWindow.transform.GetChild(0).GetComponent<Text>();
		List<string> shown = new List<string>();
		for (int i = 0; i < 3; i++)
		{
			// A tap while the line types shows it whole; the next tap goes on.
			Until(() => m_adv.textMess.IsEnable() && text.text.Length >= 5);
			m_next.onClick.Invoke();
			Until(() => !m_adv.textMess.IsEnable());
			shown.Add((m_adv.nameWindow.gameObject.activeSelf ? name.text : "-") + ": " + text.text);
			Bustup guide = Guide();
			shown.Add(guide == null ? "no bust-up" : guide.img.enabled + " " + guide.img.sprite.name);
			if (i < 2)
			{
				m_next.onClick.Invoke();
			}
		}
		Assert.Equal(new[] {
			"Guide: Welcome. Your journey starts here.", "True 010001",
			"Guide: When you are ready, let us go on.", "True 010002",
			"-: The guide is gone.", "no bust-up" }, shown.ToArray());
		// Nothing is left visible (the back copy of the face change stays on, transparent).
		foreach (Bustup bustup in m_adv.bustupManager.GetComponentsInChildren<Bustup>(true))
		{
			Assert.False(bustup.img.enabled && bustup.img.color.a > 0f);
		}

		// The log window opens with every line and its speaker.
		Assert.False(m_adv.logWindow.gameObject.activeSelf);
		GameObject.Find("AdvMain/LogButton").GetComponent<Button>().onClick.Invoke();
		Assert.True(m_adv.logWindow.gameObject.activeSelf);
		List<string> log = new List<string>();
		foreach (Transform node in m_adv.logWindow.transform.Find("ScrollArea/Content"))
		{
			log.Add(node.Find("Name").GetComponent<Text>().text + ": " + node.Find("Text").GetComponent<Text>().text);
		}
		Assert.Equal(new[] { "Guide: Welcome. Your journey starts here.", "Guide: When you are ready, let us go on.", ": The guide is gone." }, log.ToArray());

		Assert.Empty(user.played_stories);
		m_next.onClick.Invoke();
		Until(() => Application.loadedLevelName == "QuestScene");
		Assert.Equal(new[] { 1 }, user.played_stories.ToArray());
	}

	[Fact]
	public void ThePrologueStoryMovesTheTutorialOnBeforeTheNextScene()
	{
		UserState user = LoggedIn((int)TUTO_STATE.PROLOG_ADV_1);
		StartStory(1, SCENE_INDEX.FirstEntryScene);
		Until(() =>
		{
			m_next.onClick.Invoke();
			return Application.loadedLevelName == "FirstEntryScene";
		});
		Assert.Equal(new[] { 1 }, user.played_stories.ToArray());
		Assert.Equal((int)TUTO_STATE.PROLOG_ADV_2, user.data.tuto_state);
		Assert.True(GameWork.PlayerData.IsTutoExec(TUTO_STATE.PROLOG_ADV_2));

		// FirstEntryScene routes on to the prologue's part 2 (adv_0002), which shows its own first line.
		Until(() => Application.loadedLevelName == "QuestAdvScene");
		Object.FindObjectOfType<QuestAdvScene>().advMain = m_adv;
		Assert.Equal(2, GameWork.TempWork.m_questAdvID);
		TextMesh text = m_adv.textMess.GetComponent<TextMesh>();
		Until(() => m_adv.textMess.IsEnable() && text.text.Length >= 5);
		m_next.onClick.Invoke();
		Until(() => !m_adv.textMess.IsEnable());
		Assert.Equal("This is the first forest. Stay on the path.", text.text);
	}

	[Fact]
	public void AStoryMissingFromTheMasterGoesHomeUnplayed()
	{
		UserState user = LoggedIn(255);
		StartStory(99, SCENE_INDEX.QuestScene);
		Until(() => Application.loadedLevelName == "HomeScene");
		Assert.Empty(user.played_stories);
	}

	// ---------------------------------------------------------------- helpers

	/// <summary>The bust-up of the sample's character 1, null when it is not on stage.</summary>
	Bustup Guide()
	{
		foreach (Bustup bustup in m_adv.bustupManager.GetComponentsInChildren<Bustup>(true))
		{
			if (bustup.charID == 1 && bustup.IsActiv())
			{
				return bustup;
			}
		}
		return null;
	}

	/// <summary>A user at a tutorial state with the master data, logged in by the title.</summary>
	UserState LoggedIn(int tutoState)
	{
		UserState user = ServerUser("storyplayer", "Player", tutoState);
		SaveOnDevice(user, tutoState);
		WriteMasters();
		TitleLogin();
		return user;
	}

	/// <summary>Enters QuestAdvScene for a story as the scenes before it do, and waits until it plays.</summary>
	void StartStory(int advID, SCENE_INDEX next)
	{
		GameWork.TempWork.m_questAdvID = advID;
		GameWork.TempWork.m_questAdvNextScene = next;
		GameWork.BattleWork.m_questType = "normal";
		LoadScene("QuestAdvScene", BuildAdv);
		// The scene file links the scene to its AdvMain.
		Object.FindObjectOfType<QuestAdvScene>().advMain = m_adv;
	}

	/// <summary>The story parts of the scene's file, linked to AdvMain, and the prefabs they load.</summary>
	void BuildAdv()
	{
		GameObject bustup = Prefab("ja/localTex/Adv/Bustup/Bustup", typeof(RectTransform), typeof(Image));
		bustup.AddComponent<Bustup>();
		GameObject node = Prefab("ja/LocalTex/Adv/UI/LogWindow/Node", typeof(RectTransform), typeof(LayoutElement));
		new GameObject("Name").AddComponent<Text>().transform.SetParent(node.transform, false);
		new GameObject("Text").AddComponent<Text>().transform.SetParent(node.transform, false);

		m_adv = Make("AdvMain", typeof(AdvMain)).GetComponent<AdvMain>();
		m_adv.bustupManager = Make("AdvMain/Bustup", typeof(RectTransform), typeof(BustupManager)).GetComponent<BustupManager>();
		m_adv.advFade = Make("AdvMain/Fade", typeof(Image), typeof(AdvFade)).GetComponent<AdvFade>();
		Make("AdvMain/NameWindow/Name", typeof(Text));
		m_adv.nameWindow = Make("AdvMain/NameWindow", typeof(NameWindow)).GetComponent<NameWindow>();
		m_adv.textMess = Make("AdvMain/TextWindow/Text", typeof(TextMesh), typeof(TextMess)).GetComponent<TextMess>();
		m_next = Make("AdvMain/TextWindow", typeof(Button)).GetComponent<Button>();
		m_next.onClick.AddListener(m_adv.onNextButton);
		Make("AdvMain/LogWindow/ScrollArea/Content", typeof(RectTransform), typeof(VerticalLayoutGroup));
		Make("AdvMain/LogWindow/ScrollArea", typeof(RectTransform));
		m_adv.logWindow = Make("AdvMain/LogWindow", typeof(RectTransform), typeof(LogWindow)).GetComponent<LogWindow>();
		Make("AdvMain/LogButton", typeof(Button)).GetComponent<Button>().onClick.AddListener(m_adv.onLogButton);
	}
}
