// Stand-in for the game's server: help and Q&A lists (HelpScene, QAScene), the take-over code (BackupScene)
// and the store link (ClientUpdateScene).
using System.Collections.Generic;

namespace GameServerStandIn
{
	public partial class GameServer
	{
		/// <summary>Each category as {category: {id, name}, list: [{id, subject, message}]}.</summary>
		[Route("api/help/get_list")]
		private Reply HelpGetList(Request req)
		{
			List<object> list = new List<object>();
			foreach (HelpCategory category in State.help)
			{
				List<object> topics = new List<object>();
				foreach (HelpTopic topic in category.topics)
				{
					topics.Add(ToMap(topic));
				}
				list.Add(Map("category", Map("id", category.id, "name", category.name), "list", topics));
			}
			return Answer(list);
		}

		/// <summary>The entries as {type, question, answer}: 1 heading, 2 Q&A pair, 3 separator.</summary>
		[Route("api/qa/get_list")]
		private Reply QaGetList(Request req)
		{
			List<object> list = new List<object>();
			foreach (QaEntry entry in State.qa)
			{
				list.Add(ToMap(entry));
			}
			return Answer(list);
		}

		/// <summary>The user's take-over code, issued on the first asking and kept until it is used; sent encrypted.</summary>
		[Route("api/user/get_inherit_code")]
		private Reply UserGetInheritCode(Request req)
		{
			if (req.User == null)
			{
				return SessionError();
			}
			if (string.IsNullOrEmpty(req.User.inherit_code))
			{
				req.User.inherit_code = NewToken(10);
			}
			return Answer(Map("state", "OK", "data", Map("inherit_code", req.User.inherit_code)), true);
		}

		/// <summary>A key for user/inherit, sent encrypted.</summary>
		[Route("api/user/inherit_start")]
		private Reply UserInheritStart(Request req)
		{
			if (req.User == null)
			{
				return SessionError();
			}
			req.Session.Key = NewToken(16);
			return Answer(Map("key", Encrypt.EncryptRJ256(GameDefine.ENC_KEY, GameDefine.ENC_IV, req.Session.Key)));
		}

		/// <summary>
		/// data: {inherit_code, key} packed and encrypted. The account of the code moves to this device (it takes
		/// the social_id that this device logs in with; the device's former account is left without one) and the
		/// code is spent. state "NG" for an unknown or spent code, or the device's own.
		/// </summary>
		[Route("api/user/inherit")]
		private Reply UserInherit(Request req)
		{
			Dictionary<string, object> sent = req.EncryptedMap("data");
			if (req.User == null || sent == null || req.Session.Key == null || sent["key"].ToString() != req.Session.Key)
			{
				return SessionError();
			}
			req.Session.Key = null;
			UserState target = State.FindUserByInheritCode(sent["inherit_code"].ToString());
			if (target == null || target == req.User)
			{
				return Answer(Map("state", "NG"));
			}
			target.social_id = req.User.social_id;
			target.inherit_code = null;
			req.User.social_id = null;
			req.Session.UserId = target.data.id;
			return Answer(Map("state", "OK"));
		}

		/// <summary>
		/// The store link, for ClientUpdateScene: sent with no "version" map, as the scene is reached by a version
		/// mismatch that WWW_Array would otherwise find again on this answer and reload the scene.
		/// </summary>
		[Route("api/update/GetClientURL")]
		private Reply UpdateGetClientURL(Request req)
		{
			return Reply.Bytes(Pack(Map("version", null, "data", Map("url", ClientUrl))), "application/x-msgpack");
		}
	}

	public partial class ServerState
	{
		public List<HelpCategory> help = new List<HelpCategory>
		{
			new HelpCategory { id = 1, name = "Basics", topics = new List<HelpTopic> { new HelpTopic { id = 1, subject = "Quests", message = "Choose a quest and a deck." } } },
		};
		public List<QaEntry> qa = new List<QaEntry>
		{
			new QaEntry { type = 2, question = "How do I back up my data?", answer = "Issue a take-over code on the backup screen." },
		};

		public UserState FindUserByInheritCode(string code)
		{
			return string.IsNullOrEmpty(code) ? null : users.Find(u => u.inherit_code == code);
		}
	}

	public partial class UserState
	{
		/// <summary>The take-over code given by user/get_inherit_code, null until asked for and once used.</summary>
		public string inherit_code;
	}

	public class HelpCategory
	{
		public int id;
		public string name;
		public List<HelpTopic> topics = new List<HelpTopic>();
	}

	public class HelpTopic
	{
		public int id;
		public string subject;
		public string message;
	}

	public class QaEntry
	{
		public int type;
		public string question;
		public string answer;
	}
}
