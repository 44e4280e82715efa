using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameServerStandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The tutorial's scripted first battle (BattleMainTutoScene with BattleTutorial's guide) and the battle result
/// (BattleResultScene), against the server stand-in.
/// </summary>
public class BattleResultTests : Play
{
	// ---------------------------------------------------------------- the battle result

	[Fact]
	public void AWonQuestShowsItsRewardsLevelUpAndHelperThenSendsOneFriendRequestAndPlaysTheStory()
	{
		UserState user = ReturningUser("resultplayer");
		// A second user, whose id the battle below is started with, so the result can offer them a
		// friend request.
		UserState helper = Helper();
		// Stage 1 (cost 3) gives 30 exp and 150 money; 80 of the 100 exp of level 1 are there already.
		user.data.exp = 80;
		// Money is read before the result, so the end can check the 180 it adds: stage 1's 150
		// plus the MONEY drop of 30.
		int moneyBefore = user.data.money;
		BattleState battle = Server.StartBattle(user, 1, 1, helper.data.id, "normal");
		// The drops are set on the server's battle by hand, so the result must show exactly these
		// four in this order: card 2, 30 money, level-cap item 3 and item 2. They are checked
		// through DropIcon's children and then in the user's cards and items.
		battle.drops = new List<BattleReward>
		{
			new BattleReward { type = (int)BattleStageRewardRecord.REWARD_TYPE.CARD, value = 2 },
			new BattleReward { type = (int)BattleStageRewardRecord.REWARD_TYPE.MONEY, value = 30 },
			new BattleReward { type = (int)BattleStageRewardRecord.REWARD_TYPE.LEVELCAP, value = 3 },
			new BattleReward { type = (int)BattleStageRewardRecord.REWARD_TYPE.ITEM, value = 2 },
		};
		RegisterResultPrefabs();
		TitleLogin();
		// These fields stand for the battle the result reports: a win in 4 turns on stage 1,
		// carrying the server battle's id so that the server accepts its end. The test sets them
		// instead of playing the battle.
		GameWork.BattleWork.m_isEnable = true;
		GameWork.BattleWork.m_win = 1;
		GameWork.BattleWork.m_turn = 4;
		GameWork.BattleWork.m_battleID = (uint)battle.battle_id;
		GameWork.BattleWork.m_questStageID = 1;
		GameWork.BattleWork.m_useCoin = 0;
		GameWork.BattleWork.m_questType = "normal";

		LoadScene("BattleResultScene", BuildResultScene);
		// Text gives null until the object exists, so this wait also covers the scene still
		// loading; +30 is stage 1's exp.
		Until(() => Text("Exp/TextAddPoint") == "+30");
		Assert.Equal("Meadow Road", Text("DungeonName/Text"));
		// The win opens stage 2, whose dungeon and area are open already: nothing new to tell.
		Assert.Equal(string.Empty, GameWork.TempWork.m_NewAreaMess);
		Assert.Equal(string.Empty, GameWork.TempWork.m_NewDungeonMess);

		// Left alone, the gauge fills twice (the level up), the drops pop in and the money counts them.
		Image touch = GameObject.Find("TouchIcon").GetComponent<Image>();
		// The touch icon is taken as the sign that the gauge, drop and money animations have
		// ended; they take long, hence the limit of 30.
		Until(() => touch.enabled, 30f);
		Assert.Equal("180", Text("Money/TextMoney"));
		// 80 + 30 = 110 exp passes level 1's 100, which is why the gauge fills twice and level 2
		// shows later; 190 is what remains to the next rank from there.
		Assert.Equal("<size=13>次のランクまで残り  </size>190", Text("Exp/TextNextPoint/Text"));
		Transform drops = GameObject.Find("DropIcon").transform;
		Assert.Equal(4, drops.childCount);
		Assert.Equal(2, drops.GetChild(0).GetComponent<CardIconObject>().m_masterData.id);
		// Index 1 is the MONEY drop, whose icon shows its value; indexes 2 and 3 are the level-cap
		// item and the item.
		Assert.Equal("30", drops.GetChild(1).GetComponent<MoneyIcon>().textValue.text);
		// The level-cap item and the item show their icon, without a number.
		Assert.False(drops.GetChild(2).GetComponent<MoneyIcon>().textValue.enabled);
		Assert.False(drops.GetChild(3).GetComponent<MoneyIcon>().textValue.enabled);
		Assert.Equal("item_002", Path.GetFileName(drops.GetChild(3).GetComponent<MoneyIcon>().icon.sprite.name));
		Assert.Equal(new Vector3(-79f, 25f, 0f), drops.GetChild(1).localPosition);

		// A touch shows the level up, the next one the helper.
		Tap();
		Until(() => Text("Level/NewVal") == "2");
		Assert.Equal("1", Text("Level/OldVal"));
		Tap();
		// Waits until GameObject.Find returns the Friend panel, that is, until the second tap's
		// helper page is up.
		Until(() => GameObject.Find("Friend") != null);
		Assert.Equal("Helper", Text("QuestFriendNode/Friendname"));

		BattleResultScene scene = Object.FindObjectOfType<BattleResultScene>();
		// The yes answer is called on the scene directly, as BuildResultScene makes no button for
		// it.
		scene.OnBtnFrendYes();
		NormalDialog sent = null;
		// The assignment inside the condition keeps the dialog found by the last check for the
		// asserts below.
		Until(() => (sent = Object.FindObjectOfType<NormalDialog>()) != null);
		Assert.Equal("Helperにフレンド申請しました。", sent.transform.Find("Window/Message").GetComponent<Text>().text);
		// Closing the sent message lets the result go on to the story scene.
		sent.transform.Find("Window/Close").GetComponent<Button>().onClick.Invoke();

		// The story after stage 1 comes next.
		Until(() => SceneManager.GetActiveScene().name == "QuestAdvScene");
		Assert.Equal(4, GameWork.TempWork.m_questAdvID);
		// Assert.Single also proves that only one friend request reached the server.
		FriendRequestState request = Assert.Single(Server.State.friend_requests);
		Assert.Equal(new[] { user.data.id, helper.data.id }, new[] { request.from_user_id, request.to_user_id });
		// The server's user now holds what the screen showed: level 2, the 180 money, card 2 and
		// the two items from the drops list.
		Assert.Equal(2, user.data.level);
		Assert.Equal(moneyBefore + 180, user.data.money);
		Assert.Contains(user.cards, c => c.card_id == 2);
		Assert.Equal(3, Assert.Single(user.levelcap_items).item_id);
		Assert.Equal(2, Assert.Single(user.reward_items).item_id);

		// With stage 2 won too, a win on stage 3 opens stage 4, in a new dungeon of a new area: the result names both.
		user.cleared_stages.Add(2);
		// Stage 2 is marked cleared by hand; the new battle is on stage 3, with 0 in place of the
		// helper's id.
		battle = Server.StartBattle(user, 3, 1, 0, "normal");
		// Only these fields are set again; this test does not reassign m_turn, m_useCoin and
		// m_questType after the first result.
		GameWork.BattleWork.m_isEnable = true;
		GameWork.BattleWork.m_win = 1;
		GameWork.BattleWork.m_battleID = (uint)battle.battle_id;
		GameWork.BattleWork.m_questStageID = 3;
		LoadScene("BattleResultScene", BuildResultScene);
		Until(() => Text("Exp/TextAddPoint") == "+80");
		// Unlike after stage 1's win, both messages are set, each naming what was opened.
		Assert.Equal("新しいエリアが開放されました\n\n【Ash Mountains】", GameWork.TempWork.m_NewAreaMess);
		Assert.Equal("新しいダンジョンが開放されました\n\n【Burning Pass】", GameWork.TempWork.m_NewDungeonMess);
	}

