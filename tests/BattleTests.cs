using System;
using System.Collections.Generic;
using GameServerStandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The battle (BattleMainScene) against the server stand-in, and the rules it rests on.
/// </summary>
public class BattleTests : Play
{
	// ---------------------------------------------------------------- the battle

	[Fact]
	public void AnAutoBattleLeftMidwayResumesFromItsLogAndGoesOnToAWinThatSendsTheQuestEnd()
	{
		// The player has chosen 60 frames a second.
		UserState user = ReturningUser("battleplayer", 255, save => save.m_QualityWork.fpsType = true);
		user.data.coin = 3;
		T_UserCardRecord drake;
		BattleState battle = OpenBattle(user, out drake);
		int moneyBefore = user.data.money;
		int reward = battle.point + battle.drops[0].value;
		TitleLogin();
		LeaveBattleWork(battle);

		GameObject touch;
		BattleMainScene scene = StartBattleScene(out touch);
		// Both sides as the server sent them, one card dealt each; at the start the stage's leader skill gives the
		// enemy's base its defence, not the user's.
		Assert.Equal(100, scene.m_PlayerState[1].GetLife());
		Until(() => scene.m_PlayerState[1].m_defence == 20);
		Assert.Equal(0, scene.m_PlayerState[0].m_defence);
		Assert.Single(scene.m_PlayerState[0].m_have);
		Assert.Single(scene.m_PlayerState[1].m_have);
		scene.CallBack_OnClickAuto();

		// Played until the healer has come and hit the drake (its turn is logged at the next turn's start).
		int mineX = -1, mineY = -1, enemyX = -1, enemyY = -1;
		Until(() =>
		{
			for (int x = 0; x < 7; x++)
			{
				for (int y = 0; y < 3; y++)
				{
					GameUnitObject unit = scene.m_Square[x, y].m_unit;
					if (unit != null && unit.GetPlayer() == 0 && mineX == -1)
					{
						mineX = x;
						mineY = y;
					}
					if (unit != null && unit.GetPlayer() == 1 && enemyX == -1)
					{
						enemyX = x;
						enemyY = y;
					}
				}
			}
			return SaveBattleLog.BattleLog.m_log.Count >= 5;
		}, 60f);
		// Placed on the front column, the drake is met by the healer set right in front of it once it has moved.
		Assert.Equal(2, mineX);
		Assert.Equal(4, enemyX);
		Assert.Equal(mineY, enemyY);
		string before = Units(scene);
		Assert.Equal("3," + mineY + " 0:240/210 4," + mineY + " 1:160/160", before);

		// The game is ended; the next start finds the battle in its save and the server's battle is the same one:
		// the log is replayed to the same board, and the play goes on.
		EngineLoop.Shutdown();
		TitleLogin();
		Assert.True(GameWork.BattleWork.m_isEnable);
		scene = StartBattleScene(out touch);
		scene.CallBack_OnClickAuto();
		Until(() => !GameWork.BattleWork.m_isContinue && Units(scene) == before, 30f);

		// The drake hits the healer for its atk with the leader skill: 80 + 10% = 88; the win asks for a touch.
		GameUnitObject enemy = scene.m_Square[4, mineY].m_unit;
		int enemyHit = -1;
		Until(() =>
		{
			if (enemyHit == -1 && enemy.GetHp() < enemy.GetMaxHp())
			{
				enemyHit = enemy.GetMaxHp() - enemy.GetHp();
			}
			return touch.activeSelf;
		}, 60f);
		Assert.Equal(88, enemyHit);
		Assert.Equal(0, scene.m_PlayerState[1].GetLife());

		// A touch ends the battle: the result scene sends the quest end, and the server records the win.
		Input.Touches.Add(new Touch { phase = TouchPhase.Stationary });
		ScenePlayer.SceneObjects = name =>
		{
			if (name == "BattleResultScene")
			{
				BuildResultScene();
			}
		};
		BattleResultScene result = null;
		Until(() => (result = Object.FindObjectOfType<BattleResultScene>()) != null && result.GetComponent<WWW_Array>().m_Dict != null, 30f);
		Assert.Null(user.battle);
		Assert.Equal(1, GameWork.BattleWork.m_win);
		Assert.Contains(2, user.cleared_stages);
		Assert.Equal(moneyBefore + reward, user.data.money);

		// Every turn was logged: the second record is the drake's placement.
		BattleLog log = new BattleLog();
		new SaveDataCtroler<BattleLog>("BattleLog_" + battle.battle_id).Load(ref log);
		Assert.True(log.m_log.Count >= 7);
		Assert.Equal(drake.id.ToString(), log.m_log[1]["c"].ToString());
		Assert.Equal("2", log.m_log[1]["x"].ToString());
	}

