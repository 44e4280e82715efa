// Stand-in for the game's server: the card screens' paths (lock, sell, fusion and its preview, level cap, collection).
// Rules of this stand-in: reaching level L takes TotalExp(L) = 50 * L * (L - 1) exp; a material gives
// 100 * rarity + 20 * (level - 1) exp, half as much again when its tribe is the base card's ("big_cat");
// a fusion costs 100 * base level per material; a card sells for 100 * rarity + 10 * (level - 1);
// a card's parameters grow evenly from the master's values at level 1 to its max values at max_level.
using System;
using System.Collections.Generic;

namespace GameServerStandIn
{
	public partial class UserState
	{
		/// <summary>Level cap items owned (item/levelcap_item).</summary>
		public List<ItemCount> levelcap_items = new List<ItemCount>();
		/// <summary>Every base card the user has had (card/get_collection).</summary>
		public List<CollectionEntry> collection = new List<CollectionEntry>();

		public int ItemNum(int itemId)
		{
			ItemCount item = levelcap_items.Find(i => i.item_id == itemId);
			return item == null ? 0 : item.num;
		}
	}

	public class ItemCount
	{
		public int item_id;
		public int num;
	}

	public class CollectionEntry
	{
		/// <summary>The master card's base_card_id.</summary>
		public int card_id;
		public int levelcap_step;
		/// <summary>A card of it reached its master max_level: its reward can be received.</summary>
		public bool max_level;
		public bool rewarded;
	}

	public partial class GameServer
	{
		/// <summary>Coins a collection reward gives.</summary>
		public const int COLLECTION_REWARD_COIN = 5;

		// The level cap's money, by current step then rarity - 1, as CardCatScene shows it.
		private static readonly int[][] LEVELCAP_MONEY = { new int[] { 1000, 2000, 3000, 4000, 5000 }, new int[] { 6000, 7000, 8000, 9000, 10000 } };

		private List<M_CardLevelcapRecord> m_levelcaps;

		private M_CardLevelcapRecord Levelcap(int cardId, int step)
		{
			if (m_levelcaps == null)
			{
				m_levelcaps = ReadMaster<M_CardLevelcapRecord>("m_card_levelcap");
			}
			return m_levelcaps.Find(r => r.card_id == cardId && r.levelcap_step == step);
		}

		public static int TotalExp(int level)
		{
			return 50 * level * (level - 1);
		}

		/// <summary>The highest level a card can reach at its level cap step.</summary>
		private int MaxLevel(T_UserCardRecord card)
		{
			M_CardLevelcapRecord cap = card.levelcap_step > 0 ? Levelcap(card.card_id, card.levelcap_step) : null;
			return cap != null ? cap.max_level : MasterCard(card.card_id).max_level;
		}

		/// <summary>Sets a card's level, exp and parameters, and notes it in the user's collection.</summary>
		private void SetLevel(UserState user, T_UserCardRecord card, int level, int exp)
		{
			M_CardRecord m = MasterCard(card.card_id);
			card.level = level;
			card.exp = exp;
			int span = Math.Max(1, m.max_level - 1);
			card.prm_hp = m.prm_hp + (m.prm_hp_max - m.prm_hp) * (level - 1) / span;
			card.prm_atk = m.prm_atk + (m.prm_atk_max - m.prm_atk) * (level - 1) / span;
			card.prm_mp = m.prm_mp + (m.prm_mp_max - m.prm_mp) * (level - 1) / span;
			card.prm_int = m.prm_int + (m.prm_int_max - m.prm_int) * (level - 1) / span;
			card.update_date = Now();

			CollectionEntry entry = user.collection.Find(c => c.card_id == m.base_card_id);
			if (entry == null)
			{
				entry = new CollectionEntry();
				entry.card_id = m.base_card_id;
				user.collection.Add(entry);
			}
			entry.levelcap_step = Math.Max(entry.levelcap_step, card.levelcap_step);
			entry.max_level |= level >= m.max_level;
		}

