/*
 * Drives FriendScene, FriendSearchScene and ProfileScene, and checks both what the screens show
 * and what the server state holds afterwards. Each test seeds users, friendships and friend
 * requests straight into Server.State with AddUser, MakeFriends and AddRequest, and Me also saves
 * the player on the device. Login has to come before any other scene: it registers the prefabs,
 * loads FriendSearchScene and syncs the user data. OpenFriendScene and OpenProfileScene build on
 * Login, then wait out the loading screen and the fade-in before a test touches the scene. Dialogs
 * are answered through Press and Enter, which first wait for the dialog to appear.
 */
using System.Linq;
using GameServerStandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Friends (FriendScene), the friend search (FriendSearchScene) and the profile (ProfileScene).</summary>
public class FriendTests : Play
{
	// ------------------------------------------------------------ FriendScene

	[Fact]
	public void FriendSceneListsFriendsAndPermitsARequest()
	{
		UserState me = Me();
		UserState friend = AddUser("Alice");
		// Alice is already a friend and Bob has a pending request to the player, so the friend
		// list and the request tab each start with one name.
		MakeFriends(me, friend);
		UserState asker = AddUser("Bob");
		AddRequest(asker, me);

		FriendScene scene = OpenFriendScene();
		Assert.Equal(new[] { "Alice" }, ListedNames());
		// One friend before the request is permitted, so the count reads 1/20.
		Assert.Equal("1/20", GameObject.Find("FriendNum").GetComponent<Text>().text);

		// Switching to the request tab replaces the list's nodes, hence the wait until Bob is the
		// only name.
		scene.onFriendCheckButton();
		Until(() => ListedNames().SequenceEqual(new[] { "Bob" }));
		Assert.True(GameObject.Find("AllDeniButton") != null);

		// Permitting asks for confirmation first, then reports the new friendship in a
		// NormalDialog.
		ListedNode("Bob").transform.Find("ModeRequest/Permit").GetComponent<Button>().onClick.Invoke();
		Press<YesNoDialog>("Window/Yes");
		Press<NormalDialog>("Window/Close", "Bobとフレンドになりました");

		// Permitting makes the friendship on both sides, raises friend_num from 1 to 2 and removes
		// the request.
		Assert.Contains(asker.data.id, me.friend_ids);
		Assert.Contains(me.data.id, asker.friend_ids);
		Assert.Equal(2, me.data.friend_num);
		Assert.Empty(Server.State.friend_requests);
		Assert.Equal("2/20", GameObject.Find("FriendNum").GetComponent<Text>().text);
		// The request tab is still the one shown, and it now has no nodes.
		Assert.Empty(ListedNames());
	}

	[Fact]
	public void FriendSceneDeniesAllRequestsAndKeepsTheFriends()
	{
		UserState me = Me();
		MakeFriends(me, AddUser("Alice"));
		AddRequest(AddUser("Bob"), me);
		AddRequest(AddUser("Carol"), me);
		UserState other = AddUser("Dave");
		// A request the player sent to Dave, which denying all must leave alone.
		AddRequest(me, other);

		FriendScene scene = OpenFriendScene();
		scene.onRequestAllDeteil();
		Press<YesNoDialog>("Window/Yes");
		Press<NormalDialog>("Window/Close", "全て拒否しました");
		// Waits until only Alice's node is found, once the nodes of the denied requests are gone.
		Until(() => UnityEngine.Object.FindObjectsOfType<FriendNode>().Length == 1);

		// Only the requests sent to the user go; the one the user sent stays.
		Assert.Single(Server.State.friend_requests);
		Assert.Equal(other.data.id, Server.State.friend_requests[0].to_user_id);
		// With every incoming request denied, GameWork.TempWork.m_friendRequest is back to 0.
		Assert.Equal(0, GameWork.TempWork.m_friendRequest);
		FriendNode[] nodes = UnityEngine.Object.FindObjectsOfType<FriendNode>();
		Assert.Equal(new[] { "Alice" }, nodes.Select(n => n.transform.Find("Name").GetComponent<Text>().text));
	}

