// Stand-in for the game's server: the draws (GachaScene: gacha/getlist/, gacha/play/<type>/) and the
// new-card flags of a draw's result (GachaResultDialog: user/check_card_get/<id>_<id>...).
// A draw spends the user's points or coins and adds cards drawn from the sample cards (master/m_card.xml)
// to the user's box (GameServer.Deck.cs's AddCard).
using System;
using System.Collections.Generic;

namespace GameServerStandIn
{
	public partial class UserState
	{
		/// <summary>The cards of the last draw, each with whether it was new to the user (user/check_card_get/).</summary>
		public List<int> gacha_last_ids = new List<int>();
		public List<bool> gacha_last_new = new List<bool>();
	}

	public partial class GameServer
	{
		/// <summary>gacha_type of the tutorial's draw (the game's gachaType.GACHA_TYPE_FREE), listed until the tutorial is cleared.</summary>
		public const int GACHA_TUTORIAL = 100;
		private const int TUTO_ALL_CLEAR = 255;

		// What GachaScene.onGachaButton's states mean (_ExecGacha's error texts).
		private const int GACHA_ERR_PERIOD = 1000;
		private const int GACHA_ERR_POINT = 1001;
		private const int GACHA_ERR_COIN = 1003;
		private const int GACHA_ERR_CARD_FULL = 1004;
		private const int GACHA_ERR_NONE = 2000;

		/// <summary>One draw of the list: gacha_type, its cost in points or coins, the cards it gives, the rarity rates 1 to 5.</summary>
		public sealed class GachaDef
		{
			public int Type;
			public string Title;
			public string Description;
			public int NeedPoint;
			public int NeedCoin;
			public int CardNum;
			public int[] Rates;

			public GachaDef(int type, string title, string description, int needPoint, int needCoin, int cardNum, params int[] rates)
			{
				Type = type;
				Title = title;
				Description = description;
				NeedPoint = needPoint;
				NeedCoin = needCoin;
				CardNum = cardNum;
				Rates = rates;
			}
		}

		/// <summary>
		/// The draws on offer. 1 and 2 are the point draws of every panel (GachaScene's normalOnceID, normalMutiID);
		/// 5/6 make the coin panel and 7/8 the event panel (gachaType); 100 is the tutorial's.
		/// </summary>
		public readonly List<GachaDef> Gachas = new List<GachaDef>
		{
			new GachaDef(1, "Friend point draw", "One card for friend points.", 200, 0, 1, 50, 30, 15, 5, 0),
			new GachaDef(2, "Friend point draw x10", "Ten cards for friend points.", 2000, 0, 10, 50, 30, 15, 5, 0),
			new GachaDef(5, "Rare draw", "One card of three stars or more.", 0, 5, 1, 0, 0, 70, 25, 5),
			new GachaDef(6, "Rare draw x10", "Ten cards of three stars or more.", 0, 50, 10, 0, 0, 70, 25, 5),
			new GachaDef(7, "Event draw", "One card of four stars or more.", 0, 10, 1, 0, 0, 0, 90, 10),
			new GachaDef(8, "Event draw x10", "Ten cards of four stars or more.", 0, 100, 10, 0, 0, 0, 90, 10),
			new GachaDef(GACHA_TUTORIAL, "First draw", "Ten cards for free.", 0, 0, 10, 0, 0, 60, 40, 0),
		};

		private GachaDef FindGacha(int type, UserState user)
		{
			GachaDef def = Gachas.Find(g => g.Type == type);
			// The tutorial's draw is only there while the tutorial runs.
			if (def != null && def.Type == GACHA_TUTORIAL && user.data.tuto_state == TUTO_ALL_CLEAR)
			{
				return null;
			}
			return def;
		}

		/// <summary>gacha_list (the draws with their rates and cards by rarity), a banner list of each panel, present_cnt.</summary>
		[Route("api/gacha/getlist")]
		private Reply GachaGetList(Request req)
		{
			if (req.User == null)
			{
				return SessionError();
			}
			Dictionary<int, List<int>> byRarity = SampleCardsByRarity();
			List<object> list = new List<object>();
			foreach (GachaDef def in Gachas)
			{
				if (FindGacha(def.Type, req.User) == null)
				{
					continue;
				}
				List<object> cardList = new List<object>();
				for (int rarity = 1; rarity <= 5; rarity++)
				{
					if (def.Rates[rarity - 1] > 0 && byRarity.ContainsKey(rarity))
					{
						cardList.Add(byRarity[rarity].ConvertAll<object>(id => id));
					}
				}
				list.Add(Map(
					"gacha_type", def.Type,
					"title", def.Title,
					"description", def.Description,
					"information_text", "none",
					"need_point", def.NeedPoint,
					"need_coin", def.NeedCoin,
					"card_num", def.CardNum,
					"r1_rate", def.Rates[0],
					"r2_rate", def.Rates[1],
					"r3_rate", def.Rates[2],
					"r4_rate", def.Rates[3],
					"r5_rate", def.Rates[4],
					"card_list", cardList));
			}
			return Answer(Map(
				"gacha_list", list,
				"banner_n", Banner("gacha_n.png"),
				"banner_r", Banner("gacha_r.png"),
				"banner_c", Banner("gacha_c.png"),
				"banner_e", Banner("gacha_e.png"),
				"present_cnt", req.User.presents.Count));
		}