		public static int SellMoney(M_CardRecord master, T_UserCardRecord card)
		{
			return 100 * master.rarity + 10 * (card.level - 1);
		}

		/// <summary>The cards of an id list "5_9_12" (0s skipped); null when one is not the user's.</summary>
		private static List<T_UserCardRecord> Cards(UserState user, string ids)
		{
			List<T_UserCardRecord> cards = new List<T_UserCardRecord>();
			foreach (string s in (ids ?? string.Empty).Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries))
			{
				int id;
				int.TryParse(s, out id);
				if (id == 0)
				{
					continue;
				}
				T_UserCardRecord card = user.FindCard(id);
				if (card == null || cards.Contains(card))
				{
					return null;
				}
				cards.Add(card);
			}
			return cards;
		}

		private static string Arg(Request req, int index)
		{
			string[] args = req.Path.Split('/');
			return index < args.Length ? args[index] : string.Empty;
		}

		/// <summary>A path segment as a number, 0 when absent or not a number.</summary>
		private static int IntArg(Request req, int index)
		{
			int value;
			int.TryParse(Arg(req, index), out value);
			return value;
		}

		/// <summary>card/set_lock/user card id/0 or 1; res: the card.</summary>
		[Route("api/card/set_lock/*/*")]
		private Reply CardSetLock(Request req)
		{
			if (req.User == null)
			{
				return SessionError();
			}
			T_UserCardRecord card = req.User.FindCard(IntArg(req, 3));
			if (card == null)
			{
				return Answer(Map("status", "NG"));
			}
			card.is_lock = Arg(req, 4) == "0" ? 0 : 1;
			return Answer(Map("status", "OK", "res", ToMap(card)));
		}