	[Fact]
	public void TheEndOfABattleThatIsNotRunningIsRefusedAndLeadsBackToTheQuests()
	{
		UserState user = ReturningUser("resultplayer");
		BattleState battle = Server.StartBattle(user, 1, 1, 0, "normal");
		int moneyBefore = user.data.money;
		RegisterResultPrefabs();
		TitleLogin();
		GameWork.BattleWork.m_isEnable = true;
		GameWork.BattleWork.m_win = 1;
		// One more than the started battle's id, so the result reports a battle the server is not
		// running.
		GameWork.BattleWork.m_battleID = (uint)battle.battle_id + 1;
		GameWork.BattleWork.m_questStageID = 1;
		GameWork.BattleWork.m_questType = "normal";

		LoadScene("BattleResultScene", BuildResultScene);
		NormalDialog refused = null;
		Until(() => (refused = Object.FindObjectOfType<NormalDialog>()) != null);
		Assert.Equal("無効な戦闘データが送信されました", refused.transform.Find("Window/Message").GetComponent<Text>().text);
		// The refusal comes instead of the result screen, so no Result object is found.
		Assert.Null(GameObject.Find("Result"));
		refused.transform.Find("Window/Close").GetComponent<Button>().onClick.Invoke();
		Until(() => SceneManager.GetActiveScene().name == "QuestScene");
		// The server still holds the same running battle and gave no money, and
		// BattleWork.m_isEnable is cleared.
		Assert.Same(battle, user.battle);
		Assert.Equal(moneyBefore, user.data.money);
		Assert.False(GameWork.BattleWork.m_isEnable);
	}