		private static Dictionary<string, object> Banner(string imageName)
		{
			return Map("list", new List<object> { Map("image_name", imageName) });
		}

		/// <summary>
		/// gacha/play/&lt;type&gt;/: status "OK" with the new user_data and res.card_id, the cards drawn; or status "NG" with the
		/// state the game shows (no such draw, too few points or coins, a full box for a point draw).
		/// </summary>
		[Route("api/gacha/play/*")]
		private Reply GachaPlay(Request req)
		{
			UserState user = req.User;
			if (user == null)
			{
				return SessionError();
			}
			int type;
			GachaDef def = int.TryParse(req.Path.Substring(req.Path.LastIndexOf('/') + 1), out type) ? FindGacha(type, user) : null;
			T_UserDataRecord data = user.data;
			if (def == null)
			{
				return GachaRefusal(Gachas.Exists(g => g.Type == type) ? GACHA_ERR_PERIOD : GACHA_ERR_NONE);
			}
			if (data.point < def.NeedPoint)
			{
				return GachaRefusal(GACHA_ERR_POINT);
			}
			if (data.coin + data.pay_coin < def.NeedCoin)
			{
				return GachaRefusal(GACHA_ERR_COIN);
			}
			if (def.NeedCoin == 0 && data.card_num + def.CardNum >= data.card_num_max)
			{
				return GachaRefusal(GACHA_ERR_CARD_FULL);
			}

			data.point -= def.NeedPoint;
			data.UseCoin(def.NeedCoin);

			List<object> ids = new List<object>();
			user.gacha_last_ids.Clear();
			user.gacha_last_new.Clear();
			foreach (M_CardRecord card in DrawCards(def))
			{
				user.gacha_last_ids.Add(card.id);
				user.gacha_last_new.Add(!user.cards.Exists(c => c.card_id == card.id));
				AddCard(user, card.id);
				ids.Add(card.id);
			}
			data.update_date = Now();
			return Answer(Map("status", "OK", "user_data", ToMap(data), "res", Map("card_id", ids)));
		}

		private Reply GachaRefusal(int state)
		{
			return Answer(Map("status", "NG", "state", state));
		}

		/// <summary>user/check_card_get/&lt;id&gt;_&lt;id&gt;...: card_get, for each card of the path, whether the last draw gave it new.</summary>
		[Route("api/user/check_card_get")]
		[Route("api/user/check_card_get/*")]
		private Reply UserCheckCardGet(Request req)
		{
			UserState user = req.User;
			if (user == null)
			{
				return SessionError();
			}
			string param = req.Path.StartsWith("api/user/check_card_get/", StringComparison.Ordinal) ? req.Path.Substring("api/user/check_card_get/".Length) : string.Empty;
			List<int> drawn = new List<int>(user.gacha_last_ids);
			List<bool> isNew = new List<bool>(user.gacha_last_new);
			List<object> flags = new List<object>();
			foreach (string part in param.Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries))
			{
				int at = drawn.IndexOf(int.Parse(part));
				flags.Add(at >= 0 && isNew[at]);
				if (at >= 0)
				{
					drawn.RemoveAt(at);
					isNew.RemoveAt(at);
				}
			}
			return Answer(Map("status", "OK", "card_get", flags));
		}

		/// <summary>The sample cards' ids by rarity.</summary>
		private Dictionary<int, List<int>> SampleCardsByRarity()
		{
			Dictionary<int, List<int>> byRarity = new Dictionary<int, List<int>>();
			foreach (M_CardRecord card in ReadMaster<M_CardRecord>("m_card"))
			{
				if (!byRarity.ContainsKey(card.rarity))
				{
					byRarity[card.rarity] = new List<int>();
				}
				byRarity[card.rarity].Add(card.id);
			}
			return byRarity;
		}

		/// <summary>CardNum cards: a rarity by the rates, then one card of it; a rarity without cards gives any card.</summary>
		private List<M_CardRecord> DrawCards(GachaDef def)
		{
			List<M_CardRecord> cards = ReadMaster<M_CardRecord>("m_card");
			int total = 0;
			foreach (int rate in def.Rates)
			{
				total += rate;
			}
			List<M_CardRecord> drawn = new List<M_CardRecord>();
			for (int i = 0; i < def.CardNum; i++)
			{
				int roll = m_random.Next(total);
				int rarity = 1;
				while (roll >= def.Rates[rarity - 1])
				{
					roll -= def.Rates[rarity - 1];
					rarity++;
				}
				List<M_CardRecord> pool = cards.FindAll(c => c.rarity == rarity);
				if (pool.Count == 0)
				{
					pool = cards;
				}
				drawn.Add(pool[m_random.Next(pool.Count)]);
			}
			return drawn;
		}
	}
}