	[Fact]
	public void FriendSceneEndsAFriendshipFromTheProfile()
	{
		UserState me = Me();
		UserState friend = AddUser("Alice");
		// The comment is set so the wait below can tell that the profile has been filled with this
		// friend's data.
		friend.data.comment = "hello";
		MakeFriends(me, friend);

		FriendScene scene = OpenFriendScene();
		// The detail button of Alice's node opens the profile panel inside FriendScene.
		ListedNode("Alice").transform.Find("ModeNormal/Deteil").GetComponent<Button>().onClick.Invoke();
		Until(() => GameObject.Find("Profile") != null && GameObject.Find("UserProfile/UserData/Comment").GetComponent<Text>().text == "hello");
		Assert.Equal("Alice", GameObject.Find("UserProfile/UserData/Name").GetComponent<Text>().text);

		scene.OnFriendReleaseButton();
		Press<YesNoDialog>("Window/Yes");
		Press<NormalDialog>("Window/Close", "フレンド解除しました");
		Until(() => GameObject.Find("Profile") == null);
		EngineLoop.RunFrame();

		// Ending the friendship removes it from both users, and the list and the count of 0/20
		// follow.
		Assert.Empty(me.friend_ids);
		Assert.Empty(friend.friend_ids);
		Assert.Empty(ListedNames());
		Assert.Equal("0/20", GameObject.Find("FriendNum").GetComponent<Text>().text);
	}

	// ------------------------------------------------------------ FriendSearchScene

	[Fact]
	public void FriendSearchFindsAnExistingCodeAndNotAnUnknownOne()
	{
		Me();
		UserState found = AddUser("Alice");
		Login();
		// Login leaves FriendSearchScene open, so the search runs in it directly.
		FriendSearchScene scene = UnityEngine.Object.FindObjectOfType<FriendSearchScene>();

		Search(scene, found.data.user_code);
		Until(() => SearchText("NameValue") == "Alice");
		Assert.Equal("1", SearchText("LevelValue"));
		// The start date is shown as the insert_date value turned to text, which AddUser set 7200
		// before GameServer.Now().
		Assert.Equal(found.data.insert_date.ToString(), SearchText("StartDateValue"));

		// A code no seeded user has, so the server finds nobody.
		Search(scene, "999999999");
		Press<NormalDialog>("Window/Close", "ユーザーが見つかりませんでした");
		Assert.Equal(string.Empty, SearchText("NameValue"));
		// The failed search forgets the user found before: a request asks for a search first.
		scene.onRequestButton();
		Press<NormalDialog>("Window/Close", "ユーザーを検索してください");
		Assert.Empty(Server.State.friend_requests);
	}

	[Fact]
	public void FriendSearchSendsARequestOnceAndTheSecondIsRefused()
	{
		UserState me = Me();
		UserState found = AddUser("Alice");
		Login();
		FriendSearchScene scene = UnityEngine.Object.FindObjectOfType<FriendSearchScene>();
		Search(scene, found.data.user_code);
		Until(() => SearchText("NameValue") == "Alice");

		// The first request succeeds; a second one to the same user is refused, and the server
		// keeps only the first.
		scene.onRequestButton();
		Press<NormalDialog>("Window/Close", "申請しました");
		scene.onRequestButton();
		Press<NormalDialog>("Window/Close", "申請に失敗しました");

		FriendRequestState request = Assert.Single(Server.State.friend_requests);
		Assert.Equal(me.data.id, request.from_user_id);
		Assert.Equal(found.data.id, request.to_user_id);
	}

	// ------------------------------------------------------------ ProfileScene

	[Fact]
	public void ProfileChangesTheCommentAndTheName()
	{
		UserState me = Me();
		ProfileScene scene = OpenProfileScene();

		scene.onCommentButton();
		Enter("a comment over two lines");
		// The shown comment breaks after its thirteenth character, "a comment ove" then "r two
		// lines", while the server stores it unbroken.
		Until(() => GameObject.Find("UserProfile/UserData/Comment").GetComponent<Text>().text == "a comment ove\nr two lines");
		Assert.Equal("a comment over two lines", me.data.comment);

		scene.onNameButton();
		Enter("Sage");
		Until(() => GameObject.Find("UserProfile/UserData/Name").GetComponent<Text>().text == "Sage");
		Assert.Equal("Sage", me.data.name);
		// The new name also reaches the device's user table, not only the server.
		Assert.Equal("Sage", SingletonMonoBehaviour<DB_T_UserData>.Instance.GetMine().name);
	}

	[Fact]
	public void ProfileRefusesAnEmptyName()
	{
		UserState me = Me();
		ProfileScene scene = OpenProfileScene();

		scene.onNameButton();
		Enter(string.Empty);
		Press<NormalDialog>("Window/Close", "名前を入力してください");
		// The empty name leaves both the server and the shown name at Hero.
		Assert.Equal("Hero", me.data.name);
		Assert.Equal("Hero", GameObject.Find("UserProfile/UserData/Name").GetComponent<Text>().text);
	}

	// ------------------------------------------------------------ users on the server

