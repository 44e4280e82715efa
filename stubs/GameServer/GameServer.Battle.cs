// Stand-in for the game's server: the running battle (battle/conti, colosseum/conti) and the quest end (quest/qeust_end).
// StartBattle opens a battle for a user (quest/quest_start and colosseum/start_battle call it): it keeps the stage, the
// deck, the helper, both sides' starting values, the enemy deck and what a win gives; the conti paths answer it (the
// battle scene builds both sides from it, and resumes from its own log when the battle id is the one it kept), and the
// quest end closes it, records a win and gives its rewards.
// Rules of this stand-in: the enemy deck is ENEMY_DECK_SIZE cards of the master data in turn, at their max parameters;
// a stage gives 10 * need_cost exp and 50 * need_cost money and drops 10 * need_cost money; the user's exp counts
// within its level, which needs NeedExp(level) (GameServer.Home.cs); each level up adds 10 to base_hp and refills vital.
using System;
using System.Collections.Generic;

namespace GameServerStandIn
{
	public partial class ServerState
	{
		public int next_battle_id = 1;
	}

	public partial class UserState
	{
		/// <summary>The battle running, null when none.</summary>
		public BattleState battle;
		/// <summary>The stages won at least once.</summary>
		public List<int> cleared_stages = new List<int>();
		/// <summary>Items won in battles (drops of REWARD_TYPE.ITEM).</summary>
		public List<ItemCount> reward_items = new List<ItemCount>();
	}

	/// <summary>A side's starting values, under the names BattleMainScene reads from PlayerA / PlayerB.</summary>
	public class BattleSide
	{
		public int life;
		public int mana = 3;
		public int def;
		public int recaverMana = 2;
		/// <summary>The life a deck reload costs; -1: no reload.</summary>
		public int recoverDeck = 150;
	}

	/// <summary>A drop of the quest end (BattleStageRewardRecord.REWARD_TYPE and its card id, money, or item id).</summary>
	public class BattleReward
	{
		public int type;
		public int value;
	}

	public class BattleState
	{
		public int battle_id;
		/// <summary>1: quest, 2: colosseum (GameWork.BattleWork.m_battleType).</summary>
		public int battle_type = 1;
		public int quest_stage_id;
		public int deck_id;
		public string quest_type = "normal";
		public int friend_user_id;
		/// <summary>0: the user moves first, 1: the enemy.</summary>
		public int first_player;
		/// <summary>JSON of the traps ({"type":"RandTrap","count":"1","0":"x,y,bad state id"}), empty for none.</summary>
		public string gimmick_param = string.Empty;
		public BattleSide player_a = new BattleSide();
		public BattleSide player_b = new BattleSide();
		/// <summary>Master card ids of the enemy's deck.</summary>
		public List<int> enemy_cards = new List<int>();
		public int exp;
		public int point;
		public List<BattleReward> drops = new List<BattleReward>();
	}

	public partial class GameServer
	{
		public const int ENEMY_DECK_SIZE = 10;

		/// <summary>Opens a battle for the user (replacing any running one) with the stand-in's rules; the caller may change it before the battle scene reads it.</summary>
		public BattleState StartBattle(UserState user, int stageId, int deckId, int friendUserId, string questType, int battleType = 1)
		{
			M_QuestStageRecord stage = ReadMaster<M_QuestStageRecord>("m_quest_stage").Find(s => s.id == stageId);
			int cost = stage != null ? stage.need_cost : 1;
			BattleState battle = new BattleState();
			battle.battle_id = State.next_battle_id++;
			battle.battle_type = battleType;
			battle.quest_stage_id = stageId;
			battle.deck_id = deckId;
			battle.friend_user_id = friendUserId;
			battle.quest_type = questType;
			battle.first_player = m_random.Next(2);
			battle.player_a.life = user.data.base_hp;
			battle.player_b.life = user.data.base_hp;
			List<M_CardRecord> cards = ReadMaster<M_CardRecord>("m_card");
			for (int i = 0; i < ENEMY_DECK_SIZE && cards.Count > 0; i++)
			{
				battle.enemy_cards.Add(cards[i % cards.Count].id);
			}
			battle.exp = 10 * cost;
			battle.point = 50 * cost;
			battle.drops.Add(new BattleReward { type = (int)BattleStageRewardRecord.REWARD_TYPE.MONEY, value = 10 * cost });
			user.battle = battle;
			return battle;
		}