	/// <summary>The units on the board: "x,y player:max hp/hp" each.</summary>
	static string Units(BattleMainScene scene)
	{
		List<string> units = new List<string>();
		for (int x = 0; x < 7; x++)
		{
			for (int y = 0; y < 3; y++)
			{
				GameUnitObject unit = scene.m_Square[x, y].m_unit;
				if (unit != null)
				{
					units.Add(x + "," + y + " " + unit.GetPlayer() + ":" + unit.GetMaxHp() + "/" + unit.GetHp());
				}
			}
		}
		return string.Join(" ", units.ToArray());
	}

	/// <summary>
	/// The user's deck 1 (one Red Drake at level 30: atk 80, hp 240, whose leader skill Dragon Pride adds 10% atk to
	/// dragons) and the battle quest/quest_start opens on stage 2 (whose enemy leader skill Stone Wall gives its base 20
	/// defence): the user moves first; the enemy has one Forest Healer (hp 160, atk 30 at its max) and, with 0 mana and
	/// 1 a turn, can only pay its cost 2 on its second turn; with no cards left it loses.
	/// </summary>
	BattleState OpenBattle(UserState user, out T_UserCardRecord drake)
	{
		drake = Server.AddCard(user, 1, 30);
		T_UserDeckRecord deck = new T_UserDeckRecord();
		deck.id = Server.State.next_user_deck_id++;
		deck.user_data_id = user.data.id;
		deck.deck_id = 1;
		deck.deck_name = "Deck 1";
		deck.user_card_id_1 = drake.id;
		user.decks.Add(deck);

		BattleState battle = Server.StartBattle(user, 2, 1, 0, "normal");
		battle.first_player = 0;
		battle.player_a = new BattleSide { life = 100, mana = 3, recaverMana = 2, recoverDeck = -1 };
		battle.player_b = new BattleSide { life = 100, mana = 0, recaverMana = 1, recoverDeck = 100 };
		battle.enemy_cards = new List<int> { 4 };
		return battle;
	}

	/// <summary>What the quest start leaves for the battle (QuestScene._StageStart), with the skip left on by the last battle.</summary>
	static void LeaveBattleWork(BattleState battle)
	{
		GameWork.BattleWork.m_isEnable = true;
		GameWork.BattleWork.m_battleType = 1;
		GameWork.BattleWork.m_battleID = (uint)battle.battle_id;
		GameWork.BattleWork.m_questStageID = battle.quest_stage_id;
		GameWork.BattleWork.m_useDeckID = battle.deck_id;
		GameWork.BattleWork.m_questType = battle.quest_type;
		GameWork.BattleWork.m_isSkip = true;
		GameWork.Save();
		SaveBattleLog.BattleLog.m_battleID = GameWork.BattleWork.m_battleID;
		SingletonMonoBehaviour<SaveBattleLog>.Instance.Clear();
		SingletonMonoBehaviour<SaveBattleLog>.Instance.Save();
	}

	// ---------------------------------------------------------------- rules

	[Fact]
	public void AUnitsAttackAreaGrowsWithRangeUpsToTheLongestAndARangeChangeReplacesIt()
	{
		BattleMainScene scene = Board();
		GameUnitObject drake = Unit(scene, 0, 2, 1, 1);
		Assert.Equal(new[] { "1_0" }, Cells(drake.GetAtkArea()));

		// Two range-ups of different skills add up (+3 +4 on range 2), but no area is longer than 8 (seven ahead).
		drake.GetGrantEffect().AddSkill(Skill(901, SKILL_TYPE.ATK_RANGE_UP, 0, 3));
		Assert.Equal(5, drake.GetAtkRangeID());
		drake.GetGrantEffect().AddSkill(Skill(902, SKILL_TYPE.ATK_RANGE_UP, 0, 4));
		Assert.Equal(8, drake.GetAtkRangeID());
		Assert.Equal(7, drake.GetAtkArea().data.Length);

		// A range change to the cross (area 9) replaces it, with its four cells and up to 99 targets.
		drake.GetGrantEffect().AddSkill(Skill(903, SKILL_TYPE.CHANGE_RANGE, 0, (int)ChangeRangeType.ACT_TO_ATK, 0, 9));
		Assert.Equal(new[] { "1_0", "0_1", "0_-1", "-1_0" }, Cells(drake.GetAtkArea()));
		Assert.Equal(99, drake.GetAtkArea().targetVal);
	}