	/// <summary>The player: a returning user (a leader card on the server; the saves and the master data of the cards on
	/// the device).</summary>
	UserState Me()
	{
		UserState me = AddUser("Hero");
		me.social_id = "friendtestplayer";
		SaveOnDevice(me, 0);
		WriteMasters("m_card", "m_leader_skill");
		return me;
	}

	/// <summary>Logs the player in as the title does, from FriendSearchScene (whose script builds the shared Singleton).</summary>
	void Login()
	{
		RegisterPrefabs();
		LoadScene("FriendSearchScene", BuildFriendSearchScene);
		// SyncUserData is run to its end through Run, as the title would log in; the test fails
		// here if the sync reports no success.
		UserDataAccessor accessor = SingletonMonoBehaviour<UserDataAccessor>.Instance;
		Run(accessor, accessor.SyncUserData());
		Assert.True(accessor.IsSuccess());
	}

	UserState AddUser(string name)
	{
		UserState user = ServerUser(null, name, 0);
		// The join date lies earlier than the last login, 7200 against 3600 before
		// GameServer.Now(); the search test compares the shown start date with insert_date.
		user.data.insert_date = GameServer.Now() - 7200;
		user.data.last_login_date = GameServer.Now() - 3600;
		// Each user leads with a copy of card 1 added to that user's own cards.
		user.data.leader_card_id = Server.AddCard(user, 1).id;
		return user;
	}

	static void MakeFriends(UserState a, UserState b)
	{
		// Adds each id to the other's list and sets friend_num from the list's length; calling it
		// twice for one pair would list the friend twice.
		a.friend_ids.Add(b.data.id);
		a.data.friend_num = a.friend_ids.Count;
		b.friend_ids.Add(a.data.id);
		b.data.friend_num = b.friend_ids.Count;
	}

	void AddRequest(UserState from, UserState to)
	{
		FriendRequestState request = new FriendRequestState();
		// Ids come from the server's counter, read and then advanced, so each seeded request has
		// its own id.
		request.id = Server.State.next_friend_request_id++;
		request.from_user_id = from.data.id;
		request.to_user_id = to.data.id;
		Server.State.friend_requests.Add(request);
	}

	// ------------------------------------------------------------ driving the scenes

	FriendScene OpenFriendScene()
	{
		Login();
		LoadScene("FriendScene", BuildFriendScene);
		WaitOpened();
		return UnityEngine.Object.FindObjectOfType<FriendScene>();
	}

	ProfileScene OpenProfileScene()
	{
		Login();
		LoadScene("ProfileScene", BuildProfileScene);
		WaitOpened();
		return UnityEngine.Object.FindObjectOfType<ProfileScene>();
	}

	/// <summary>Waits until the scene's start is over: the loading screen closed and the fade-in done (the scene
	/// takes no input before).</summary>
	static void WaitOpened()
	{
		Until(() => !SingletonMonoBehaviour<Loading>.Instance.IsUpdate());
		Fade fade = UnityEngine.Object.FindObjectOfType<MainSceneBase>().GetComponent<Fade>();
		// The wait for the fade to start comes first: waiting only for it to be idle could pass
		// before the fade-in has begun.
		Until(() => fade.IsUpdate());
		Until(() => !fade.IsUpdate());
	}

	static string[] ListedNames()
	{
		// Reads the Name text of each child in order, so the tests can compare the list as a
		// sequence.
		Transform list = GameObject.Find("Friendlist/Scrollarea/List").transform;
		return Enumerable.Range(0, list.childCount).Select(i => list.GetChild(i).Find("Name").GetComponent<Text>().text).ToArray();
	}

	static GameObject ListedNode(string name)
	{
		// First throws when no FriendNode shows that name, so the test fails at this point.
		return UnityEngine.Object.FindObjectsOfType<FriendNode>().First(n => n.transform.Find("Name").GetComponent<Text>().text == name).gameObject;
	}

	static void Search(FriendSearchScene scene, string code)
	{
		GameObject.Find("FriendIDInput/InputText").GetComponent<Text>().text = code;
		scene.onSearchButton();
	}

	static string SearchText(string name)
	{
		return GameObject.Find("UserInfo/" + name).GetComponent<Text>().text;
	}

	/// <summary>Waits for a dialog of type T (whose text holds message, if given) and presses its button at path.</summary>
	static void Press<T>(string button, string message = null) where T : DialogBase
	{
		T dialog = null;
		Until(() =>
		{
			// A null message accepts the first dialog of type T; otherwise line breaks are removed
			// before matching, so a message wrapped over lines still matches its one-line text.
			dialog = UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(d => message == null
				|| d.transform.Find("Window/Message").GetComponent<Text>().text.Replace("\n", "").Contains(message));
			return dialog != null;
		});
		// The button path is relative to the dialog, such as Window/Yes.
		dialog.transform.Find(button).GetComponent<Button>().onClick.Invoke();
	}

