// Stand-in for the game's server: friends, friend requests, the user search and the profile comment
// (FriendScene, FriendSearchScene, ProfileScene). Answers are {"status": "OK"|"NG", "res": ...} as those
// scenes read them; "NG" carries an error code in res.
using System.Collections.Generic;

namespace GameServerStandIn
{
	public partial class ServerState
	{
		public int next_friend_request_id = 1;
		/// <summary>Pending friend requests (both ways: a user's own are those with from_user_id, the ones to
		/// answer those with to_user_id). Permit makes both friends; denial drops the request.</summary>
		public List<FriendRequestState> friend_requests = new List<FriendRequestState>();

		/// <summary>The user whose user_code (the id the game shows and searches by) is code, or null.</summary>
		public UserState FindUserByCode(string code)
		{
			return string.IsNullOrEmpty(code) ? null : users.Find(u => u.data.user_code == code);
		}
	}

	public partial class UserState
	{
		/// <summary>Ids of the user's friends; a friendship is held on both sides. data.friend_num is its count.</summary>
		public List<int> friend_ids = new List<int>();
	}

	/// <summary>A friend request, read by the game as "frirnd_req".</summary>
	public class FriendRequestState
	{
		public int id;
		public int from_user_id;
		public int to_user_id;
		public int insert_date;
	}

	public partial class GameServer
	{
		/// <summary>Error code of a refused request (the client shows only its own message for it).</summary>
		public const int FRIEND_ERROR = 10001;
		/// <summary>Error code of an empty name or comment (ProfileScene: "コメントを入力してください").</summary>
		public const int EMPTY_TEXT_ERROR = 20002;

		/// <summary>The user's friends: each {user_data, leader_card}.</summary>
		[Route("api/friend/get_all")]
		private Reply FriendGetAll(Request req)
		{
			if (req.User == null)
			{
				return SessionError();
			}
			List<object> list = new List<object>();
			foreach (int id in req.User.friend_ids)
			{
				UserState friend = State.FindUser(id);
				if (friend != null)
				{
					list.Add(FriendEntry(friend, null));
				}
			}
			return FriendOk(list);
		}

		/// <summary>The requests sent to the user: each {user_data, leader_card, frirnd_req} of the sender.</summary>
		[Route("api/friend/get_request")]
		private Reply FriendGetRequest(Request req)
		{
			if (req.User == null)
			{
				return SessionError();
			}
			List<object> list = new List<object>();
			foreach (FriendRequestState request in State.friend_requests)
			{
				UserState from = State.FindUser(request.from_user_id);
				if (request.to_user_id == req.User.data.id && from != null)
				{
					list.Add(FriendEntry(from, request));
				}
			}
			return FriendOk(list);
		}

		/// <summary>friend/permit/&lt;request id&gt;: both become friends; refused when either is at the friend limit.</summary>
		[Route("api/friend/permit/*")]
		private Reply FriendPermit(Request req)
		{
			if (req.User == null)
			{
				return SessionError();
			}
			FriendRequestState request = RequestTo(req.User, IntArg(req, 3));
			UserState from = request == null ? null : State.FindUser(request.from_user_id);
			if (from == null || IsFriendFull(req.User) || IsFriendFull(from))
			{
				return FriendNg(FRIEND_ERROR);
			}
			State.friend_requests.Remove(request);
			// A request the other way between the two is answered by the friendship too.
			State.friend_requests.RemoveAll(r => r.from_user_id == req.User.data.id && r.to_user_id == from.data.id);
			AddFriend(req.User, from);
			AddFriend(from, req.User);
			return Answer(Map("status", "OK", "user_data", ToMap(req.User.data), "request_num", RequestNum(req.User)));
		}

		/// <summary>friend/denial/&lt;request id&gt;: the request is dropped.</summary>
		[Route("api/friend/denial/*")]
		private Reply FriendDenial(Request req)
		{
			if (req.User == null)
			{
				return SessionError();
			}
			FriendRequestState request = RequestTo(req.User, IntArg(req, 3));
			if (request == null)
			{
				return FriendNg(FRIEND_ERROR);
			}
			State.friend_requests.Remove(request);
			return Answer(Map("status", "OK", "request_num", RequestNum(req.User)));
		}

		/// <summary>Every request sent to the user is dropped.</summary>
		[Route("api/friend/denial_all")]
		private Reply FriendDenialAll(Request req)
		{
			if (req.User == null)
			{
				return SessionError();
			}
			int id = req.User.data.id;
			State.friend_requests.RemoveAll(r => r.to_user_id == id);
			return Answer(Map("status", "OK", "request_num", RequestNum(req.User)));
		}

		/// <summary>friend/rescission/&lt;user id&gt;: the friendship ends on both sides.</summary>
		[Route("api/friend/rescission/*")]
		private Reply FriendRescission(Request req)
		{
			if (req.User == null)
			{
				return SessionError();
			}
			UserState friend = State.FindUser(IntArg(req, 3));
			if (friend == null || !req.User.friend_ids.Contains(friend.data.id))
			{
				return FriendNg(FRIEND_ERROR);
			}
			RemoveFriend(req.User, friend);
			RemoveFriend(friend, req.User);
			return Answer(Map("status", "OK", "user_data", ToMap(req.User.data)));
		}