	// ---------------------------------------------------------------- the tutorial battle

	[Fact]
	public void TheTutorialBattlePlayedAsItsGuideSaysEndsAndMovesTheTutorialToTheDeck()
	{
		// The user starts at the first step of the battle tutorial, BATTLE_START_01.
		UserState user = ReturningUser("tutoplayer", (int)TUTO_STATE.BATTLE_START_01);
		RegisterResultPrefabs();
		// The battle scene needs both sets: the result prefabs also give it the card icon and the
		// dialogs.
		RegisterBattlePrefabs();
		TitleLogin();
		LoadScene("BattleMainTuto", BuildTutoScene);
		BattleMainTutoScene scene = Object.FindObjectOfType<BattleMainTutoScene>();

		Button reload = GameObject.Find("MainConsole/Left/BtnReload").GetComponent<Button>();
		reload.onClick.AddListener(scene.CallBack_OnClickReload);
		Button pass = GameObject.Find("MainConsole/Right/PassBtn").GetComponent<Button>();
		BattleTutorial guide = Object.FindObjectOfType<BattleTutorial>();
		Transform hand = GameObject.Find("MainConsole/HaveSpace/ScrollView/Content").transform;
		Transform console = GameObject.Find("MainConsole/Left").transform;
		// Nothing below can look at the board until m_Square is set; this wait has a limit of 30.
		Until(() => scene.m_Square != null, 30f);

		// The player does what the guide asks: touches its pages away, puts the drawn card on the lit square,
		// reloads, uses a skill and passes when the guide allows it.
		List<TUTO_STATE> pages = new List<TUTO_STATE>();
		// Each pass makes at most one move, then runs the engine for 0.2, so that the animation or
		// dialog it started can progress before the next look. A pass returns true once the scene
		// is no longer BattleMainTuto, and the whole battle has a limit of 150.
		Until(() =>
		{
			if (SceneManager.GetActiveScene().name != "BattleMainTuto")
			{
				return true;
			}
			// The shown page is the guide's first active child whose Message child is active too;
			// its name is a TUTO_STATE step name, as BuildTutoScene makes it.
			Transform page = guide.transform.Cast<Transform>().FirstOrDefault(p => p.gameObject.activeSelf && p.Find("Message").gameObject.activeSelf);
			YesNoDialog yesNo = Object.FindObjectOfType<YesNoDialog>();
			BattleSkillUseDialog skill = Object.FindObjectOfType<BattleSkillUseDialog>();
			// Priority: a shown guide page is tapped away first, while IsUpdate is true; otherwise
			// a yes/no dialog gets Yes, and otherwise a skill dialog gets its yes button.
			if (page != null && guide.IsUpdate())
			{
				// Each page is recorded once, at its first showing, so the final assert checks
				// both that every step was shown and their order.
				if (!pages.Contains((TUTO_STATE)Enum.Parse(typeof(TUTO_STATE), page.name)))
				{
					pages.Add((TUTO_STATE)Enum.Parse(typeof(TUTO_STATE), page.name));
				}
				Tap();
			}
			else if (yesNo != null)
			{
				yesNo.transform.Find("Window/Yes").GetComponent<Button>().onClick.Invoke();
			}
			else if (skill != null)
			{
				skill.yesButton.onClick.Invoke();
			}
			else if (console.localPosition.x == 0f && !guide.IsUpdate() && hand.Cast<Transform>().All(c => c.localPosition.y == 0f)
				&& console.parent.GetComponentsInChildren<CardIconObject>().All(c => c.transform.parent == hand || c.transform.parent.parent.name == "Square"))
			{
				// This branch runs only while the board is still: the left console is at x 0,
				// IsUpdate is false, every hand card is at y 0, and every card icon sits either in
				// the hand or inside a square. Then it places the first hand card on a lit square,
				// or else passes, or else reloads, or else uses a skill.
				GameObject square = LitSquare(scene);
				if (hand.childCount > 0 && square != null)
				{
					Drag(hand.GetChild(0).gameObject, square);
				}
				else if (pass.isActiveAndEnabled)
				{
					// The buttons here are clicked with no event data.
					pass.OnPointerClick(null);
				}
				else if (reload.isActiveAndEnabled)
				{
					reload.OnPointerClick(null);
				}
				else
				{
					UseSkill(scene);
				}
			}
			EngineLoop.RunFor(0.2f);
			return false;
		}, 150f);

		Assert.Equal("DeckSceneTuto", SceneManager.GetActiveScene().name);
		// The tutorial step moved to DECK_01 both on the server and in the game's local user
		// table.
		Assert.Equal((int)TUTO_STATE.DECK_01, user.data.tuto_state);
		Assert.Equal((int)TUTO_STATE.DECK_01, SingletonMonoBehaviour<DB_T_UserData>.Instance.GetMine().tuto_state);
		// Range(START, END - START + 1) lists every step from BATTLE_START_01 to BATTLE_END_01
		// inclusive, so the pages must have shown each step, in enum order, and no other.
		Assert.Equal(Enumerable.Range((int)TUTO_STATE.BATTLE_START_01, (int)TUTO_STATE.BATTLE_END_01 - (int)TUTO_STATE.BATTLE_START_01 + 1).Select(i => (TUTO_STATE)i), pages);
	}

