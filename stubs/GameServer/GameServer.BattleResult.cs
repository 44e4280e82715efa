// Stand-in for the game's server: the tutorial's scripted first battle (battle/tuto, BattleMainTutoScene) and the
// stories a quest end opens (the "adv" of quest/qeust_end's stage_clear, GameServer.Battle.cs, read by BattleResultScene).
// Rules of this stand-in: the tutorial battle is on the first stage of the master data, the user moves first, both
// bases have the user's base_hp and a reload costs TUTO_RELOAD_LIFE; the user plays TUTO_PLAYER_CARDS (as cards of the
// user, at level 1, numbered from 1, each with the skill TUTO_PLAYER_SKILL) and the enemy TUTO_ENEMY_CARDS at their max:
// the card ids the scene's script draws (master cards 34, 50, 71, 101 and 117 are there for it). A won stage opens the
// stories played after it (m_quest_adv play_type BATTLE_END, play_param_1 the stage) that the user has not played.
using System;
using System.Collections.Generic;

namespace GameServerStandIn
{
	public partial class GameServer
	{
		/// <summary>The user's cards of the tutorial battle, the skill each has (the guide has the user use one), and the enemy's cards.</summary>
		public static readonly int[] TUTO_PLAYER_CARDS = { 1, 117, 71, 34 };
		public const int TUTO_PLAYER_SKILL = 5;
		public static readonly int[] TUTO_ENEMY_CARDS = { 1, 50, 101 };
		/// <summary>The base's life a deck reload costs in the tutorial (the guide has the user reload once).</summary>
		public const int TUTO_RELOAD_LIFE = 10;

		/// <summary>battle/tuto: Game, PlayerA, PlayerB, PlayerDeck, EnemyDeck and FriendCard (none) of the tutorial battle.</summary>
		[Route("api/battle/tuto")]
		private Reply BattleTuto(Request req)
		{
			if (req.User == null)
			{
				return SessionError();
			}
			UserState user = req.User;
			List<object> playerDeck = new List<object>();
			for (int i = 0; i < TUTO_PLAYER_CARDS.Length; i++)
			{
				M_CardRecord m = MasterCard(TUTO_PLAYER_CARDS[i]);
				T_UserCardRecord card = new T_UserCardRecord();
				card.id = i + 1;
				card.user_data_id = user.data.id;
				card.card_id = m.id;
				card.level = 1;
				card.prm_hp = m.prm_hp;
				card.prm_atk = m.prm_atk;
				card.prm_mp = m.prm_mp;
				card.prm_int = m.prm_int;
				card.leader_skill_id = m.leader_skill_id;
				card.skill_id_1 = TUTO_PLAYER_SKILL;
				card.image_number = 1;
				playerDeck.Add(ToMap(card));
			}
			List<object> enemyDeck = new List<object>();
			foreach (int cardId in TUTO_ENEMY_CARDS)
			{
				enemyDeck.Add(ToMap(EnemyCard(cardId)));
			}
			BattleSide side = new BattleSide();
			side.life = user.data.base_hp;
			side.recoverDeck = TUTO_RELOAD_LIFE;
			return Answer(Map(
				"Game", Map("quest_stage_id", ReadMaster<M_QuestStageRecord>("m_quest_stage")[0].id, "first_player", 0),
				"PlayerA", ToMap(side),
				"PlayerB", ToMap(side),
				"PlayerDeck", playerDeck,
				"EnemyDeck", enemyDeck,
				"FriendCard", null));
		}

		/// <summary>The stories a win of the stage opens, as the user's story records (unreleased).</summary>
		private List<object> StoriesOpenedBy(UserState user, int stageId)
		{
			List<object> stories = new List<object>();
			foreach (M_QuestAdvRecord adv in ReadMaster<M_QuestAdvRecord>("m_quest_adv"))
			{
				if (adv.play_type == (int)PLAY_TYPE.BATTLE_END && adv.play_param_1 == stageId && !user.played_stories.Contains(adv.id))
				{
					stories.Add(Map("id", adv.id, "user_data_id", user.data.id, "quest_adv_id", adv.id, "released", 0, "played", 0, "insert_date", 0, "update_date", 0));
				}
			}
			return stories;
		}
	}
}