		/// <summary>battle/conti/quest type: the quest battle that runs.</summary>
		[Route("api/battle/conti")]
		[Route("api/battle/conti/*")]
		private Reply BattleConti(Request req)
		{
			return Conti(req, 1);
		}

		/// <summary>colosseum/conti: the colosseum battle that runs.</summary>
		[Route("api/colosseum/conti")]
		private Reply ColosseumConti(Request req)
		{
			return Conti(req, 2);
		}

		/// <summary>Game, PlayerA, PlayerB, EnemyDeck and FriendCard of the running battle; an empty answer when there is none (the scene can't go on).</summary>
		private Reply Conti(Request req, int battleType)
		{
			if (req.User == null)
			{
				return SessionError();
			}
			BattleState battle = req.User.battle;
			if (battle == null || battle.battle_type != battleType)
			{
				return Answer(Map());
			}
			List<object> enemy = new List<object>();
			foreach (int cardId in battle.enemy_cards)
			{
				enemy.Add(ToMap(EnemyCard(cardId)));
			}
			return Answer(Map(
				"Game", Map(
					"battle_id", battle.battle_id,
					"quest_stage_id", battle.quest_stage_id,
					"deck_id", battle.deck_id,
					"first_player", battle.first_player,
					"gimmick_param", battle.gimmick_param),
				"PlayerA", ToMap(battle.player_a),
				"PlayerB", ToMap(battle.player_b),
				"EnemyDeck", enemy,
				"FriendCard", FriendCard(req.User, battle)));
		}

		/// <summary>An enemy's card of the master data at its max parameters (the scene numbers the enemy's cards itself).</summary>
		private T_UserCardRecord EnemyCard(int cardId)
		{
			M_CardRecord m = MasterCard(cardId);
			T_UserCardRecord card = new T_UserCardRecord();
			card.card_id = cardId;
			card.level = m.max_level;
			card.prm_hp = m.prm_hp_max;
			card.prm_atk = m.prm_atk_max;
			card.prm_mp = m.prm_mp_max;
			card.prm_int = m.prm_int_max;
			card.leader_skill_id = m.leader_skill_id;
			card.image_number = 1;
			return card;
		}

		/// <summary>The helper's leader card (slot 1 of its first deck) with is_friend, or null without a helper.</summary>
		private Dictionary<string, object> FriendCard(UserState user, BattleState battle)
		{
			UserState friend = State.FindUser(battle.friend_user_id);
			if (friend == null || friend.decks.Count == 0 || friend.FindCard(friend.decks[0].user_card_id_1) == null)
			{
				return null;
			}
			Dictionary<string, object> card = ToMap(friend.FindCard(friend.decks[0].user_card_id_1));
			card["is_friend"] = user.friend_ids.Contains(friend.data.id);
			return card;
		}

