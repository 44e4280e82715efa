// Stand-in for the game's server: the home screen (HomeScene): home data, topics, the present box and
// the pre-registration reward.
using System.Collections.Generic;

namespace GameServerStandIn
{
	public partial class GameServer
	{
		// Present kinds (T_UserPresentRecord.item_type, as PresentNode shows them).
		private const int PRESENT_CARD = 1;
		private const int PRESENT_MONEY = 2;
		private const int PRESENT_COIN = 4;
		private const int PRESENT_FRIEND_PT = 5;
		private const int PRESENT_LEVELCAP_ITEM = 6;
		private const int PRESENT_COLOSSEUM_PT = 7;
		private const int PRESENT_ITEM = 9;

		// The tutorial's clear reward that HomeScene's notice announces (4 free coins).
		private const int TUTO_CLEAR = 255;
		private const int TUTO_REWARD_COIN = 4;

		/// <summary>
		/// The user, next_exp, the banners, the login notices, the tutorial reward notice (once, after the tutorial
		/// is cleared; the reward goes to the present box), the presents not received yet, the friend requests waiting
		/// and mission_cnt 0 (no missions are kept here).
		/// </summary>
		[Route("api/user/get_home_data")]
		private Reply UserGetHomeData(Request req)
		{
			UserState user = req.User;
			if (user == null)
			{
				return SessionError();
			}
			string tuto = "NG";
			if (user.data.tuto_state == TUTO_CLEAR && !user.tuto_reward_given)
			{
				user.tuto_reward_given = true;
				AddPresent(user, PRESENT_COIN, TUTO_REWARD_COIN, "チュートリアルクリア報酬");
				tuto = "OK";
			}

			List<object> banners = new List<object>();
			foreach (BannerRecord banner in State.banners)
			{
				banners.Add(ToMap(banner));
			}
			List<object> notices = new List<object>();
			foreach (NoticeRecord notice in State.login_info)
			{
				notices.Add(ToMap(notice));
			}
			return Answer(Map(
				"next_exp", Map("now_exp", user.data.exp, "needExp", NeedExp(user.data.level)),
				"user_data", ToMap(user.data),
				"banner", Map("list", banners),
				"login_info", notices,
				"tuto", Map("state", tuto),
				"friend_request_num", RequestNum(user),
				"present", PresentList(user),
				"mission_cnt", 0));
		}

		[Route("api/topics/get_topic")]
		private Reply TopicsGetTopic(Request req)
		{
			if (req.User == null)
			{
				return SessionError();
			}
			return Answer(Map("status", "OK", "res", new List<object>(State.topics)));
		}

		/// <summary>Receives one present; status "NG" when it is not the user's, is received already, or would pass the holding limit.</summary>
		[Route("api/present/receive/*")]
		private Reply PresentReceive(Request req)
		{
			UserState user = req.User;
			if (user == null)
			{
				return SessionError();
			}
			int id = IntArg(req, 3);
			T_UserPresentRecord present = user.presents.Find(p => p.id == id);
			if (present == null || !Receive(user, present))
			{
				return Answer(Map("status", "NG"));
			}
			return Answer(Map(
				"status", "OK",
				"present_id", present.id,
				"item_name", ItemName(present),
				"new_user_data", ToMap(user.data)));
		}

		/// <summary>
		/// Receives every present it can; present_id lists them joined by "_", with the sums by kind (a card, a level-cap
		/// item or an item counts one per present, the other kinds their item_value).
		/// </summary>
		[Route("api/present/all_receive")]
		private Reply PresentAllReceive(Request req)
		{
			UserState user = req.User;
			if (user == null)
			{
				return SessionError();
			}
			List<string> ids = new List<string>();
			Dictionary<int, int> sums = new Dictionary<int, int>();
			foreach (T_UserPresentRecord present in user.presents.ToArray())
			{
				if (!Receive(user, present))
				{
					continue;
				}
				ids.Add(present.id.ToString());
				int sum;
				sums.TryGetValue(present.item_type, out sum);
				bool counted = present.item_type == PRESENT_CARD || present.item_type == PRESENT_LEVELCAP_ITEM || present.item_type == PRESENT_ITEM;
				sums[present.item_type] = sum + (counted ? 1 : present.item_value);
			}
			return Answer(Map(
				"status", "OK",
				"present_id", string.Join("_", ids.ToArray()),
				"coin_num", Sum(sums, PRESENT_COIN),
				"card_num", Sum(sums, PRESENT_CARD),
				"gold", Sum(sums, PRESENT_MONEY),
				"friend_pt", Sum(sums, PRESENT_FRIEND_PT),
				"level_cap_item_num", Sum(sums, PRESENT_LEVELCAP_ITEM),
				"item_num", Sum(sums, PRESENT_ITEM),
				"new_user_data", ToMap(user.data)));
		}