	[Fact]
	public void DamageFollowsTribeKillersAndAntisAndASkillForOneLetter()
	{
		BattleMainScene scene = Board();
		// Killer of dragons +50%; anti of tribe 2 -25%.
		Ability(911, ABILLITY_TYPE.TRIBE_KILLER, 1, 500);
		Ability(912, ABILLITY_TYPE.TRIBE_ANTI, 10, 250);
		GameUnitObject guard = Unit(scene, 0, 2, 0, 2, 0, 911);		// tribe 2, atk 25
		GameUnitObject drake = Unit(scene, 1, 3, 0, 1);				// tribe 1 (dragon)
		GameUnitObject archer = Unit(scene, 1, 3, 1, 3);			// tribe 3
		GameUnitObject warded = Unit(scene, 1, 3, 2, 7, 0, 912);	// tribe 1 (dragon), anti tribe 2
		Assert.Equal(38, guard.GetAtk(drake));		// 25 * 1.5 = 37.5, rounded up
		Assert.Equal(25, guard.GetAtk(archer));
		Assert.Equal(32, guard.GetAtk(warded));		// 25 * 1.25 = 31.25

		// A skill raising the atk of allies with the red letter (aura 1) only: +50%.
		GameUnitObject red = Unit(scene, 0, 1, 1, 1);			// aura 1, atk 40
		GameUnitObject blue = Unit(scene, 0, 1, 2, 2);			// aura 2, atk 25
		Unit(scene, 0, 0, 1, 3, Skill(921, SKILL_TYPE.PARAM_UP, 14, 10, 500, 1));
		Assert.True(scene.ExecSkill(0, 1));
		Assert.Equal(60, red.GetAtk(archer));
		Assert.Equal(25, blue.GetAtk(archer));
	}

	[Fact]
	public void TheSampleMastersPowerUpAbilityAndFlameBreathRaiseTheAtk()
	{
		BattleMainScene scene = Board();
		// Power Up (ability 1, atk +10) is worked out as the user's cards are loaded.
		T_UserCardRecord card = new T_UserCardRecord { id = 1, user_data_id = 1, card_id = 1, prm_hp = 120, prm_atk = 40, ability_id_1 = 1 };
		SingletonMonoBehaviour<DB_T_UserCard>.Instance.Add(card);
		Assert.Equal("120 50", card.GetHp() + " " + card.GetAtk());

		// Flame Breath (skill 1, atk +2%) on a unit: 40 * 1.02 = 40.8, rounded up.
		GameUnitObject drake = Unit(scene, 0, 2, 0, 1);		// atk 40, int 20
		Assert.True(drake.GetGrantEffect().AddSkill(1));
		Assert.Equal("41 20", drake.GetAtk() + " " + drake.GetInt());
	}

	[Fact]
	public void BadStatesPoisonStunAndBlindEachDoTheirPartUntilTheyEnd()
	{
		BattleMainScene scene = Board();
		GameUnitObject drake = Unit(scene, 0, 2, 0, 1);		// hp 120, atk 40
		GameUnitObject archer = Unit(scene, 1, 3, 0, 3);	// hp 90

		// Poison (bad state 1) takes 1% of the max hp at each turn's update: 120 * 0.01 = 1.2, rounded up.
		drake.SetBadState(1);
		drake.UpdateTurn();
		Assert.Equal(118, drake.GetHp());
		// The next turn's poison adds to the number still shown, with no second number object.
		int numbers = Object.FindObjectsOfType<ImageNumber>().Length;
		drake.UpdateTurn();
		Assert.Equal(numbers, Object.FindObjectsOfType<ImageNumber>().Length);

		// Stun (2, one turn) stops attacks and moves; its term ends after both players' turns.
		drake.SetBadState(2);
		drake.moveEnable = true;
		Assert.False(drake.UnitAttack(archer, 0f));
		Assert.False(drake.moveEnable);
		drake.ResetTurn();
		Assert.False(drake.UnitAttack(archer, 0f));
		drake.ResetTurn();
		Assert.True(drake.moveEnable);

		// Blind: the attack is made but does no damage; cleared, the same attack hits for the atk.
		BadState(931, BAD_STATE_TYPE.BLIND);
		drake.SetBadState(931);
		Assert.True(drake.UnitAttack(archer, 0f));
		Until(() => drake.IsStateWaite());
		Assert.Equal(90, archer.GetHp());
		drake.GetGrantEffect().ClearBadState();
		Assert.True(drake.UnitAttack(archer, 0f));
		Until(() => drake.IsStateWaite());
		Assert.Equal(50, archer.GetHp());
	}

