// Stand-in for the game's server: the colosseum (ColosseumScene): its data (colosseum/get_colosseum_data), the
// trade of colosseum points for items (colosseum/trade) and the start of a colosseum battle (colosseum/start_battle;
// the battle then runs through colosseum/conti, GameServer.Battle.cs).
// Rules of this stand-in: a rank may be entered from its need_level on, and only those ranks are answered; each of
// the two categories allows COLOSSEUM_BATTLE_MAX battles (last_battle_cnt_1/2, what is left), both refilled
// COLOSSEUM_RECOVER_SECONDS after the first one spent (battle_cnt_recover_time); a trade spends its need_point and
// puts its item into the present box; a colosseum battle is fought on stage 1 (as ColosseumScene sets it) and a win
// is worth the rank's get_point (BattleState.point).
using System.Collections.Generic;

namespace GameServerStandIn
{
	public partial class UserState
	{
		/// <summary>The user's colosseum record, made on first use.</summary>
		public T_UserColosseumRecord colosseum;
	}

	/// <summary>A battle rank as ColosseumBattleRankNode reads it, with the level it asks for.</summary>
	public class ColosseumRank
	{
		public int id;
		public int category;
		public string name;
		public int get_point;
		public int need_level;
	}

	/// <summary>A trade as ColosseumTradeNode reads it, with the present it gives.</summary>
	public class ColosseumTrade
	{
		public int id;
		public string name;
		public int need_point;
		public int item_type;
		public int item_value;
	}

	public partial class GameServer
	{
		public const int COLOSSEUM_BATTLE_MAX = 3;
		public const int COLOSSEUM_RECOVER_SECONDS = 3600;
		/// <summary>The stage every colosseum battle is fought on.</summary>
		private const int COLOSSEUM_STAGE = 1;

		public static readonly ColosseumRank[] COLOSSEUM_RANKS =
		{
			new ColosseumRank { id = 1, category = 1, name = "Bronze", get_point = 10, need_level = 1 },
			new ColosseumRank { id = 2, category = 1, name = "Silver", get_point = 30, need_level = 10 },
			new ColosseumRank { id = 3, category = 2, name = "Bronze Duo", get_point = 20, need_level = 1 },
		};

		public static readonly ColosseumTrade[] COLOSSEUM_TRADES =
		{
			new ColosseumTrade { id = 1, name = "5000G", need_point = 50, item_type = PRESENT_MONEY, item_value = 5000 },
			new ColosseumTrade { id = 2, name = GameDefine.PECULIAR_WORD_COIN + "1個", need_point = 100, item_type = PRESENT_COIN, item_value = 1 },
		};

		/// <summary>The user's colosseum record, made the first time, with the battle counts refilled when their time has come.</summary>
		public T_UserColosseumRecord Colosseum(UserState user)
		{
			T_UserColosseumRecord rec = user.colosseum;
			int now = Now();
			if (rec == null)
			{
				rec = new T_UserColosseumRecord();
				rec.id = rec.user_data_id = user.data.id;
				rec.last_battle_cnt_1 = rec.last_battle_cnt_2 = COLOSSEUM_BATTLE_MAX;
				rec.insert_date = rec.update_date = now;
				user.colosseum = rec;
			}
			if (rec.battle_cnt_recover_time != 0 && now >= rec.battle_cnt_recover_time)
			{
				rec.last_battle_cnt_1 = rec.last_battle_cnt_2 = COLOSSEUM_BATTLE_MAX;
				rec.battle_cnt_recover_time = 0;
				rec.update_date = now;
			}
			return rec;
		}

		/// <summary>battle_rank: the ranks the user may enter; trade: the trades; user: the user's colosseum record.</summary>
		[Route("api/colosseum/get_colosseum_data")]
		private Reply ColosseumGetData(Request req)
		{
			if (req.User == null)
			{
				return SessionError();
			}
			List<object> ranks = new List<object>();
			foreach (ColosseumRank rank in COLOSSEUM_RANKS)
			{
				if (rank.need_level <= req.User.data.level)
				{
					ranks.Add(ToMap(rank));
				}
			}
			List<object> trades = new List<object>();
			foreach (ColosseumTrade trade in COLOSSEUM_TRADES)
			{
				trades.Add(ToMap(trade));
			}
			return Answer(Map("battle_rank", ranks, "trade", trades, "user", ToMap(Colosseum(req.User))));
		}

		/// <summary>colosseum/trade/trade id: state OK with new_data (the record after the points are spent), or NG with mess.</summary>
		[Route("api/colosseum/trade/*")]
		private Reply ColosseumTradeItem(Request req)
		{
			if (req.User == null)
			{
				return SessionError();
			}
			int id = IntArg(req, 3);
			ColosseumTrade trade = System.Array.Find(COLOSSEUM_TRADES, t => t.id == id);
			T_UserColosseumRecord rec = Colosseum(req.User);
			if (trade == null)
			{
				return Answer(Map("state", "NG", "mess", "交換できません。"));
			}
			if (rec.point < trade.need_point)
			{
				return Answer(Map("state", "NG", "mess", "ポイントが足りません。"));
			}
			rec.point -= trade.need_point;
			rec.update_date = Now();
			AddPresent(req.User, trade.item_type, trade.item_value, "コロシアム交換");
			return Answer(Map("state", "OK", "new_data", ToMap(rec)));
		}

		/// <summary>
		/// colosseum/start_battle/rank id/deck id: opens the colosseum battle (StartBattle) and spends one battle of the
		/// rank's category; status NG for a rank the user may not enter, a deck without a leader, or no battle left.
		/// </summary>
		[Route("api/colosseum/start_battle/*/*")]
		private Reply ColosseumStartBattle(Request req)
		{
			UserState user = req.User;
			if (user == null)
			{
				return SessionError();
			}
			int rankId = IntArg(req, 3);
			int deckId = IntArg(req, 4);
			ColosseumRank rank = System.Array.Find(COLOSSEUM_RANKS, r => r.id == rankId && r.need_level <= user.data.level);
			T_UserDeckRecord deck = Decks(user).Find(d => d.deck_id == deckId);
			T_UserColosseumRecord rec = Colosseum(user);
			int left = rank == null ? 0 : (rank.category == 1 ? rec.last_battle_cnt_1 : rec.last_battle_cnt_2);
			if (rank == null || deck == null || user.FindCard(deck.user_card_id_1) == null || left <= 0)
			{
				return Answer(Map("status", "NG"));
			}
			if (rank.category == 1)
			{
				rec.last_battle_cnt_1--;
			}
			else
			{
				rec.last_battle_cnt_2--;
			}
			int now = Now();
			if (rec.battle_cnt_recover_time == 0)
			{
				rec.battle_cnt_recover_time = now + COLOSSEUM_RECOVER_SECONDS;
			}
			rec.update_date = now;
			BattleState battle = StartBattle(user, COLOSSEUM_STAGE, deckId, 0, "colosseum", 2);
			battle.point = rank.get_point;
			return Answer(Map("status", "OK", "battle_id", battle.battle_id));
		}
	}
}