	/// <summary>The square that takes a card now (its collider is on) when empty.</summary>
	static GameObject LitSquare(BattleMainScene scene)
	{
		// The board is 7 columns by 3 rows, as BuildTutoScene makes it; squares are tried column
		// by column, so the lowest x, then the lowest y, wins.
		for (int x = 0; x < 7; x++)
		{
			for (int y = 0; y < 3; y++)
			{
				// A square takes a card when its collider is on and no unit stands on it; its
				// m_tranUI object is the drag target.
				if (scene.m_Square[x, y].m_collider.enabled && scene.m_Square[x, y].m_unit == null)
				{
					return scene.m_Square[x, y].m_tranUI.gameObject;
				}
			}
		}
		return null;
	}

	/// <summary>Touches the card of the user's first unit with a skill.</summary>
	static void UseSkill(BattleMainScene scene)
	{
		for (int x = 0; x < 7; x++)
		{
			for (int y = 0; y < 3; y++)
			{
				GameUnitObject unit = scene.m_Square[x, y].m_unit;
				// Takes the first unit that GetPlayer gives 0 for, that has a non-zero skill id
				// and whose card still shows on the square. The click is expected to open the
				// BattleSkillUseDialog that the loop then answers.
				if (unit != null && unit.GetPlayer() == 0 && unit.GetSkillId() != 0 && scene.m_Square[x, y].m_cardObject != null)
				{
					scene.m_Square[x, y].m_cardObject.btn.GetComponent<Button>().OnPointerClick(null);
					return;
				}
			}
		}
	}