	[Fact]
	public void TheDeckIsRefilledFromTheDiscardsForLifeOnlyWhileLifeStaysAboveTheCost()
	{
		T_UserCardRecord a = new T_UserCardRecord { id = 1 };
		T_UserCardRecord b = new T_UserCardRecord { id = 2 };
		BattleMainScene.PlayerState player = new BattleMainScene.PlayerState(new List<T_UserCardRecord>());
		player.InitLife(100);
		player.m_recoverDeck = 40;
		Assert.False(player.IsEnableRecoveryDeckFromDust());	// nothing discarded

		player.m_dust.Add(a);
		player.m_dust.Add(b);
		Assert.True(player.IsEnableRecoveryDeckFromDust());
		player.RecoveryDeckFromDust();
		Assert.Equal(new[] { a, b }, player.m_deck.ToArray());
		Assert.Empty(player.m_dust);
		Assert.Equal(60, player.GetLife());

		// Once more at 40 life it would leave none: refused. -1 means the stage allows no refill at all.
		player.m_dust.Add(a);
		player.SubLife(20);
		Assert.False(player.IsEnableRecoveryDeckFromDust());
		player.SubLife(-100);
		Assert.Equal(100, player.GetLife());
		player.m_recoverDeck = -1;
		Assert.False(player.IsEnableRecoveryDeckFromDust());
	}

	[Fact]
	public void LeaderSkillsAtTheStartWorkOnTheSideTheyAreForAndOnlyAsTheirType()
	{
		LeaderScene scene = Leaders();
		Leader(951, LEADER_SKILL_TYPE.MANA_UP, 2);
		Leader(952, LEADER_SKILL_TYPE.DIRECT_ATTACK, 100);		// 10% of the other side's max life
		Leader(953, LEADER_SKILL_TYPE.BASE_HP_UP, 200);
		Leader(954, LEADER_SKILL_TYPE.RECOVER_DECK_UP, 200);
		Leader(955, LEADER_SKILL_TYPE.DROP_UP, 500);

		// "life/max mana+recovery deck-cost drop defence" of the user's side | the enemy's (whose stage allows no refill).
		// A card's skill (Dragon Pride), an unknown id, no friend and an empty slot change nothing at the start.
		Assert.Equal("1000/1000 3+2 150 10 0 | 1000/1000 3+2 -1 10 0", scene.Started(1, 0, 999, 0));
		// The user's leader and friend (Mana Spring) are for the user's side; the stage's attack hits the user's life.
		Assert.Equal("900/1000 5+3 150 10 0 | 1000/1000 3+2 -1 10 0", scene.Started(951, 3, 952, 0));
		// The life up refills to the new max before the enemy's attack takes 10% of it; the deck cost falls by 20%,
		// but the stage's -1 stays.
		Assert.Equal("1080/1200 3+2 120 10 0 | 1000/1000 3+2 -1 10 0", scene.Started(953, 954, 952, 954));
		// The user's attack hits the enemy; the friend's Stone Wall is the user's; two drop ups compound: 10, 15, 23.
		Assert.Equal("1000/1000 3+2 150 10 20 | 900/1000 3+2 -1 23 0", scene.Started(952, 2, 955, 955));
	}

