// Stand-in for the game's server: a story played to its end (story/set_played/<adv id>/<quest type>, sent by QuestAdvScene).
// Rules of this stand-in: the stories of the master data m_quest_adv can be marked played; the user keeps each once.
// The answer is the story's record as T_UserQuestAdvRecord reads it (the scene itself reads nothing of it).
using System;
using System.Collections.Generic;

namespace GameServerStandIn
{
	public partial class UserState
	{
		/// <summary>The stories (m_quest_adv ids) played to their end.</summary>
		public List<int> played_stories = new List<int>();
	}

	public partial class GameServer
	{
		[Route("api/story/set_played/*/*")]
		private Reply StorySetPlayed(Request req)
		{
			UserState user = req.User;
			if (user == null)
			{
				return SessionError();
			}
			int advId = IntArg(req, 3);
			if (ReadMaster<M_QuestAdvRecord>("m_quest_adv").Find(a => a.id == advId) == null)
			{
				// No such story: nothing is kept, and the answer holds no record.
				return Answer(new List<object>());
			}
			if (!user.played_stories.Contains(advId))
			{
				user.played_stories.Add(advId);
			}
			int now = Now();
			return Answer(Map("id", advId, "user_data_id", user.data.id, "quest_adv_id", advId, "released", 1, "played", 1,
				"insert_date", now, "update_date", now));
		}
	}
}