	/// <summary>A touch that begins on one object, moves onto another and ends there.</summary>
	static void Drag(GameObject from, GameObject to)
	{
		Vector2 start = ScreenPoint(from);
		Vector2 end = ScreenPoint(to);
		// Three touches, one frame each: Began on the card, then Moved and Ended on the target.
		// Clearing Input.Touches after each frame keeps a touch from being seen twice.
		foreach (Touch touch in new[]
		{
			new Touch { phase = TouchPhase.Began, position = start },
			new Touch { phase = TouchPhase.Moved, position = end },
			new Touch { phase = TouchPhase.Ended, position = end },
		})
		{
			Input.Touches.Add(touch);
			EngineLoop.RunFrame();
			Input.Touches.Clear();
		}
	}

	static Vector2 ScreenPoint(GameObject go)
	{
		// The object's world position is projected through GUICamera's camera; the depth z is
		// dropped.
		Vector3 p = GUICamera.GetCamera().WorldToScreenPoint(go.transform.position);
		return new Vector2(p.x, p.y);
	}

	// ---------------------------------------------------------------- users

	/// <summary>Another user, not a friend, whose first deck is led by a Stone Guard.</summary>
	UserState Helper()
	{
		UserState helper = ServerUser("helper", "Helper");
		helper.data.level = 5;
		// Card 2 is the Stone Guard the summary names; it leads deck 1 as user_card_id_1.
		T_UserCardRecord card = Server.AddCard(helper, 2);
		// next_user_deck_id++ gives the deck a fresh id and advances the server's counter.
		helper.decks.Add(new T_UserDeckRecord { id = Server.State.next_user_deck_id++, user_data_id = helper.data.id, deck_id = 1, deck_name = "Deck", user_card_id_1 = card.id });
		return helper;
	}

	/// <summary>A touch that begins, for one frame.</summary>
	static void Tap()
	{
		// No position is set; clearing after one frame makes this a single touch rather than one
		// held down.
		Input.Touches.Add(new Touch { phase = TouchPhase.Began });
		EngineLoop.RunFrame();
		Input.Touches.Clear();
	}

	static string Text(string path)
	{
		GameObject go = GameObject.Find(path);
		// Null when no object has that path, so conditions such as == "+30" stay false while the
		// scene is still building.
		return go != null ? go.GetComponent<Text>().text : null;
	}

	// ---------------------------------------------------------------- what the scene files and prefabs hold

	/// <summary>The objects of the result scene's file that its code looks up.</summary>
	static void BuildResultScene()
	{
		Make("Result/Title", typeof(RectTransform));
		Make("Result/BG", typeof(RectTransform), typeof(Image));
		Make("Result/DungeonName/Text", typeof(RectTransform), typeof(Text));
		Make("Result/Money/TextMoney", typeof(RectTransform), typeof(Text));
		Make("Result/Exp/TextAddPoint", typeof(Text));
		Make("Result/Exp/GaugeNextPoint", typeof(Image));
		Number("Result/Exp/NumImageRank");
		Make("Result/Exp/TextNextPoint/Text", typeof(Text));
		Make("Result/Exp/TextNextPoint", typeof(TextDrumRoll));
		Make("Result/DropIcon");
		Make("Result/TouchIcon", typeof(Image));
		foreach (string value in new[] { "Level", "Vaital", "FriendVal" })
		{
			Make("LevelUp/Window/" + value + "/OldVal", typeof(Text));
			Make("LevelUp/Window/" + value + "/NewVal", typeof(Text));
		}
		Make("RankUpTitle", typeof(RectTransform));
		Make("FavExp", typeof(RectTransform));
		FriendNode(Make("Friend/QuestFriendNode", typeof(RectTransform)));
		Make("Popup");
		Make("Tutorial", typeof(BattleTutorial));
	}