	[Fact]
	public void LeaderSkillsOnACardsCreationRaiseTheCardsTheyNameOnTheSideTheyName()
	{
		LeaderScene scene = Leaders();
		Leader(961, LEADER_SKILL_TYPE.AURA_PARAM_UP, 1, 11, 500);			// own red letter: hp, atk +50%
		Leader(962, LEADER_SKILL_TYPE.IDENTITY_PARAM_UP, 0, 1, 1000);		// the card holding it: hp +100%
		Leader(963, LEADER_SKILL_TYPE.ENEMY_TRIBE_PARAM_UP, 1, 10, 500);	// the other side's dragons: atk +50%
		Leader(964, LEADER_SKILL_TYPE.CARD_GROUP_PARAM_UP, 1, 100, 1000);	// own group 1: mp +100%
		scene.Leaders(961, 962, 963, 964);

		// "hp atk mp int" of a card made for a side. Before the tutorial's deck step no leader skill touches a card.
		SingletonMonoBehaviour<DB_T_UserData>.Instance.GetMine().tuto_state = (int)TUTO_STATE.DECK_02 - 1;
		Assert.Equal("120 40 10 20", scene.Created(0, 1, 11));
		SingletonMonoBehaviour<DB_T_UserData>.Instance.GetMine().tuto_state = 255;
		// The user's Red Drake: the letter's +50%, then the stage's +50% of that atk.
		Assert.Equal("180 90 10 20", scene.Created(0, 1, 11));
		// The friend's own Stone Guard, not another one.
		Assert.Equal("300 25 5 10", scene.Created(0, 2, LeaderScene.FriendCardId));
		Assert.Equal("150 25 5 10", scene.Created(0, 2, 12));
		// The enemy's Red Drake: its own group's skill only.
		Assert.Equal("120 40 20 20", scene.Created(1, 1, 11));

		Leader(965, LEADER_SKILL_TYPE.IDENTITY_PARAM_UP, 3, 1000, 1000);	// every Wind Archer: int +100%
		Leader(966, LEADER_SKILL_TYPE.ENEMY_AURA_PARAM_UP, 100, 1, 500);	// the other side's letter 3: hp +50%
		scene.Leaders(965, 0, 966, 1);
		Assert.Equal("135 35 15 50", scene.Created(0, 3, 13));
		Assert.Equal("90 35 15 25", scene.Created(1, 3, 13));
		// The stage's Dragon Pride (+10%) is for the enemy's dragons.
		Assert.Equal("120 44 10 20", scene.Created(1, 1, 11));
		Assert.Equal("120 40 10 20", scene.Created(0, 1, 11));
	}

	/// <summary>The battle scene with what its leader skills read: the user (id 1) past the tutorial, and the header's numbers.</summary>
	LeaderScene Leaders()
	{
		LeaderScene scene = Board<LeaderScene>();
		T_UserDataRecord me = new T_UserDataRecord();
		me.id = 1;
		me.tuto_state = 255;
		SingletonMonoBehaviour<DB_T_UserData>.Instance.Add(me);
		SingletonMonoBehaviour<DB_T_UserData>.Instance.m_indexMine = me.id;
		scene.Numbers();
		return scene;
	}

	/// <summary>A leader skill record of the master table.</summary>
	static void Leader(int id, LEADER_SKILL_TYPE type, int param1, int param2 = 0, int param3 = 0)
	{
		M_LeaderSkillRecord skill = new M_LeaderSkillRecord();
		skill.id = id;
		skill.name = "Leader " + id;
		skill.effect_type_id = (int)type;
		skill.effect_param_1 = param1;
		skill.effect_param_2 = param2;
		skill.effect_param_3 = param3;
		SingletonMonoBehaviour<DB_M_LeaderSkill>.Instance.Add(skill);
	}

	/// <summary>The battle scene opened to its leader skills (protected in the game).</summary>
	class LeaderScene : BattleMainScene
	{
		public const int FriendCardId = 77;

		public void Numbers()
		{
			m_numStateLife = new[] { Number("Header/Left/LifeNum").GetComponent<ImageNumber>(), Number("Header/Right/LifeNum").GetComponent<ImageNumber>() };
			m_numStateMaxLife = new[] { Number("Header/Left/LifeNumMax").GetComponent<ImageNumber>(), Number("Header/Right/LifeNumMax").GetComponent<ImageNumber>() };
			m_numStateMana = new[] { Number("Header/Left/ManaNum").GetComponent<ImageNumber>(), Number("Header/Right/ManaNum").GetComponent<ImageNumber>() };
		}

