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
		/// <summary>The user record, as the game reads it.</summary>
		public T_UserDataRecord data = new T_UserDataRecord();
	}
}