	/// <summary>The touch effect, the dialogs, the cards and the drop icon.</summary>
	static void RegisterResultPrefabs()
	{
		Prefab(GameDefine.RESOURCE_ROOT_COM + "Sprite/Common/TouchEffect", typeof(RectTransform), typeof(Image));
		NormalDialogPrefab();
		YesNoDialogPrefab();
		CardPrefabs();

		GameObject money = Prefab(GameDefine.RESOURCE_ROOT_COM + "Sprite/Battle/MoneyIcon", typeof(RectTransform));
		MoneyIcon moneyIcon = money.AddComponent<MoneyIcon>();
		// The icon's textValue and icon are its own Text and Icon children, which the test later
		// reads on the drops through textValue.enabled and icon.sprite.
		moneyIcon.textValue = Child(money, "Text", typeof(RectTransform), typeof(Text)).GetComponent<Text>();
		moneyIcon.icon = Child(money, "Icon", typeof(RectTransform), typeof(Image)).GetComponent<Image>();
	}

	/// <summary>The objects of the tutorial battle scene's file that its code looks up: the board's squares two units apart.</summary>
	static void BuildTutoScene()
	{
		Make("TextSkillCutinMess", typeof(Text));
		Make("TextSkillCutinName", typeof(Text));
		// Prefix of the console's objects; the tutorial test finds them by the shorter
		// "MainConsole/..." path.
		const string console = "GUI/Canvas/MainConsole/";
		foreach (string side in new[] { "Left", "Right" })
		{
			foreach (string num in new[] { "LifeNum", "LifeNumMax", "ManaNum" })
			{
				Number(console + "Header/" + side + "/" + num);
			}
			// side[0] gives each gauge a one-letter suffix: "LifeGauge_L" or "LifeGauge_R".
			Make(console + "Header/" + side + "/LifeGauge_" + side[0], typeof(Image), typeof(ImageGauge));
		}
		foreach (string num in new[] { "DeckNum_L", "DeckNum_R", "DustNum_L", "DustNum_R", "TextTurnNum" })
		{
			Number(console + "Header/MainWindow/" + num);
		}
		Make(console + "Left/BtnReload/Image", typeof(Image));
		Make(console + "Left/BtnReload", typeof(Image), typeof(Button));
		Number(console + "Right/HandCard/num0");
		Make(console + "Right/TextPassCount", typeof(Text));
		Make(console + "Right/PassBtn", typeof(Image), typeof(Button));
		Make(console + "HaveSpace/ScrollView/Content", typeof(RectTransform));
		Make(console + "HaveSpace/ScrollView", typeof(ScrollRect));
		for (int x = 0; x < 7; x++)
		{
			for (int y = 0; y < 3; y++)
			{
				// The name joins x and y, so x = 3, y = 1 gives "Square/31"; its SkillMark child
				// is made first, then the square itself with its collider.
				Make(console + "Square/" + x + y + "/SkillMark", typeof(Image));
				GameObject square = Make(console + "Square/" + x + y, typeof(BoxCollider2D), typeof(Image));
				// Squares sit two units apart, x to the right and y downward: square 31 is at (6,
				// -2, 0).
				square.transform.localPosition = new Vector3(2f * x, -2f * y, 0f);
			}
		}
		Make(console + "CardInfoSelect", typeof(CardInfoSelect));
		Make(console + "ExBotton/BtnAuto", typeof(Image));
		Make(console + "ExBotton/BtnSkip", typeof(Image));
		Make("BtnModeChange/Image", typeof(Image));
		foreach (string name in new[] { "View", "PopupRoot", "3D/Unit", "3D/Map", "EffectMana2", "MainLookTo", "3DSpaceUI", "BackScreen", "OverUI" })
		{
			Make(name);
		}
		Make("PurchaseDialog", typeof(PurchaseDialog));
		Make("Main Camera", typeof(Camera), typeof(MainCamera), typeof(BattleCamera));
		Make("SquareFrame", typeof(Image), typeof(SquareFrame));
		for (int i = 1; i <= 3; i++)
		{
			// Three cut-in masks, Mask01 to Mask03, each with a CutImage child.
			Make("Mask0" + i + "/CutImage", typeof(Image));
			Make("Mask0" + i, typeof(Image), typeof(Mask), typeof(BattleCutIn));
		}
		// The guide: a page per step, with its message and its arrow.
		for (TUTO_STATE step = TUTO_STATE.BATTLE_START_01; step <= TUTO_STATE.BATTLE_END_01; step++)
		{
			// Each page is named after its step, so the tutorial test's Enum.Parse reads the name
			// back as a TUTO_STATE.
			Make("Tutorial/" + step + "/Message");
			Make("Tutorial/" + step + "/Arrow");
		}
		Make("Tutorial", typeof(BattleTutorial));
		// The scene file gives the script its digit sprites.
		ScenePlayer.SceneScript = script =>
		{
			// The callback clears itself first, so only the next scene script gets the two arrays
			// of ten empty digit sprites.
			ScenePlayer.SceneScript = null;
			((BattleMainScene)script).normalNumSprite = new Sprite[10];
			((BattleMainScene)script).warningNumSprite = new Sprite[10];
		};
	}