		/// <summary>The user's deck 1 led by a card with the skill own; a friend card (none for 0); the stage's two.</summary>
		public void Leaders(int own, int friend, int stage1, int stage2)
		{
			T_UserDeckRecord deck = new T_UserDeckRecord();
			deck.id = 1;
			deck.user_data_id = 1;
			deck.deck_id = 1;
			deck.user_card_id_1 = 10;
			SingletonMonoBehaviour<DB_T_UserDeck>.Instance.Add(deck);
			T_UserCardRecord leader = new T_UserCardRecord();
			leader.id = 10;
			leader.user_data_id = 1;
			leader.card_id = 1;
			leader.leader_skill_id = own;
			SingletonMonoBehaviour<DB_T_UserCard>.Instance.Add(leader);
			m_useDeckID = 1;
			m_friendCard = null;
			if (friend != 0)
			{
				m_friendCard = new T_UserCardRecord();
				m_friendCard.id = FriendCardId;
				m_friendCard.user_data_id = 2;
				m_friendCard.card_id = 2;
				m_friendCard.leader_skill_id = friend;
			}
			m_stageRecord = new M_QuestStageRecord();
			m_stageRecord.leader_skill_id_1 = stage1;
			m_stageRecord.leader_skill_id_2 = stage2;
		}

		/// <summary>Both sides fresh (1000 life), the game start's leader skills run; the states, checked against the header.</summary>
		public string Started(int own, int friend, int stage1, int stage2)
		{
			Leaders(own, friend, stage1, stage2);
			for (int i = 0; i < 2; i++)
			{
				m_PlayerState[i] = new PlayerState(new List<T_UserCardRecord>());
				m_PlayerState[i].InitLife(1000);
				m_numStateLife[i].Setvalue(m_PlayerState[i].GetLife());
				m_numStateMaxLife[i].Setvalue(m_PlayerState[i].GetLifeMac());
				m_numStateMana[i].Setvalue(m_PlayerState[i].m_mana);
			}
			m_PlayerState[1].m_recoverDeck = -1;
			ExecLeaderSkillGameStartALL();
			string[] sides = new string[2];
			for (int i = 0; i < 2; i++)
			{
				PlayerState p = m_PlayerState[i];
				Assert.Equal(p.GetLife() + "/" + p.GetLifeMac() + " " + p.m_mana,
					m_numStateLife[i].GetNumber() + "/" + m_numStateMaxLife[i].GetNumber() + " " + m_numStateMana[i].GetNumber());
				sides[i] = p.GetLife() + "/" + p.GetLifeMac() + " " + p.m_mana + "+" + p.m_recaverMana + " " + p.m_recoverDeck + " " + p.m_drop + " " + p.m_defence;
			}
			return sides[0] + " | " + sides[1];
		}

		/// <summary>A card (at its master's level 1 parameters) made for a player, with the leader skills run on it.</summary>
		public string Created(int player, int cardId, int userCardId)
		{
			T_UserCardRecord card = LevelOne(cardId, userCardId);
			CardIconObject icon = ((GameObject)Instantiate(Resources.Load<GameObject>(GameDefine.RESOURCE_ROOT_COM + "Sprite/Card/CardIcon"))).GetComponent<CardIconObject>();
			icon.SetUserData(card);
			ExecLeaderSkillCardObjCreateAll(icon, player);
			return card.GetHp() + " " + card.GetAtk() + " " + card.GetMp() + " " + card.GetInt();
		}
	}

	/// <summary>
	/// The battle scene's object as its Awake leaves it (without its start), with an empty 7 x 3 board, both sides,
	/// and the master data.
	/// </summary>
	BattleMainScene Board()
	{
		return Board<BattleMainScene>();
	}

	T Board<T>() where T : BattleMainScene
	{
		WriteMasters();
		RegisterBattlePrefabs();
		// What every scene holds (as ScenePlayer gives it), and what the battle's Awake and units look up.
		Make("GUI/Canvas/FadeObject", typeof(Image));
		Make("GUI/Canvas/LoadingObject");
		Make("EventSystem", typeof(UnityEngine.EventSystems.EventSystem));
		Make("TextSkillCutinMess", typeof(Text));
		Make("TextSkillCutinName", typeof(Text));
		Make("3DSpaceUI");
		Make("BackScreen");
		Make("Main Camera", typeof(Camera), typeof(MainCamera));
		T scene = new GameObject("GameMainObject").AddComponent<T>();
		// Its own start and turns don't run here.
		scene.enabled = false;
		scene.m_Square = new BattleMainScene.GameSquare[7, 3];
		for (int x = 0; x < 7; x++)
		{
			for (int y = 0; y < 3; y++)
			{
				Make("Square/" + x + y + "/SkillMark", typeof(Image));
				Transform square = Make("Square/" + x + y, typeof(BoxCollider2D), typeof(Image)).transform;
				scene.m_Square[x, y] = new BattleMainScene.GameSquare(new Vector3(x, 0f, y), square);
			}
		}
		scene.m_PlayerState = new[]
		{
			new BattleMainScene.PlayerState(new List<T_UserCardRecord>()),
			new BattleMainScene.PlayerState(new List<T_UserCardRecord>()),
		};
		return scene;
	}