		/// <summary>
		/// A pre-registration code of State.preregist_codes puts its reward into the present box once:
		/// status 200; 101 for a code not known; 102 for a code used by another user; 103 when this user has it already; 104 without a session.
		/// </summary>
		[Route("api/preregist/present/*")]
		private Reply PreregistPresent(Request req)
		{
			UserState user = req.User;
			if (user == null)
			{
				return Answer(Map("status", 104));
			}
			string code = req.Path.Substring(req.Path.LastIndexOf('/') + 1);
			PreregistCode entry = State.preregist_codes.Find(c => c.code == code);
			if (entry == null)
			{
				return Answer(Map("status", 101));
			}
			if (State.preregist_codes.Exists(c => c.user_id == user.data.id))
			{
				return Answer(Map("status", 103));
			}
			if (entry.user_id != 0)
			{
				return Answer(Map("status", 102));
			}
			entry.user_id = user.data.id;
			AddPresent(user, entry.item_type, entry.item_value, "事前登録特典");
			return Answer(Map("status", 200));
		}

		/// <summary>Puts a present into the user's box.</summary>
		public T_UserPresentRecord AddPresent(UserState user, int itemType, int itemValue, string comment)
		{
			T_UserPresentRecord present = new T_UserPresentRecord();
			present.id = State.next_present_id++;
			present.user_data_id = user.data.id;
			present.item_type = itemType;
			present.item_value = itemValue;
			present.comment = comment;
			present.insert_date = Now();
			present.update_date = present.insert_date;
			user.presents.Add(present);
			return present;
		}

		private static List<object> PresentList(UserState user)
		{
			List<object> list = new List<object>();
			foreach (T_UserPresentRecord present in user.presents)
			{
				list.Add(ToMap(present));
			}
			return list;
		}

		/// <summary>
		/// Gives the present to the user and takes it out of the box; false when a card would pass card_num_max.
		/// Event points (kind 8) have no store here: such a present only leaves the box.
		/// </summary>
		private bool Receive(UserState user, T_UserPresentRecord present)
		{
			T_UserDataRecord data = user.data;
			switch (present.item_type)
			{
			case PRESENT_CARD:
				if (data.card_num >= data.card_num_max)
				{
					return false;
				}
				AddCard(user, present.item_value);
				break;
			case PRESENT_MONEY:
				data.money += present.item_value;
				break;
			case PRESENT_COIN:
				data.coin += present.item_value;
				break;
			case PRESENT_FRIEND_PT:
				data.point += present.item_value;
				break;
			case PRESENT_LEVELCAP_ITEM:
				AddItem(user.levelcap_items, present.item_value);
				break;
			case PRESENT_COLOSSEUM_PT:
				Colosseum(user).point += present.item_value;
				user.colosseum.update_date = Now();
				break;
			case PRESENT_ITEM:
				AddItem(user.reward_items, present.item_value);
				break;
			}
			data.update_date = Now();
			user.presents.Remove(present);
			return true;
		}

		private static string ItemName(T_UserPresentRecord present)
		{
			switch (present.item_type)
			{
			case PRESENT_CARD:
				return "カード";
			case PRESENT_MONEY:
				return present.item_value + "G";
			case PRESENT_COIN:
				return GameDefine.PECULIAR_WORD_COIN + present.item_value + "個";
			case PRESENT_FRIEND_PT:
				return GameDefine.PECULIAR_WORD_FRIEND_PT + present.item_value + "Ｐ";
			}
			return "アイテム";
		}

		private static int Sum(Dictionary<int, int> sums, int itemType)
		{
			int sum;
			return sums.TryGetValue(itemType, out sum) ? sum : 0;
		}

		/// <summary>Experience a level needs (there is no level table here: 100 per level).</summary>
		private static int NeedExp(int level)
		{
			return level * 100;
		}
	}

	public partial class ServerState
	{
		public int next_present_id = 1;
		/// <summary>The home banners, in order.</summary>
		public List<BannerRecord> banners = new List<BannerRecord>();
		/// <summary>The notices shown at every home visit, in order.</summary>
		public List<NoticeRecord> login_info = new List<NoticeRecord>();
		/// <summary>The lines of the home ticker.</summary>
		public List<string> topics = new List<string>();
		public List<PreregistCode> preregist_codes = new List<PreregistCode>();
	}

	public partial class UserState
	{
		/// <summary>The presents not received yet.</summary>
		public List<T_UserPresentRecord> presents = new List<T_UserPresentRecord>();
		public bool tuto_reward_given;
	}

	/// <summary>A home banner as HomeBannerNode reads it (link_type 1: scene name, 2: web page).</summary>
	public class BannerRecord
	{
		public int link_type;
		public string link_url;
		public string link_param;
		public string category;
		public string image_name;
		public int image_version;
	}

	/// <summary>A login notice ("dlg_n": a dialog with comment).</summary>
	public class NoticeRecord
	{
		public string type;
		public string comment;
	}

	public class PreregistCode
	{
		public string code;
		public int item_type;
		public int item_value;
		/// <summary>The user who used the code, 0 while unused.</summary>
		public int user_id;
	}
}
