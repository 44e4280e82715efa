// Stand-in for the game's server: the first entry (FirstEntryScene, AgreementDialog, DB_T_UserData.UpdateTutoState):
// the terms of use list, the name, and the tutorial state.
using System.Collections.Generic;

namespace GameServerStandIn
{
	public partial class GameServer
	{
		/// <summary>The longest name taken (the client's InputDialog stops at 10 characters).</summary>
		private const int NAME_LENGTH_MAX = 10;

		/// <summary>The terms of use: [title, file under res/] for each tab of AgreementDialog.</summary>
		public List<string[]> Agreements = new List<string[]> { new string[] { "利用規約", "Agreement01.txt" } };

		[Route("api/information/get_agreement_list")]
		private Reply InformationGetAgreementList(Request req)
		{
			if (req.User == null)
			{
				return SessionError();
			}
			List<object> list = new List<object>();
			foreach (string[] agreement in Agreements)
			{
				list.Add(new List<object>(agreement));
			}
			return Answer(list);
		}

		/// <summary>The notices; none are kept here (AgreementDialog sends it on closing and reads nothing).</summary>
		[Route("api/information/get_list")]
		private Reply InformationGetList(Request req)
		{
			if (req.User == null)
			{
				return SessionError();
			}
			return Answer(new List<object>());
		}

		/// <summary>
		/// status OK with the name kept as res; status NG with res 20002 for an empty name, 10001 for one
		/// longer than the client allows (the codes FirstEntryScene and ProfileScene show).
		/// </summary>
		[Route("api/user/set_name")]
		private Reply UserSetName(Request req)
		{
			if (req.User == null)
			{
				return SessionError();
			}
			string name = (req.Field("name") ?? string.Empty).Trim();
			if (name.Length == 0)
			{
				return Answer(Map("status", "NG", "res", EMPTY_TEXT_ERROR));
			}
			if (name.Length > NAME_LENGTH_MAX)
			{
				return Answer(Map("status", "NG", "res", 10001));
			}
			req.User.data.name = name;
			req.User.data.update_date = Now();
			return Answer(Map("status", "OK", "res", name));
		}

		/// <summary>state OK when the tutorial moves on (or stays); state NG with the kept state as restore_state when it would go back.</summary>
		[Route("api/user/update_tutorial_state")]
		private Reply UserUpdateTutorialState(Request req)
		{
			if (req.User == null)
			{
				return SessionError();
			}
			int state = req.IntField("tuto_state", -1);
			if (state < req.User.data.tuto_state)
			{
				return Answer(Map("state", "NG", "restore_state", req.User.data.tuto_state));
			}
			req.User.data.tuto_state = state;
			req.User.data.update_date = Now();
			return Answer(Map("state", "OK"));
		}
	}
}