	/// <summary>The prefabs the battle loads: effects, models, the unit's numbers (the card icon is the result's).</summary>
	static void RegisterBattlePrefabs()
	{
		foreach (string anime in new[] { "effect0000", "effect0001", "effect0002", "effect0003", "effect0004", "effect0005", "effect0007", "skill_cutin_00" })
		{
			Prefab(GameDefine.RESOURCE_ROOT_COM + "SpriteAnime/" + anime, typeof(Script_SpriteStudio_PartsRoot));
		}
		for (int tribe = 1; tribe <= 8; tribe++)
		{
			// D3 pads the tribe to three digits: tribe 1 gives "Model/Char/ch001_000" and
			// "Model/Char/ch001_000_r".
			Prefab(GameDefine.RESOURCE_ROOT_COM + string.Format("Model/Char/ch{0:D3}_000", tribe), typeof(Animator));
			Prefab(GameDefine.RESOURCE_ROOT_COM + string.Format("Model/Char/ch{0:D3}_000_r", tribe), typeof(Animator));
		}
		foreach (string model in new[] { "Model/Map/01_002", "Model/Base/01_001", "Model/Base/01_002" })
		{
			Prefab(GameDefine.RESOURCE_ROOT_COM + model);
		}
		GameObject skill = Prefab(GameDefine.RESOURCE_ROOT_COM + "Sprite/Battle/BattleSkillUseDialog", typeof(RectTransform));
		DialogFrame(skill.transform);
		BattleSkillUseDialog dialog = skill.AddComponent<BattleSkillUseDialog>();
		dialog.textTitle = Child(skill, "Window/Title", typeof(Text)).GetComponent<Text>();
		dialog.textMess = Child(skill, "Window/Message", typeof(Text)).GetComponent<Text>();
		dialog.textNeedCost = Child(skill, "Window/Cost", typeof(Text)).GetComponent<Text>();
		// yesButton is the one the tutorial test's loop clicks to accept a skill.
		dialog.yesButton = Child(skill, "Window/Yes", typeof(Image), typeof(Button)).GetComponent<Button>();
		dialog.noButton = Child(skill, "Window/No", typeof(Image), typeof(Button)).GetComponent<Button>();
		// The unit's parameter panel carries the HpNum and PointNum numbers.
		GameObject param = Prefab(GameDefine.RESOURCE_ROOT_COM + "Sprite/Battle/UnitParam");
		Number(param, "HpNum");
		Number(param, "PointNum");
		param.AddComponent<UnitParam>();
		foreach (string color in new[] { "Red", "Green" })
		{
			// BattleNumberRed and BattleNumberGreen, each with a Num number.
			Number(Prefab(GameDefine.RESOURCE_ROOT_COM + "Sprite/Battle/BattleNumber" + color), "Num");
		}
	}
}
