// Stand-in for the game's server: what it keeps (saved as JSON in DataDir/state.json).
// Both classes are partial: a job's file may add its own public fields (lists of presents, friends, ...);
// a field missing from an older file keeps its initial value.
using System.Collections.Generic;

namespace GameServerStandIn
{
	public partial class ServerState
	{
		public int next_user_id = 1;
		public List<UserState> users = new List<UserState>();

		public UserState FindUser(int id)
		{
			return id == 0 ? null : users.Find(u => u.data.id == id);
		}

		public UserState FindUserBySocialId(string socialId)
		{
			return string.IsNullOrEmpty(socialId) ? null : users.Find(u => u.social_id == socialId);
		}
	}

	public partial class UserState
	{
		public string social_id;
		/// <summary>The user record as the game reads it (T_UserDataRecord's fields).</summary>
		public UserRecord data = new UserRecord();
	}

	/// <summary>The fields of the game's T_UserDataRecord, under the names the game reads.</summary>
	public class UserRecord
	{
		public int id;
		public int user_id;
		public string user_code;
		public string name;
		public string comment;
		public int vital;
		public int vital_max;
		public int money;
		public int point;
		public int coin;
		public int pay_coin;
		public int medal;
		public int exp;
		public int level;
		public int base_hp;
		public int leader_card_id;
		public int card_num;
		public int card_num_max;
		public int deck_num;
		public int last_deck_id;
		public int friend_num;
		public int friend_num_max;
		public int friend_num_max_ex_pay;
		public int tuto_state;
		public int last_vital_update;
		public int last_login_date;
		public int insert_date;
		public int update_date;
	}
}
