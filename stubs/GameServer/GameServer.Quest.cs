// Stand-in for the game's server: the quest select (quest/get_quest_data), the AP recovery with a coin
// (user/use_coin_recover) and the quest start (quest/quest_start), read by QuestScene.
// Rules of this stand-in: the stages open in the order of the master data m_quest_stage: the first one, then each
// one whose previous stage the user has won (UserState.cleared_stages, GameServer.Battle.cs); a dungeon or an area
// is open when one of its stages is. AP (vital) comes back by one every VITAL_SECONDS below vital_max, as
// T_UserDataRecord.GetVital counts it; a coin adds vital_max to it; a quest start spends the stage's need_cost.
// Helpers offered are the user's friends, then other users, each with a leader card (slot 1 of its first deck).
// A story not yet played (UserState.played_stories, GameServer.Story.cs) is answered unreleased: QuestScene plays it
// when its area, dungeon or stage is chosen.
using System;
using System.Collections.Generic;

namespace GameServerStandIn
{
	public partial class GameServer
	{
		public const int VITAL_SECONDS = 300;
		/// <summary>Helpers offered at most.</summary>
		public const int QUEST_FRIEND_MAX = 10;
		/// <summary>Friend points shown for a helper who is a friend, and for one who isn't.</summary>
		public const int FRIEND_POINT = 10;
		public const int OTHER_POINT = 5;

		/// <summary>The user's AP now, with what came back since last_vital_update (as T_UserDataRecord.GetVital).</summary>
		public static int CurrentVital(T_UserDataRecord data)
		{
			if (data.vital >= data.vital_max)
			{
				return data.vital;
			}
			return Math.Min(data.vital + (Now() - data.last_vital_update) / VITAL_SECONDS, data.vital_max);
		}

		/// <summary>Sets the AP, keeping the time already run towards the next point while it stays below the max.</summary>
		private static void SetVital(T_UserDataRecord data, int vital)
		{
			int now = Now();
			if (data.vital < data.vital_max && CurrentVital(data) < data.vital_max)
			{
				data.last_vital_update = now - (now - data.last_vital_update) % VITAL_SECONDS;
			}
			else
			{
				data.last_vital_update = now;
			}
			data.vital = vital;
			data.update_date = now;
		}

		/// <summary>The stages open to the user, in the master's order.</summary>
		public List<M_QuestStageRecord> OpenStages(UserState user)
		{
			List<M_QuestStageRecord> stages = ReadMaster<M_QuestStageRecord>("m_quest_stage");
			List<M_QuestStageRecord> open = new List<M_QuestStageRecord>();
			for (int i = 0; i < stages.Count; i++)
			{
				if (i == 0 || user.cleared_stages.Contains(stages[i - 1].id) || user.cleared_stages.Contains(stages[i].id))
				{
					open.Add(stages[i]);
				}
			}
			return open;
		}

		/// <summary>The ids of the dungeons and of the areas open to the user (those of an open stage), in the order of the open stages.</summary>
		private void OpenDungeonsAndAreas(UserState user, out List<int> dungeonIds, out List<int> areaIds)
		{
			List<M_QuestDungeonRecord> dungeons = ReadMaster<M_QuestDungeonRecord>("m_quest_dungeon");
			dungeonIds = new List<int>();
			areaIds = new List<int>();
			foreach (M_QuestStageRecord stage in OpenStages(user))
			{
				M_QuestDungeonRecord dungeon = dungeons.Find(d => d.id == stage.dungeon_id);
				if (dungeon != null && !dungeonIds.Contains(dungeon.id))
				{
					dungeonIds.Add(dungeon.id);
					if (!areaIds.Contains(dungeon.area_id))
					{
						areaIds.Add(dungeon.area_id);
					}
				}
			}
		}