	/// <summary>A user card of a master card, at its level 1 parameters.</summary>
	static T_UserCardRecord LevelOne(int cardId, int id)
	{
		M_CardRecord m = SingletonMonoBehaviour<DB_M_Card>.Instance.Get(cardId);
		return new T_UserCardRecord { id = id, card_id = cardId, level = 1, prm_hp = m.prm_hp, prm_atk = m.prm_atk, prm_mp = m.prm_mp, prm_int = m.prm_int };
	}

	/// <summary>A unit of a player on a square, of a master card at its level 1 parameters, with a skill and abilities.</summary>
	static GameUnitObject Unit(BattleMainScene scene, int player, int x, int y, int cardId, int skillId = 0, int abilityId = 0)
	{
		T_UserCardRecord card = LevelOne(cardId, 100 + x * 10 + y);
		card.skill_id_1 = skillId;
		card.ability_id_1 = abilityId;
		GameObject go = new GameObject("Unit" + x + y);
		go.AddComponent<Animator>();
		GameUnitObject unit = go.AddComponent<GameUnitObject>();
		unit.Init(player, card);
		scene.m_Square[x, y].m_unit = unit;
		return unit;
	}

	/// <summary>A skill record of the master table (validity one turn).</summary>
	static int Skill(int id, SKILL_TYPE type, int range, int param1, int param2 = 0, int param3 = 0)
	{
		M_SkillRecord skill = new M_SkillRecord();
		skill.id = id;
		skill.base_skill = id;
		skill.name = "Skill " + id;
		skill.range_type_id = range;
		skill.effect_type_id = (int)type;
		skill.validity_term = 1;
		skill.effect_param_1 = param1;
		skill.effect_param_2 = param2;
		skill.effect_param_3 = param3;
		SingletonMonoBehaviour<DB_M_Skill>.Instance.Add(skill);
		return id;
	}

	static void Ability(int id, ABILLITY_TYPE type, int param1, int param2)
	{
		M_AbilityRecord ability = new M_AbilityRecord();
		ability.id = id;
		ability.base_ability_id = id;
		ability.effect_type_id = (int)type;
		ability.effect_param_1 = param1;
		ability.effect_param_2 = param2;
		SingletonMonoBehaviour<DB_M_Ability>.Instance.Add(ability);
	}

	static void BadState(int id, BAD_STATE_TYPE type)
	{
		M_BadStateRecord state = new M_BadStateRecord();
		state.id = id;
		state.effect_type_id = (int)type;
		state.effect_type_priority = 1;
		state.validity_term = 1;
		SingletonMonoBehaviour<DB_M_BadState>.Instance.Add(state);
	}

	static string[] Cells(AtkAreaWork area)
	{
		return Array.ConvertAll(area.data, cell => cell["x"] + "_" + cell["y"]);
	}

	// ---------------------------------------------------------------- user, scenes and prefabs

	/// <summary>Loads BattleMain and waits until its SceaneStart has built the board; touch: the object that asks for the touch ending the battle.</summary>
	static BattleMainScene StartBattleScene(out GameObject touch)
	{
		RegisterBattlePrefabs();
		LoadScene("BattleMain", BuildBattleScene);
		BattleMainScene scene = Object.FindObjectOfType<BattleMainScene>();
		touch = GameObject.Find("ImageTouch");
		// The scene file gives the script its digit sprites.
		scene.normalNumSprite = new Sprite[10];
		scene.warningNumSprite = new Sprite[10];
		Until(() => scene.m_Square != null && scene.m_PlayerState[0].m_have.Count > 0, 30f);
		return scene;
	}