		/// <summary>
		/// The end of the running battle, sent encrypted in "data" (win 1: won, 2: lost; turn, battle_id, stage_id,
		/// use_coin, quest_type). ret 0 when it is not the running battle; a win gives the exp, money and drops and
		/// records the stage, answering the areas and dungeons that this opens (OpenDungeonsAndAreas before and after);
		/// the coins of continues are spent either way.
		/// </summary>
		[Route("api/quest/qeust_end")]
		private Reply QuestEnd(Request req)
		{
			Dictionary<string, object> sent = req.EncryptedMap("data");
			if (req.User == null || sent == null)
			{
				return SessionError();
			}
			UserState user = req.User;
			BattleState battle = user.battle;
			if (battle == null || Convert.ToInt32(sent["battle_id"]) != battle.battle_id || Convert.ToInt32(sent["stage_id"]) != battle.quest_stage_id)
			{
				return Answer(Map("battle_result", Map("ret", 0), "stage_clear", null, "user_data", ToMap(user.data)));
			}
			user.battle = null;
			user.data.UseCoin(Convert.ToInt32(sent["use_coin"]));
			if (Convert.ToInt32(sent["win"]) != 1)
			{
				return Answer(Map("battle_result", Map("ret", 2), "stage_clear", null, "user_data", ToMap(user.data)));
			}

			int oldLevel = user.data.level;
			int startRate = 1000 * user.data.exp / NeedExp(user.data.level);
			List<object> gauge = new List<object>();
			int left = battle.exp;
			do
			{
				int need = NeedExp(user.data.level);
				int into = user.data.exp;
				int gain = Math.Min(left, need - into);
				user.data.exp += gain;
				left -= gain;
				gauge.Add(Map("goal_rate", 1000 * (into + gain) / need, "exp_start", need - into, "exp_goal", need - into - gain));
				if (into + gain == need)
				{
					user.data.exp = 0;
					user.data.level++;
					user.data.base_hp += 10;
					user.data.vital = user.data.vital_max;
				}
			}
			while (left > 0);
			user.data.money += battle.point;

			List<object> drops = new List<object>();
			foreach (BattleReward drop in battle.drops)
			{
				GiveReward(user, drop);
				drops.Add(ToMap(drop));
			}
			List<int> dungeonsBefore, areasBefore, dungeonsAfter, areasAfter;
			OpenDungeonsAndAreas(user, out dungeonsBefore, out areasBefore);
			if (!user.cleared_stages.Contains(battle.quest_stage_id))
			{
				user.cleared_stages.Add(battle.quest_stage_id);
			}
			OpenDungeonsAndAreas(user, out dungeonsAfter, out areasAfter);

			Dictionary<string, object> result = Map("ret", 1, "exp", battle.exp, "point", battle.point, "name", DungeonName(battle.quest_stage_id), "drop", drops);
			UserState friend = State.FindUser(battle.friend_user_id);
			if (friend != null && !user.friend_ids.Contains(friend.data.id) && FriendCard(user, battle) != null)
			{
				result["friend"] = Map("user", ToMap(friend.data), "card", ToMap(friend.FindCard(friend.decks[0].user_card_id_1)));
			}
			int needNow = NeedExp(user.data.level);
			int intoNow = user.data.exp;
			return Answer(Map(
				"battle_result", result,
				"stage_clear", Map(
					"is_level_up", user.data.level > oldLevel ? 1 : 0,
					"new_user_data", ToMap(user.data),
					"adv", StoriesOpenedBy(user, battle.quest_stage_id),
					"new_area", areasAfter.FindAll(id => !areasBefore.Contains(id)).ConvertAll(id => (object)id),
					"new_dungeon", dungeonsAfter.FindAll(id => !dungeonsBefore.Contains(id)).ConvertAll(id => (object)id),
					"get_reward", new List<object>(),
					"base_hp_up_mess", user.data.level > oldLevel ? "拠点耐久力が" + (10 * (user.data.level - oldLevel)) + "上がりました" : string.Empty,
					"next_exp", needNow - intoNow,
					"gauge_param", gauge,
					"start_rate", startRate),
				"next_exp", Map("now_exp", intoNow, "needExp", needNow)));
		}

		private void GiveReward(UserState user, BattleReward drop)
		{
			switch ((BattleStageRewardRecord.REWARD_TYPE)drop.type)
			{
			case BattleStageRewardRecord.REWARD_TYPE.CARD:
				AddCard(user, drop.value);
				break;
			case BattleStageRewardRecord.REWARD_TYPE.MONEY:
				user.data.money += drop.value;
				break;
			case BattleStageRewardRecord.REWARD_TYPE.LEVELCAP:
				AddItem(user.levelcap_items, drop.value);
				break;
			case BattleStageRewardRecord.REWARD_TYPE.ITEM:
				AddItem(user.reward_items, drop.value);
				break;
			}
		}

		private static void AddItem(List<ItemCount> items, int itemId)
		{
			ItemCount item = items.Find(i => i.item_id == itemId);
			if (item == null)
			{
				item = new ItemCount { item_id = itemId };
				items.Add(item);
			}
			item.num++;
		}

		private string DungeonName(int stageId)
		{
			M_QuestStageRecord stage = ReadMaster<M_QuestStageRecord>("m_quest_stage").Find(s => s.id == stageId);
			M_QuestDungeonRecord dungeon = stage == null ? null : ReadMaster<M_QuestDungeonRecord>("m_quest_dungeon").Find(d => d.id == stage.dungeon_id);
			return dungeon != null ? dungeon.name : string.Empty;
		}
	}
}
