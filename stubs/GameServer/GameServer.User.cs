// Stand-in for the game's server: login and account creation (UserDataAccessor.SyncUserData).
using System.Collections.Generic;

namespace GameServerStandIn
{
	public partial class GameServer
	{
		/// <summary>Link of the store page handed to the client (GameDefine.CLIENT_UPDATE_URL).</summary>
		public string ClientUrl = "https://store.example/app";

		/// <summary>A new session and a key for user/login, sent encrypted.</summary>
		[Route("api/user/login_start")]
		private Reply UserLoginStart(Request req)
		{
			Session session = NewSession();
			session.Key = NewToken(16);
			Reply answer = Answer(Map("key", Encrypt.EncryptRJ256(GameDefine.ENC_KEY, GameDefine.ENC_IV, session.Key)));
			answer.SetCookie = SessionCookie(session);
			return answer;
		}

		/// <summary>ret 1 with the user's record for a known social_id; ret 2 with a new key for user/create otherwise.</summary>
		[Route("api/user/login")]
		private Reply UserLogin(Request req)
		{
			Dictionary<string, object> sent = req.EncryptedMap("data");
			if (req.Session == null || sent == null || sent["key"].ToString() != req.Session.Key)
			{
				return SessionError();
			}
			UserState user = State.FindUserBySocialId(sent["social_id"].ToString());
			if (user != null)
			{
				req.Session.UserId = user.data.id;
				user.data.last_login_date = Now();
				return Answer(Map("ret", 1, "dat", ToMap(user.data), "client_url", ClientUrl));
			}
			req.Session.Key = NewToken(16);
			return Answer(Map("ret", 2, "key", Encrypt.EncryptRJ256(GameDefine.ENC_KEY, GameDefine.ENC_IV, req.Session.Key)));
		}

		/// <summary>A new user for the key of user/login's ret 2.</summary>
		[Route("api/user/create")]
		private Reply UserCreate(Request req)
		{
			if (req.Session == null || req.Session.Key == null || req.Field("key") != req.Session.Key)
			{
				return SessionError();
			}
			req.Session.Key = null;

			UserState user = NewUser(NewToken(24));
			req.Session.UserId = user.data.id;

			return Answer(Map(
				"user", Map("id", user.data.id, "social_id", user.social_id),
				"user_data", ToMap(user.data),
				"client_url", ClientUrl));
		}

		/// <summary>A new user of this social id, at the start of the tutorial, kept in the state.</summary>
		public UserState NewUser(string socialId)
		{
			int now = Now();
			UserState user = new UserState();
			int id = State.next_user_id++;
			user.social_id = socialId;
			T_UserDataRecord data = user.data;
			data.id = id;
			data.user_id = id;
			data.user_code = (100000000 + id).ToString();
			data.name = string.Empty;
			data.comment = string.Empty;
			data.vital = 20;
			data.vital_max = 20;
			data.money = 1000;
			data.coin = 50;
			data.level = 1;
			data.base_hp = 100;
			data.card_num_max = 100;
			data.deck_num = 3;
			data.last_deck_id = 1;
			data.friend_num_max = 20;
			data.tuto_state = 0;
			data.last_vital_update = now;
			data.last_login_date = now;
			data.insert_date = now;
			data.update_date = now;
			State.users.Add(user);
			return user;
		}
	}
}