		/// <summary>user/get_card_sell_money/ids: money, each card's price in the order sent.</summary>
		[Route("api/user/get_card_sell_money")]
		[Route("api/user/get_card_sell_money/*")]
		private Reply UserGetCardSellMoney(Request req)
		{
			if (req.User == null)
			{
				return SessionError();
			}
			List<object> money = new List<object>();
			foreach (string s in Arg(req, 3).Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries))
			{
				int id;
				int.TryParse(s, out id);
				T_UserCardRecord card = req.User.FindCard(id);
				money.Add(card == null ? 0 : SellMoney(MasterCard(card.card_id), card));
			}
			return Answer(Map("money", money));
		}

		/// <summary>user/card_sell/ids: the cards leave and their price is added; refused (NG) for a locked card or one in a deck.</summary>
		[Route("api/user/card_sell/*")]
		private Reply UserCardSell(Request req)
		{
			if (req.User == null)
			{
				return SessionError();
			}
			List<T_UserCardRecord> cards = Cards(req.User, Arg(req, 3));
			if (cards == null || cards.Count == 0)
			{
				return Answer(Map("status", "NG", "error_text", "unknown card"));
			}
			foreach (T_UserCardRecord card in cards)
			{
				if (card.is_lock != 0 || req.User.InDeck(card.id))
				{
					return Answer(Map("status", "NG", "error_text", "card " + card.id + " is locked or in a deck"));
				}
			}
			foreach (T_UserCardRecord card in cards)
			{
				req.User.data.money += SellMoney(MasterCard(card.card_id), card);
				req.User.cards.Remove(card);
			}
			req.User.data.card_num = req.User.cards.Count;
			return Answer(Map("status", "OK", "user_data", ToMap(req.User.data)));
		}

		// ---------------------------------------------------------------- fusion

		/// <summary>What a fusion of base with materials gives (the same for the preview and the fusion).</summary>
		private sealed class Fusion
		{
			public int Level;
			public int Exp;
			public int Money;
			public bool Big;
		}

		/// <summary>The fusion's outcome; null when a material is the base, locked or in a deck.</summary>
		private Fusion Fuse(UserState user, T_UserCardRecord baseCard, List<T_UserCardRecord> materials)
		{
			M_CardRecord baseMaster = MasterCard(baseCard.card_id);
			Fusion f = new Fusion();
			int gain = 0;
			foreach (T_UserCardRecord m in materials)
			{
				if (m == baseCard || m.is_lock != 0 || user.InDeck(m.id))
				{
					return null;
				}
				M_CardRecord mm = MasterCard(m.card_id);
				int exp = 100 * mm.rarity + 20 * (m.level - 1);
				if (mm.tribe_id == baseMaster.tribe_id)
				{
					exp += exp / 2;
					f.Big = true;
				}
				gain += exp;
			}
			int maxLevel = MaxLevel(baseCard);
			f.Exp = Math.Min(baseCard.exp + gain, TotalExp(maxLevel));
			f.Level = baseCard.level;
			while (f.Level < maxLevel && TotalExp(f.Level + 1) <= f.Exp)
			{
				f.Level++;
			}
			f.Money = 100 * baseCard.level * materials.Count;
			return f;
		}

		/// <summary>need_exp: the exp of the level's span (0 at the cap); now_exp: the exp into it.</summary>
		private Dictionary<string, object> CardWithExp(T_UserCardRecord card)
		{
			Dictionary<string, object> map = ToMap(card);
			bool atCap = card.level >= MaxLevel(card);
			map["need_exp"] = atCap ? 0 : TotalExp(card.level + 1) - TotalExp(card.level);
			map["now_exp"] = atCap ? 0 : card.exp - TotalExp(card.level);
			return map;
		}

		/// <summary>card/pre_card_cat/base id/material ids: the fusion's preview.</summary>
		[Route("api/card/pre_card_cat/*")]
		[Route("api/card/pre_card_cat/*/*")]
		private Reply CardPreCardCat(Request req)
		{
			if (req.User == null)
			{
				return SessionError();
			}
			int baseId = IntArg(req, 3);
			T_UserCardRecord baseCard = req.User.FindCard(baseId);
			List<T_UserCardRecord> materials = Cards(req.User, Arg(req, 4));
			Fusion f = baseCard == null || materials == null ? null : Fuse(req.User, baseCard, materials);
			if (f == null)
			{
				return Answer(Map("status", "NG"));
			}
			bool atCap = f.Level >= MaxLevel(baseCard);
			return Answer(Map(
				"status", "OK",
				"before_level", baseCard.level,
				"after_level", f.Level,
				"need_exp", atCap ? 0 : TotalExp(f.Level + 1) - TotalExp(f.Level),
				"now_exp", atCap ? 0 : f.Exp - TotalExp(f.Level),
				"need_money", f.Money,
				"user_data", ToMap(req.User.data)));
		}

		/// <summary>card/card_cat/base id/material ids: the materials are consumed, the base card rises as the preview showed.</summary>
		[Route("api/card/card_cat/*/*")]
		private Reply CardCardCat(Request req)
		{
			if (req.User == null)
			{
				return SessionError();
			}
			int baseId = IntArg(req, 3);
			T_UserCardRecord baseCard = req.User.FindCard(baseId);
			List<T_UserCardRecord> materials = Cards(req.User, Arg(req, 4));
			Fusion f = baseCard == null || materials == null || materials.Count == 0 ? null : Fuse(req.User, baseCard, materials);
			if (f == null || req.User.data.money < f.Money)
			{
				return Answer(Map("status", "NG"));
			}
			Dictionary<string, object> before = CardWithExp(baseCard);
			List<object> needExpLevel = new List<object>();
			for (int level = baseCard.level; level <= f.Level; level++)
			{
				needExpLevel.Add(TotalExp(level + 1));
			}
			req.User.data.money -= f.Money;
			foreach (T_UserCardRecord m in materials)
			{
				req.User.cards.Remove(m);
			}
			req.User.data.card_num = req.User.cards.Count;
			SetLevel(req.User, baseCard, f.Level, f.Exp);
			return Answer(Map("status", "OK", "res", Map(
				"base_card", before,
				"new_card", CardWithExp(baseCard),
				"big_cat", f.Big ? 1 : 0,
				"need_exp_level", needExpLevel,
				"user_data", ToMap(req.User.data))));
		}

		// ---------------------------------------------------------------- level cap

		/// <summary>res: the level cap items the user owns.</summary>
		[Route("api/item/levelcap_item")]
		private Reply ItemLevelcapItem(Request req)
		{
			if (req.User == null)
			{
				return SessionError();
			}
			List<object> items = new List<object>();
			foreach (ItemCount item in req.User.levelcap_items)
			{
				items.Add(ToMap(item));
			}
			return Answer(Map("res", items));
		}

		/// <summary>
		/// card/levelcap_open/user card id: opens the card's next level cap step with its items and money.
		/// NG when items or money are short; res.err 1 when the card has no next step or lacks the level.
		/// </summary>
		[Route("api/card/levelcap_open/*")]
		private Reply CardLevelcapOpen(Request req)
		{
			if (req.User == null)
			{
				return SessionError();
			}
			int id = IntArg(req, 3);
			T_UserCardRecord card = req.User.FindCard(id);
			M_CardLevelcapRecord next = card == null ? null : Levelcap(card.card_id, card.levelcap_step + 1);
			if (next == null || card.level < next.need_level || card.levelcap_step >= LEVELCAP_MONEY.Length)
			{
				return Answer(Map("status", "OK", "res", Map("err", 1)));
			}
			int money = LEVELCAP_MONEY[card.levelcap_step][MasterCard(card.card_id).rarity - 1];
			int[][] needs = { new int[] { next.item_id_1, next.item_num_1 }, new int[] { next.item_id_2, next.item_num_2 }, new int[] { next.item_id_3, next.item_num_3 } };
			if (req.User.data.money < money || Array.Exists(needs, n => n[1] > 0 && req.User.ItemNum(n[0]) < n[1]))
			{
				return Answer(Map("status", "NG"));
			}
			req.User.data.money -= money;
			foreach (int[] n in needs)
			{
				if (n[1] > 0)
				{
					req.User.levelcap_items.Find(i => i.item_id == n[0]).num -= n[1];
				}
			}
			card.levelcap_step++;
			SetLevel(req.User, card, card.level, card.exp);
			return Answer(Map("status", "OK", "res", Map("err", 0, "card", ToMap(card), "user_data", ToMap(req.User.data))));
		}

		// ---------------------------------------------------------------- collection

		/// <summary>collection: each base card the user has had; level_reward 0 none, 1 to receive, 2 received.</summary>
		[Route("api/card/get_collection")]
		private Reply CardGetCollection(Request req)
		{
			if (req.User == null)
			{
				return SessionError();
			}
			List<object> list = new List<object>();
			foreach (CollectionEntry entry in req.User.collection)
			{
				list.Add(Map(
					"card_id", entry.card_id,
					"level_reward", entry.rewarded ? 2 : entry.max_level ? 1 : 0,
					"levelcap_step", entry.levelcap_step));
			}
			return Answer(Map("collection", list));
		}

		/// <summary>card/receive_reward/base card id: the reward of a card that reached its max level, once; res: the user data.</summary>
		[Route("api/card/receive_reward/*")]
		private Reply CardReceiveReward(Request req)
		{
			if (req.User == null)
			{
				return SessionError();
			}
			int cardId = IntArg(req, 3);
			CollectionEntry entry = req.User.collection.Find(c => c.card_id == cardId);
			if (entry == null || !entry.max_level || entry.rewarded)
			{
				return Answer(Map("status", "NG", "res", "no reward"));
			}
			entry.rewarded = true;
			req.User.data.coin += COLLECTION_REWARD_COIN;
			return Answer(Map("status", "OK", "res", ToMap(req.User.data)));
		}
	}
}