		/// <summary>
		/// get_opend_area / get_opend_dungeon / get_opend_stage: the user's open ones; get_quest_friend: the helpers;
		/// get_user_deck: {deck, card}; get_story_oepn: the stories; quest_event: the event pages (none kept here).
		/// </summary>
		[Route("api/quest/get_quest_data")]
		private Reply QuestGetQuestData(Request req)
		{
			UserState user = req.User;
			if (user == null)
			{
				return SessionError();
			}
			List<object> stageList = new List<object>();
			foreach (M_QuestStageRecord stage in OpenStages(user))
			{
				stageList.Add(Map("id", stage.id, "user_data_id", user.data.id, "stage_id", stage.id, "is_clear", user.cleared_stages.Contains(stage.id) ? 1 : 0,
					"reward_get_1", 0, "reward_get_2", 0, "reward_get_3", 0, "reward_get_4", 0, "reward_get_5", 0,
					"start_date", 0, "end_date", 0, "insert_date", 0, "update_date", 0));
			}
			List<int> dungeonIds;
			List<int> areaIds;
			OpenDungeonsAndAreas(user, out dungeonIds, out areaIds);
			List<object> dungeonList = new List<object>();
			foreach (int id in dungeonIds)
			{
				dungeonList.Add(Map("id", id, "user_data_id", user.data.id, "dungeon_id", id, "is_clear", 0, "start_date", 0, "end_date", 0, "insert_date", 0, "update_date", 0));
			}
			List<object> areaList = new List<object>();
			foreach (int id in areaIds)
			{
				areaList.Add(Map("id", id, "user_data_id", user.data.id, "area_id", id, "is_clear", 0, "start_date", 0, "end_date", 0, "insert_date", 0, "update_date", 0));
			}

			List<object> decks = new List<object>();
			foreach (T_UserDeckRecord deck in Decks(user))
			{
				decks.Add(ToMap(deck));
			}
			List<object> cards = new List<object>();
			foreach (T_UserCardRecord card in user.cards)
			{
				cards.Add(ToMap(card));
			}

			// Every story, released and played once the user has played it to its end (story/set_played).
			List<object> stories = new List<object>();
			foreach (M_QuestAdvRecord adv in ReadMaster<M_QuestAdvRecord>("m_quest_adv"))
			{
				int played = user.played_stories.Contains(adv.id) ? 1 : 0;
				stories.Add(Map("id", adv.id, "user_data_id", user.data.id, "quest_adv_id", adv.id, "released", played, "played", played, "insert_date", 0, "update_date", 0));
			}

			return Answer(Map(
				"get_opend_area", areaList,
				"get_opend_dungeon", dungeonList,
				"get_opend_stage", stageList,
				"get_quest_friend", QuestFriends(user),
				"get_user_deck", Map("deck", decks, "card", cards),
				"get_story_oepn", stories,
				"quest_event", new List<object>()));
		}

		/// <summary>The helpers offered: the user's friends first, then other users; only those with a leader card.</summary>
		private List<UserState> QuestHelpers(UserState user)
		{
			List<UserState> candidates = new List<UserState>();
			foreach (int id in user.friend_ids)
			{
				UserState friend = State.FindUser(id);
				if (friend != null)
				{
					candidates.Add(friend);
				}
			}
			candidates.AddRange(State.users.FindAll(u => u != user && !user.friend_ids.Contains(u.data.id)));
			List<UserState> helpers = candidates.FindAll(u => LeaderOf(u) != null);
			return helpers.GetRange(0, Math.Min(helpers.Count, QUEST_FRIEND_MAX));
		}

		/// <summary>Slot 1 of the user's first deck, or null.</summary>
		private static T_UserCardRecord LeaderOf(UserState user)
		{
			return user.decks.Count == 0 ? null : user.FindCard(user.decks[0].user_card_id_1);
		}

		/// <summary>get_quest_friend: {user_data, leader_card, is_friend, fr_pt} of each helper.</summary>
		private List<object> QuestFriends(UserState user)
		{
			List<object> list = new List<object>();
			foreach (UserState helper in QuestHelpers(user))
			{
				bool isFriend = user.friend_ids.Contains(helper.data.id);
				list.Add(Map("user_data", ToMap(helper.data), "leader_card", ToMap(LeaderOf(helper)), "is_friend", isFriend ? 1 : 0, "fr_pt", isFriend ? FRIEND_POINT : OTHER_POINT));
			}
			return list;
		}

		/// <summary>One coin (free ones first) adds vital_max to the AP: state OK with user_data; state NG without a coin.</summary>
		[Route("api/user/use_coin_recover")]
		private Reply UserUseCoinRecover(Request req)
		{
			UserState user = req.User;
			if (user == null)
			{
				return SessionError();
			}
			if (user.data.coin + user.data.pay_coin < 1)
			{
				return Answer(Map("state", "NG"));
			}
			user.data.UseCoin(1);
			SetVital(user.data, CurrentVital(user.data) + user.data.vital_max);
			return Answer(Map("state", "OK", "user_data", ToMap(user.data)));
		}

		/// <summary>
		/// quest/quest_start/stage id/deck id/helper user id/quest type: opens the battle (StartBattle) and spends the
		/// stage's AP; status NG for a stage not open, a deck without a leader, a helper not offered, or too little AP.
		/// </summary>
		[Route("api/quest/quest_start/*/*/*/*")]
		private Reply QuestStart(Request req)
		{
			UserState user = req.User;
			if (user == null)
			{
				return SessionError();
			}
			int stageId = IntArg(req, 3);
			int deckId = IntArg(req, 4);
			int friendId = IntArg(req, 5);
			M_QuestStageRecord stage = OpenStages(user).Find(s => s.id == stageId);
			T_UserDeckRecord deck = Decks(user).Find(d => d.deck_id == deckId);
			bool helperOk = friendId == 0 || QuestHelpers(user).Exists(h => h.data.id == friendId);
			if (stage == null || deck == null || user.FindCard(deck.user_card_id_1) == null || !helperOk || CurrentVital(user.data) < stage.need_cost)
			{
				return Answer(Map("status", "NG"));
			}
			SetVital(user.data, CurrentVital(user.data) - stage.need_cost);
			user.data.last_deck_id = deckId;
			BattleState battle = StartBattle(user, stageId, deckId, friendId, Arg(req, 6));
			return Answer(Map("status", "OK", "battle_id", battle.battle_id));
		}
	}
}