	/// <summary>The objects of the battle scene's file that its code looks up.</summary>
	static void BuildBattleScene()
	{
		Make("TextSkillCutinMess", typeof(Text));
		Make("TextSkillCutinName", typeof(Text));
		foreach (string side in new[] { "Left", "Right" })
		{
			foreach (string num in new[] { "LifeNum", "LifeNumMax", "ManaNum" })
			{
				Number("MainConsole/Header/" + side + "/" + num);
			}
			Make("MainConsole/Header/" + side + "/LifeGauge_" + side[0], typeof(Image), typeof(ImageGauge));
		}
		foreach (string num in new[] { "DeckNum_L", "DeckNum_R", "DustNum_L", "DustNum_R", "TextTurnNum" })
		{
			Number("MainConsole/Header/MainWindow/" + num);
		}
		Make("MainConsole/Left/BtnReload/Image", typeof(Image));
		Make("MainConsole/Left/BtnReload", typeof(Image), typeof(Button));
		Number("MainConsole/Right/HandCard/num0");
		Make("MainConsole/Right/TextPassCount", typeof(Text));
		Make("MainConsole/HaveSpace/ScrollView/Content", typeof(RectTransform));
		Make("MainConsole/HaveSpace/ScrollView", typeof(ScrollRect));
		for (int x = 0; x < 7; x++)
		{
			for (int y = 0; y < 3; y++)
			{
				Make("MainConsole/Square/" + x + y + "/SkillMark", typeof(Image));
				Make("MainConsole/Square/" + x + y, typeof(BoxCollider2D), typeof(Image));
			}
		}
		Make("BtnModeChange/Image", typeof(Image));
		Make("MainConsole/CardInfoSelect", typeof(CardInfoSelect));
		Make("MainConsole/ExBotton/BtnAuto", typeof(Image));
		Make("MainConsole/ExBotton/BtnSkip", typeof(Image));
		foreach (string name in new[] { "View", "PopupRoot", "ImageTouch", "3D/Unit", "3D/Map", "EffectMana2", "MainLookTo", "3DSpaceUI", "BackScreen", "OverUI" })
		{
			Make(name);
		}
		Make("PurchaseDialog", typeof(PurchaseDialog));
		Make("Main Camera", typeof(Camera), typeof(MainCamera), typeof(BattleCamera));
		Make("Camera2D Pixel (720p)", typeof(Camera));
		Make("SquareFrame", typeof(Image), typeof(SquareFrame));
		Make("Tutorial", typeof(BattleTutorial));
		for (int i = 1; i <= 3; i++)
		{
			Make("Mask0" + i + "/CutImage", typeof(Image));
			Make("Mask0" + i, typeof(Image), typeof(Mask), typeof(BattleCutIn));
		}
	}

	/// <summary>The objects BattleResultScene's Awake looks up.</summary>
	static void BuildResultScene()
	{
		// Not Make: the loading screen has a "Title" of its own.
		new GameObject("Title");
		foreach (string name in new[] { "BG", "DungeonName", "Money", "LevelUp", "Friend", "Popup" })
		{
			Make(name);
		}
		Make("TouchIcon", typeof(Image));
		Make("Exp/GaugeNextPoint", typeof(Image));
		Number("Exp/NumImageRank");
		Make("Exp/TextNextPoint/Text", typeof(Text));
		Make("Exp/TextNextPoint", typeof(TextDrumRoll));
		Make("RankUpTitle", typeof(RectTransform));
		Make("FavExp", typeof(RectTransform));
	}

	/// <summary>The prefabs the battle loads: effects, models, cards, the unit's numbers.</summary>
	static void RegisterBattlePrefabs()
	{
		const string COM = GameDefine.RESOURCE_ROOT_COM;
		foreach (string anime in new[] { "effect0000", "effect0001", "effect0002", "effect0003", "effect0004", "effect0005", "effect0007", "skill_cutin_00" })
		{
			Prefab(COM + "SpriteAnime/" + anime, typeof(Script_SpriteStudio_PartsRoot));
		}
		for (int tribe = 1; tribe <= 8; tribe++)
		{
			Prefab(COM + string.Format("Model/Char/ch{0:D3}_000", tribe), typeof(Animator));
			Prefab(COM + string.Format("Model/Char/ch{0:D3}_000_r", tribe), typeof(Animator));
		}
		foreach (string model in new[] { "Model/Map/map_001", "Model/Base/base_001", "Model/Base/base_002" })
		{
			Prefab(COM + model);
		}
		CardIcon(Prefab(COM + "Sprite/Card/CardIcon"), "");
		CardIcon(Prefab(COM + "Sprite/Card/Card"), "", typeof(CardObject));
		GameObject param = Prefab(COM + "Sprite/Battle/UnitParam");
		Number(param, "HpNum");
		Number(param, "PointNum");
		param.AddComponent<UnitParam>();
		foreach (string color in new[] { "Red", "Green" })
		{
			Number(Prefab(COM + "Sprite/Battle/BattleNumber" + color), "Num");
		}
	}
}