	static void Enter(string text)
	{
		InputDialog dialog = null;
		// The text goes into the InputField before Enter is pressed, as a user typing it would.
		Until(() => (dialog = UnityEngine.Object.FindObjectOfType<InputDialog>()) != null);
		dialog.transform.Find("Window/InputField").GetComponent<InputField>().text = text;
		dialog.transform.Find("Window/Enter").GetComponent<Button>().onClick.Invoke();
	}

	// ------------------------------------------------------------ what the scene files and prefabs hold

	static void BuildFriendScene()
	{
		// The tests reach these objects by the ends of their paths, such as
		// Friendlist/Scrollarea/List and NumFrame/FriendNum.
		Make("GUI/Canvas/NodePool");
		Make("GUI/Canvas/ListMode/Friendlist/Scrollarea/List", typeof(RectTransform));
		Make("GUI/Canvas/ListMode/Friendlist/Scrollbar", typeof(Scrollbar));
		Make("GUI/Canvas/ListMode/TextEmptyMess", typeof(Text));
		Make("GUI/Canvas/SerchMode/MyIDInput", typeof(InputField));
		Make("GUI/Canvas/SerchMode/FriendIDInput/InputText", typeof(Text));
		Make("GUI/Canvas/SerchMode/ResultPanel");
		Make("GUI/Canvas/NumFrame/FriendNum", typeof(Text));
		Make("GUI/Canvas/NumFrame", typeof(RectTransform));
		// Each of the three tabs gets a Button with an Image child; only FriendCheck also gets an
		// Icon.
		foreach (string tab in new[] { "FriendList", "FriendSearch", "FriendCheck" })
		{
			Make("GUI/Canvas/Tabs/" + tab + "/Image", typeof(Image));
			Make("GUI/Canvas/Tabs/" + tab, typeof(Button));
		}
		Make("GUI/Canvas/Tabs/FriendCheck/Icon", typeof(Image));
		Make("GUI/Canvas/AllDeniButton", typeof(Button));
		// FriendScene holds its own profile panel, which the friend-release test opens from a
		// node.
		BuildUserProfile("GUI/Canvas/Profile/UserProfile");
		Make("GUI/Canvas/Profile", typeof(Image));
		Header("GUI/Canvas/OverUI");
	}

	static void BuildFriendSearchScene()
	{
		Make("GUI/Canvas/FriendIDInput/InputText", typeof(Text));
		// The four result fields that SearchText reads back.
		foreach (string name in new[] { "NameValue", "LevelValue", "StartDateValue", "CommentValue" })
		{
			Make("GUI/Canvas/UserInfo/" + name, typeof(Text));
		}
		Make("GUI/Canvas/OverUI");
	}

	static void BuildProfileScene()
	{
		BuildUserProfile("GUI/Canvas/UserProfile");
		Header("GUI/Canvas/OverUI");
	}

	/// <summary>
	/// Shared by FriendScene's profile panel and ProfileScene, so both have the same Name, Comment,
	/// Rank and leader card area.
	/// </summary>
	static void BuildUserProfile(string path)
	{
		Make(path + "/UserData/Name", typeof(Text));
		Make(path + "/UserData/Comment", typeof(Text));
		Number(path + "/UserData/Rank");
		Make(path + "/LeaderCardArea", typeof(RectTransform));
		Make(path, typeof(UserProfile));
	}

	static void RegisterPrefabs()
	{
		NormalDialogPrefab();
		YesNoDialogPrefab();
		InputDialogPrefab();

		// Each friend or request in the list is made from this node; ListedNames and ListedNode
		// read its Name child, and the tests press its Deteil and Permit buttons.
		GameObject node = Prefab("ja/LocalTex/Friend/FriendNode");
		foreach (string text in new[] { "Name", "ModeRequest/Comment", "CardName", "LeaderSkill", "LoginValue" })
		{
			Child(node, text, typeof(Text));
		}
		Number(node, "RankValue");
		Child(node, "IconRoot", typeof(RectTransform));
		Child(node, "ModeNormal/Deteil", typeof(Button));
		Child(node, "ModeRequest/Permit", typeof(Button));
		Child(node, "ModeRequest/Denial", typeof(Button));
		Child(node, "", typeof(Image), typeof(FriendNode));

		// The leader card of the profile (CardObject) and the card icon of a friend node (CardIconObject).
		CardIcon(Prefab("com/Sprite/Card/Card"), "", typeof(CardObject));
		CardIcon(Prefab("com/Sprite/Card/CardIcon", typeof(RectTransform)), "");
	}
}