		/// <summary>friend/request/&lt;user id&gt;: refused for oneself, an unknown user, a friend, a request already
		/// pending between the two either way, or when either is at the friend limit.</summary>
		[Route("api/friend/request/*")]
		private Reply FriendRequest(Request req)
		{
			if (req.User == null)
			{
				return SessionError();
			}
			int me = req.User.data.id;
			UserState to = State.FindUser(IntArg(req, 3));
			if (to == null || to == req.User || req.User.friend_ids.Contains(to.data.id)
				|| State.friend_requests.Exists(r => (r.from_user_id == me && r.to_user_id == to.data.id) || (r.from_user_id == to.data.id && r.to_user_id == me))
				|| IsFriendFull(req.User) || IsFriendFull(to))
			{
				return FriendNg(FRIEND_ERROR);
			}
			FriendRequestState request = new FriendRequestState();
			request.id = State.next_friend_request_id++;
			request.from_user_id = me;
			request.to_user_id = to.data.id;
			request.insert_date = Now();
			State.friend_requests.Add(request);
			return Answer(Map("status", "OK", "res", ToMap(request)));
		}

		/// <summary>The user of the field user_code (FriendScene): id, name, level, update_date, leader_card_id and leader_card.</summary>
		[Route("api/user/search")]
		private Reply UserSearch(Request req)
		{
			if (req.User == null)
			{
				return SessionError();
			}
			UserState user = State.FindUserByCode(req.Field("user_code"));
			if (user == null)
			{
				return FriendNg(FRIEND_ERROR);
			}
			Dictionary<string, object> res = ToMap(user.data);
			res["leader_card"] = LeaderCard(user);
			return FriendOk(res);
		}

		/// <summary>user/get_data/&lt;user_code&gt; (FriendSearchScene): the user's record, whose level and
		/// insert_date that scene reads as text.</summary>
		[Route("api/user/get_data/*")]
		private Reply UserGetData(Request req)
		{
			if (req.User == null)
			{
				return SessionError();
			}
			string[] segments = req.Path.Split('/');
			UserState user = State.FindUserByCode(segments[segments.Length - 1]);
			if (user == null)
			{
				return FriendNg(FRIEND_ERROR);
			}
			Dictionary<string, object> res = ToMap(user.data);
			res["level"] = user.data.level.ToString();
			res["insert_date"] = user.data.insert_date.ToString();
			return FriendOk(res);
		}

		/// <summary>The field comment becomes the user's comment (res); an empty one is refused.</summary>
		[Route("api/user/set_comment")]
		private Reply UserSetComment(Request req)
		{
			if (req.User == null)
			{
				return SessionError();
			}
			string comment = req.Field("comment");
			if (string.IsNullOrEmpty(comment))
			{
				return FriendNg(EMPTY_TEXT_ERROR);
			}
			req.User.data.comment = comment;
			req.User.data.update_date = Now();
			return FriendOk(comment);
		}

		private Reply FriendOk(object res)
		{
			return Answer(Map("status", "OK", "res", res));
		}

		private Reply FriendNg(int code)
		{
			return Answer(Map("status", "NG", "res", code));
		}

		private Dictionary<string, object> FriendEntry(UserState user, FriendRequestState request)
		{
			Dictionary<string, object> entry = Map("user_data", ToMap(user.data), "leader_card", LeaderCard(user));
			if (request != null)
			{
				entry["frirnd_req"] = ToMap(request);
			}
			return entry;
		}

		private FriendRequestState RequestTo(UserState user, int requestId)
		{
			return State.friend_requests.Find(r => r.id == requestId && r.to_user_id == user.data.id);
		}

		private int RequestNum(UserState user)
		{
			return State.friend_requests.FindAll(r => r.to_user_id == user.data.id).Count;
		}

		private static bool IsFriendFull(UserState user)
		{
			return user.friend_ids.Count >= user.data.friend_num_max + user.data.friend_num_max_ex_pay;
		}

		private static void AddFriend(UserState user, UserState friend)
		{
			if (!user.friend_ids.Contains(friend.data.id))
			{
				user.friend_ids.Add(friend.data.id);
			}
			user.data.friend_num = user.friend_ids.Count;
		}

		private static void RemoveFriend(UserState user, UserState friend)
		{
			user.friend_ids.Remove(friend.data.id);
			user.data.friend_num = user.friend_ids.Count;
		}

		/// <summary>The user's leader card (T_UserCardRecord's fields): the card data.leader_card_id names, else slot 1 of
		/// the first deck; null when the user has none.</summary>
		private Dictionary<string, object> LeaderCard(UserState user)
		{
			T_UserCardRecord card = user.FindCard(user.data.leader_card_id) ?? LeaderOf(user);
			return card == null ? null : ToMap(card);
		}
	}
}
