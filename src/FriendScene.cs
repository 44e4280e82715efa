/*
 * Drives a friend screen with three tabs: the player's friends, a user search and incoming friend
 * requests. SceaneStart fetches friends and pending requests from the server, records each entry's
 * user and leader card data in the DB_T_UserData and DB_T_UserCard singletons, and builds one
 * FriendNode per entry, all kept in listNode and first parked under the pool root. SetListMode
 * then moves nodes between the pool and the visible list, depending on whether friendReqID is zero
 * (a friend) or not (a request). A tab button closes the UI with a tween, and SetMode then swaps
 * panels and reopens it. Approve, deny, deny-all, search, request and remove all call the server
 * through the shared www component and update nodes, counters and the request badge from its
 * reply.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;
using System;


public class FriendScene : MainSceneBase
{
	/// <summary>
	/// MODE.NUM has no case in SetMode's switches. In SetListMode it falls to the default branch,
	/// which pools every node.
	/// </summary>
	public enum MODE
	{
		MYLIST,
		SERCH,
		CHECK,
		NUM,
	};

	// レスポンス受け取り用のクラス
	private WWW_Array www;

	//ノード
	GameObject friendNode = null;

	//ルート
	GameObject overUI = null;
	GameObject listMode = null;
	GameObject serchMode = null;
	GameObject friendListRoot = null;
	/// <summary>
	/// Parent for nodes hidden in the current tab. Tab changes reparent nodes instead of rebuilding
	/// them, so the server lists are fetched only once, in SceaneStart.
	/// </summary>
	GameObject nodePoolRoot = null;

	//ボタンのオブジェクト
	GameObject btnObjList = null;
	GameObject btnObjSearch = null;
	GameObject btnObjCheck = null;
	/// <summary>
	/// Badge on the request tab. It is hidden whenever the cached request count is zero or below,
	/// and nothing in this class activates it again.
	/// </summary>
	GameObject btnObjCheckIcon = null;

	//プロフィールデータ管理
	UserProfile userProfile = null;

	//プロフィールマスク
	Image profileMask = null;

	//リスト部のメッセージテキスト
	Text textEmptyMess = null;

	//検索結果パネル
	GameObject SerchResultPanel = null;

	//フレンド数
	Text textFriendNum = null;

	/// <summary>
	/// Every tab button sets this back to 1, so each newly shown list opens scrolled to the same
	/// end.
	/// </summary>
	Scrollbar friendScrollBar = null;

	/// <summary>
	/// Frame around the friend count, slid in and out by FriendNumMove.
	/// </summary>
	RectTransform friendNum;

	//全申請拒否ボタン
	Button btnAllDeni;

	//フレンドノード
	List<FriendNode> listNode = null;

	//リストの状態
	MODE modeList;

	//検索したユーザーのID
	int searchID = 0;

	//----------------------------------------------------
	protected override void SceaneAwake()
	{
		//レスポンス用クラス
		www = gameObject.AddComponent<WWW_Array>();

		//ノード読み込み
		friendNode = (GameObject)Resources.Load("ja/LocalTex/Friend/FriendNode");

		//ルート取得
		nodePoolRoot = GameObject.Find("NodePool");
		// These lookups happen before anything is deactivated, because GameObject.Find only
		// returns active objects.
		listMode = GameObject.Find("ListMode");
		serchMode = GameObject.Find("SerchMode");
		friendListRoot = GameObject.Find("Friendlist/Scrollarea/List");
		friendScrollBar = GameObject.Find("Friendlist/Scrollbar").GetComponent<Scrollbar>();
		overUI = GameObject.Find("OverUI");

		//プロフィール系
		userProfile = GameObject.Find("UserProfile").GetComponent<UserProfile>();
		// The overlay is opened and closed by toggling this image's GameObject in OpenProfile and
		// CloseProfile.
		profileMask = GameObject.Find("Profile").GetComponent<Image>();

		textEmptyMess = GameObject.Find("TextEmptyMess").GetComponent<Text>();

		//検索系
		SerchResultPanel = GameObject.Find("ResultPanel");
		// The panel is hidden only after the lookup so the reference stays usable; SearchUser
		// activates it again on a successful search.
		SerchResultPanel.SetActive(false);

		//フレンド数
		textFriendNum = GameObject.Find("FriendNum").GetComponent<Text>();

		btnObjList = GameObject.Find("FriendList");
		btnObjSearch = GameObject.Find("FriendSearch");
		btnObjCheck = GameObject.Find("FriendCheck");

		//チェックアイコン
		btnObjCheckIcon = btnObjCheck.transform.FindChild("Icon").gameObject;
		if (btnObjCheckIcon != null)
		{
			// m_friendRequest is the shared count of pending requests. The badge is only ever
			// hidden here, never forced visible.
			if (GameWork.TempWork.m_friendRequest <= 0)
			{
				btnObjCheckIcon.SetActive(false);
			}
		}

		friendNum = GameObject.Find("NumFrame").GetComponent<RectTransform>();

		// The list tab starts in the pressed state, with its button disabled and its image greyed
		// to 0.5. This matches the MYLIST mode that SceaneStart sets.
		btnObjList.GetComponent<Button>().enabled = false;
		btnObjList.transform.Find("Image").GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f);

		btnAllDeni = GameObject.Find("AllDeniButton").GetComponent<Button>();
		// The deny-all button is only shown while the CHECK tab is active (see SetMode).
		btnAllDeni.gameObject.SetActive(false);

		listNode = new List<FriendNode>();
	}

	//----------------------------------------------------
	protected override IEnumerator SceaneStart()
	{
		// フレンド全て情報取得
		yield return StartCoroutine(www.Access(GameDefine.URL_DOMAIN_API + "friend/get_all/", true));

		// Any status other than OK skips node creation, so the list later shows the empty message.
		if ((string)www.m_Dict["status"] == "OK")
		{
			//データ群取得
			List<object> data = (List<object>)www.m_Dict["res"];

			for (int i = 0; i < data.Count; i++)
			{
				// Each entry is created under the pool first. SetListMode later moves the ones
				// that belong to the current tab under the list root.
				GameObject node = GameObject.Instantiate(friendNode) as GameObject;
				node.transform.SetParent(nodePoolRoot.transform, false);
				node.name = "friendNode" + i;

				//ノードにデータセット
				Dictionary<string, object> setData = (Dictionary<string, object>)data[i];

				//プレイヤーデータ登録
				SingletonMonoBehaviour<DB_T_UserData>.Instance.Add((Dictionary<string, object>)setData["user_data"]);
				//カードデータ登録
				SingletonMonoBehaviour<DB_T_UserCard>.Instance.Add((Dictionary<string, object>)setData["leader_card"]);
				//子要素にセット
				FriendNode fNode = node.GetComponent<FriendNode>();
				//ユーザーデータセット
				fNode.SetUserData((Dictionary<string, object>)data[i]);

				//リストに追加
				listNode.Add(fNode);
			}
			
		}

		// フレンド申請情報取得
		yield return StartCoroutine(www.Access(GameDefine.URL_DOMAIN_API + "friend/get_request/", true));

		// Request entries have the same shape as friend entries: user_data and leader_card
		// dictionaries inside each element of res.
		if ((string)www.m_Dict["status"] == "OK")
		{
			//データ群取得
			List<object> data = (List<object>)www.m_Dict["res"];

			for (int i = 0; i < data.Count; i++)
			{
				GameObject node = GameObject.Instantiate(friendNode) as GameObject;
				node.transform.SetParent(nodePoolRoot.transform, false);
				node.name = "requestNode" + i;

				//ノードにデータセット
				Dictionary<string, object> setData = (Dictionary<string, object>)data[i];

				//プレイヤーデータ登録
				SingletonMonoBehaviour<DB_T_UserData>.Instance.Add((Dictionary<string, object>)setData["user_data"]);
				//カードデータ登録
				SingletonMonoBehaviour<DB_T_UserCard>.Instance.Add((Dictionary<string, object>)setData["leader_card"]);
				//子要素にセット
				FriendNode fNode = node.GetComponent<FriendNode>();
				//ユーザーデータセット
				fNode.SetUserData((Dictionary<string, object>)data[i]);
				//リクエストモード
				fNode.SetRequestMode(true);
				//リストに追加
				listNode.Add(fNode);
			}
		}

		//リスト状態を初期化
		modeList = MODE.MYLIST;

		//リストの初期化
		SetListMode(modeList);

		//プロフィールマスクを通常状態に
		profileMask.gameObject.SetActive(false);

		// The friend label reads friend_num over the maximum. For example, friend_num 12 with a
		// maximum of 50 gives "12/50".
		T_UserDataRecord ud = SingletonMonoBehaviour<DB_T_UserData>.Instance.GetMine();

		//現在のフレンド数
		textFriendNum.text = ud.friend_num + "/" + ud.GetFreindNumMax();

		//自分のIDをセット
		GameObject.Find("MyIDInput").transform.GetComponent<InputField>().text = ud.user_code;

		// 検索モードoff
		serchMode.SetActive(false);

		//アニメーション中オブジェクトのリセット
		ResetUIAnimeObject();

		//BGMロード
		yield return StartCoroutine(SoundManager.Instance.PlayBGMAsync("MD21", false));

		//SEのロード
		yield return StartCoroutine(SoundManager.Instance.LoadSEAsync("0212", -1));

		yield return null;
	}

	//----------------------------------------------------
	protected override void SceaneUpdate()
	{
		// -1 means nothing was clicked this frame. Any other value is compared with the three
		// click IDs that each node exposes.
		int selID = UIEventCtr.Instance.GetClickID();

		//----------------------------
		//フレンドノードボタンのクリックチェック
		//----------------------------

		if (selID != -1)
		{
			foreach (FriendNode n in listNode)
			{
				if (selID == n.instID_Permit)
				{
					// The node is captured in a local so that the dialog's yes callback acts on
					// this node after the loop has finished.
					FriendNode tgtNode = n;

					// The first delegate runs only when the player confirms. Passing null for the
					// second means cancelling does nothing.
					DialogManager.Instance.YesNo(overUI, "承認しますか？",
						delegate()
						{
							StartCoroutine(permitExex(tgtNode));
						},null);
				}

				if (selID == n.instID_Denial)
				{
					FriendNode tgtNode = n;

					DialogManager.Instance.YesNo(overUI, "拒否しますか？",
						delegate()
						{
							StartCoroutine(denialExex(tgtNode));
						},null);
				}

				if (selID == n.instID_Deteil)
				{
					// The detail button opens the profile overlay for that node's user.
					OpenProfile(n.userID);
					SoundManager.Instance.PlaySE("0204", false, 0f);
				}
			}
		}
	}

	//----------------------------------------------------
	protected override void SceaneOnDestroy()
	{
	}

	//------------------------------------------------
	//ボタンイベント
	//------------------------------------------------
	public void onFriendListButton()
	{
		// The pressed tab is disabled and greyed so it cannot be pressed again while the UI
		// animates out. SetMode re-enables only the other two tabs.
		btnObjList.GetComponent<Button>().enabled = false;
		btnObjList.transform.Find("Image").GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f);

		friendScrollBar.value = 1f;

		//フレンドボタンをアニメーションで動かす
		GoTweenFlow flow = CloseUI(false, false, true, false);

		// The mode switch waits for the close animation to finish, so panels are swapped while
		// they are off screen.
		flow.setOnCompleteHandler((x) =>
		{
			StartCoroutine(SetMode(MODE.MYLIST));
		});

		// Only the friend list tab slides the friend count back in. The other two tabs push it
		// out.
		FriendNumMove(true);

		SoundManager.Instance.PlaySE("0207", false, 0f);
	}

	public void onFriendSearchButton()
	{
		btnObjSearch.GetComponent<Button>().enabled = false;
		btnObjSearch.transform.Find("Image").GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f);

		friendScrollBar.value = 1f;

		//フレンドボタンをアニメーションで動かす
		GoTweenFlow flow = CloseUI(false, false, true, false);

		flow.setOnCompleteHandler((x) =>
		{
			StartCoroutine(SetMode(MODE.SERCH));
		});

		FriendNumMove(false);

		SoundManager.Instance.PlaySE("0207", false, 0f);
	}

	public void onFriendCheckButton()
	{
		btnObjCheck.GetComponent<Button>().enabled = false;
		btnObjCheck.transform.Find("Image").GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f);

		friendScrollBar.value = 1f;

		//フレンドボタンをアニメーションで動かす
		GoTweenFlow flow = CloseUI(false,false,true,false);

		flow.setOnCompleteHandler((x) =>
		{
			StartCoroutine(SetMode(MODE.CHECK));
		});

		FriendNumMove(false);

		SoundManager.Instance.PlaySE("0207", false, 0f);
	}

	//------------------------------------------------
	//リストモードの設定
	//------------------------------------------------
	IEnumerator SetMode(MODE mode)
	{
		modeList = mode;

		//他のタブボタンを有効に戻す
		switch (modeList)
		{
			// This switch restores the two tabs that are not the new mode to enabled and full
			// colour. The new tab keeps the disabled state set by its handler.
			case MODE.MYLIST:
				btnObjSearch.GetComponent<Button>().enabled = true;
				btnObjSearch.transform.Find("Image").GetComponent<Image>().color = new Color(1f, 1f, 1f);
				btnObjCheck.GetComponent<Button>().enabled = true;
				btnObjCheck.transform.Find("Image").GetComponent<Image>().color = new Color(1f, 1f, 1f);
				break;
			case MODE.SERCH:
				btnObjList.GetComponent<Button>().enabled = true;
				btnObjList.transform.Find("Image").GetComponent<Image>().color = new Color(1f, 1f, 1f);
				btnObjCheck.GetComponent<Button>().enabled = true;
				btnObjCheck.transform.Find("Image").GetComponent<Image>().color = new Color(1f, 1f, 1f);
				break;
			case MODE.CHECK:
				btnObjList.GetComponent<Button>().enabled = true;
				btnObjList.transform.Find("Image").GetComponent<Image>().color = new Color(1f, 1f, 1f);
				btnObjSearch.GetComponent<Button>().enabled = true;
				btnObjSearch.transform.Find("Image").GetComponent<Image>().color = new Color(1f, 1f, 1f);
				break;
		}

		//クリックアニメを待つ
		yield return new WaitForSeconds(0.1f);

		// MYLIST and CHECK share the listMode panel. They differ only in which nodes SetListMode
		// shows, whether deny-all is visible, and whether the header's event buttons are enabled.
		switch (modeList)
		{
			case MODE.MYLIST:
				listMode.SetActive(true);
				serchMode.SetActive(false);
				SetListMode(modeList);
				btnAllDeni.gameObject.SetActive(false);
				//フッターボタンは有効
				GetHeader().SetEventBtnEnable(true);
				break;
			case MODE.SERCH:
				serchMode.SetActive(true);
				listMode.SetActive(false);
				//フッターボタンは有効
				GetHeader().SetEventBtnEnable(true);
				break;
			case MODE.CHECK:
				listMode.SetActive(true);
				serchMode.SetActive(false);
				SetListMode(modeList);
				btnAllDeni.gameObject.SetActive(true);
				//フッターボタンは無効
				GetHeader().SetEventBtnEnable(false);
				break;
		}

		//アニメーション中オブジェクトのリセット
		ResetUIAnimeObject();

		//クリックアニメのリセット
		UIEventCtr.Instance.RefLesh();

		//クリックアニメを待つ
		yield return new WaitForSeconds(0.1f);

		//出現時じゃないので無条件でアニメーション開始
		OpenUI(false, false, true, false);

		// OpenUI is started just before this line, so the coroutine ends without waiting for the
		// open animation.
		yield return null;
	}

	//------------------------------------------------
	//リストの設定
	//------------------------------------------------
	public void SetListMode(MODE mode)
	{
		bool isAdd;
		bool isEmpty = true;
		// Every node is placed on each call, so the list root only ever holds nodes that belong to
		// the requested mode.
		foreach (FriendNode node in listNode)
		{
			//リストにIn判定
			isAdd = false;
			switch (mode)
			{
				case MODE.MYLIST:
					// A friendReqID of 0 marks an accepted friend. Any other value marks a pending
					// request.
					if (node.friendReqID == 0)
						isAdd = true;
					break;
				
				case MODE.CHECK:
					if (node.friendReqID != 0)
						isAdd = true;
					break;

				// SERCH and NUM pool every node, leaving isEmpty true. The empty message is then
				// shown with blank text.
				default:
					break;
			}

			//リストに表示
			if (isAdd)
			{
				// Passing false for worldPositionStays lets the node take its layout from the list
				// root instead of keeping its pooled position.
				node.transform.SetParent(friendListRoot.transform, false);
				isEmpty = false;
			}
			else
			{
				//プールに格納
				node.transform.SetParent(nodePoolRoot.transform, false);
			}
		}

		//リスト内に要素なし
		if (isEmpty)
		{
			textEmptyMess.gameObject.SetActive(true);
			switch (mode)
			{
				case MODE.MYLIST:
					textEmptyMess.text = "フレンドがいません";
					break;
				case MODE.CHECK:
					textEmptyMess.text = "フレンド申請はきていません";
					break;
				default:
					textEmptyMess.text = "";
					break;
			}
		}
		else
		{
			textEmptyMess.gameObject.SetActive(false);
		}
	}

	//------------------------------------------------
	//承認実行
	//------------------------------------------------
	IEnumerator permitExex(FriendNode node)
	{
		// The approval targets the request ID, not the user ID.
		yield return StartCoroutine(www.Access(GameDefine.URL_DOMAIN_API + "friend/permit/" + node.friendReqID, true));

		if ((string)www.m_Dict["status"] == "OK")
		{
			DialogManager.Instance.Normal(overUI, SingletonMonoBehaviour<DB_T_UserData>.Instance.Get(node.userID).name + "とフレンドになりました。",null);

			// Clearing the request flag and ID turns this node into a friend. Pooling it hides it
			// from the request list, and the next SetListMode(MYLIST) will show it among friends.
			node.SetRequestMode(false);
			node.friendReqID = 0;
			node.transform.SetParent(nodePoolRoot.transform, false);

			//フレンド数をカウントしなおし
			int cnt = 0;
			// The friend count is rebuilt from local nodes. For example, 3 existing friends plus
			// the one just approved gives 4.
			foreach (FriendNode n in listNode)
			{
				if (n.friendReqID == 0)
				{
					cnt++;
				}
			}
			// 自分のユーザデータ取得
			SingletonMonoBehaviour<DB_T_UserData>.Instance.Add((Dictionary<string, object>)www.m_Dict["user_data"]);
			// The shown count comes from that local tally, while the maximum comes from the user
			// data in this reply.
			textFriendNum.text = cnt + "/" + SingletonMonoBehaviour<DB_T_UserData>.Instance.GetMine().GetFreindNumMax();

			//リクエスト申請数
			GameWork.TempWork.m_friendRequest = Convert.ToInt32(www.m_Dict["request_num"]);
			//フッターのアイコンセット
			if (GameObject.Find("Footer") != null)
				GameObject.Find("Footer").GetComponent<Footer>().SetFriendRequestNum(GameWork.TempWork.m_friendRequest);

			//フレンドタブのアイコンセット
			if (btnObjCheckIcon != null)
			{
				// The badge is refreshed from request_num in the reply, not from the number of
				// local request nodes.
				if (GameWork.TempWork.m_friendRequest <= 0)
				{
					btnObjCheckIcon.SetActive(false);
				}
			}
		}
		else
		{
			DialogManager.Instance.Normal(overUI, "失敗しました", null);
		}
	}

	//------------------------------------------------
	//拒否実行
	//------------------------------------------------
	IEnumerator denialExex(FriendNode node)
	{
		yield return StartCoroutine(www.Access(GameDefine.URL_DOMAIN_API + "friend/denial/" + node.friendReqID, true));

		if ((string)www.m_Dict["status"] == "OK")
		{
			// The node is removed and destroyed only in the dialog's close callback, so it stays
			// visible until the message is dismissed.
			DialogManager.Instance.Normal(overUI, SingletonMonoBehaviour<DB_T_UserData>.Instance.Get(node.userID).name + "からの申請を\n拒否しました。",
				delegate()
				{
					// Removing the node from listNode before destroying it keeps SceaneUpdate and
					// SetListMode from touching a destroyed node.
					listNode.Remove(node);
					Destroy(node.gameObject);
					//リストを再設定
					SetListMode(MODE.CHECK);
				},"");

			//リクエスト申請数
			GameWork.TempWork.m_friendRequest = Convert.ToInt32(www.m_Dict["request_num"]);
			//フッターのアイコンセット
			if (GameObject.Find("Footer") != null)
				GameObject.Find("Footer").GetComponent<Footer>().SetFriendRequestNum(GameWork.TempWork.m_friendRequest);

			//フレンドタブのアイコンセット
			if (btnObjCheckIcon != null)
			{
				if (GameWork.TempWork.m_friendRequest <= 0)
				{
					btnObjCheckIcon.SetActive(false);
				}
			}
		}
		else
		{
			DialogManager.Instance.Normal(overUI, "失敗しました", null);
		}
	}

	//------------------------------------------------
	//ユーザーIDをコピー
	//------------------------------------------------

	[DllImport("__Internal")]
	private static extern void ClipboardCopy(string copyMessage);

	/// <summary>
	/// Copies the player's code to the Android clipboard through JNI. It takes the current activity
	/// and posts a task to its UI thread, which creates a plain-text ClipData and sets it as the
	/// primary clip.
	/// </summary>
	public void onIDCopyButton()
	{
		string cpyText = GameObject.Find("MyIDInput").transform.GetComponent<InputField>().text;

		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity");

		// The clipboard calls run on Android's UI thread through runOnUiThread rather than on
		// Unity's thread.
		activity.Call("runOnUiThread", new AndroidJavaRunnable( () =>
		{
			AndroidJavaObject cb = activity.Call<AndroidJavaObject>("getSystemService", "clipboard");
			AndroidJavaClass jc2 = new AndroidJavaClass("android.content.ClipData");
			AndroidJavaObject clip = jc2.CallStatic<AndroidJavaObject>("newPlainText", "simple text", cpyText);

			cb.Call("setPrimaryClip", clip);
		}));
		// The confirmation is shown straight away, without waiting for the posted clipboard task
		// to run.
		DialogManager.Instance.Normal(GameObject.Find("OverUI"), "IDをコピーしました", null);
	}

	//------------------------------------------------
	//ユーザー検索
	//------------------------------------------------
	public void onSearchButton()
	{
		// The code is read from the InputText child's Text component, which is the field's
		// displayed text.
		string userID = GameObject.Find("FriendIDInput").transform.FindChild("InputText").GetComponent<Text>().text;

		Debug.Log("ユーザー検索 : " + userID);

		//0byte入力時はスルー
		if (userID.Length <= 0)
		{
			DialogManager.Instance.Normal(GameObject.Find("OverUI"), "コードが入力されていません",
				delegate()
				{
					return;
				});

			return;
		}

		StartCoroutine(SearchUser(userID));

		SoundManager.Instance.PlaySE("0202", false, 0f);
	}

	//------------------------------------------------
	//ユーザー検索実行
	//------------------------------------------------
	private IEnumerator SearchUser(string userID)
	{
		// The code is sent as a form field on the shared www component before the call.
		www.AddField("user_code", userID);
		yield return StartCoroutine(www.Access(GameDefine.URL_DOMAIN_API + "user/search/", true));

		Debug.Log(GameDefine.URL_DOMAIN_API + "user/get_data/" + userID);

		if ((string)www.m_Dict["status"] == "OK")
		{
			//検索結果を見えるように枠設定
			SerchResultPanel.SetActive(true);

			//検索結果のオブジェクト取得
			GameObject infoRoot = GameObject.Find("UserInfo");
			Text name = infoRoot.transform.FindChild("NameValue").GetComponent<Text>();
			ImageNumber level = infoRoot.transform.FindChild("LevelValue").GetComponent<ImageNumber>();
			Text date = infoRoot.transform.FindChild("StartDateValue").GetComponent<Text>();
			CardObject card = GameObject.Find("LeaderCard").GetComponent<CardObject>();


			//データセット
			Dictionary<string, object> data = (Dictionary<string, object>)www.m_Dict["res"];

			name.text = (string)data["name"];
			level.Setvalue(Convert.ToInt32(data["level"]));
			date.text = ComFunc.GetLastDateString(Convert.ToInt32(data["update_date"]));
			// The found user's numeric id is kept in searchID, which onRequestButton and
			// requestExex use. Nothing here clears it, so it stays set after a request.
			searchID = Convert.ToInt32(data["id"]);

			SingletonMonoBehaviour<DB_T_UserCard>.Instance.Add((Dictionary<string, object>)data["leader_card"]);
			// The leader card is registered first, so the lookup by user id and leader_card_id can
			// find it.
			card.SetUserData(SingletonMonoBehaviour<DB_T_UserCard>.Instance.GetByID(Convert.ToInt32(data["id"]), Convert.ToInt32(data["leader_card_id"])));
			yield return StartCoroutine(card.UpdateDisp(-1));
		}
		else
		{
			DialogManager.Instance.Normal(GameObject.Find("OverUI"), "ユーザーが見つかりませんでした", 
				delegate()
				{
					return;
				});
		}
	}

	//------------------------------------------------
	//申請 
	//------------------------------------------------
	public void onRequestButton()
	{
		// A searchID of 0 means no search has succeeded yet. The player gets a warning and a
		// different sound, and no request is sent.
		if (searchID == 0)
		{
			DialogManager.Instance.Normal(GameObject.Find("OverUI"), "ユーザーを検索してください",
				delegate()
				{
					return;
				});

			SoundManager.Instance.PlaySE("0212", false, 0f);
			return;
		}
		else
		{
			Debug.Log("申請");

			StartCoroutine(requestExex());
		}

		// This line is reached only when a request was started.
		SoundManager.Instance.PlaySE("0202", false, 0f);
	}

	//------------------------------------------------
	//申請実行
	//------------------------------------------------
	private IEnumerator requestExex()
	{
		// The request targets the id saved by the last successful search.
		yield return StartCoroutine(www.Access(GameDefine.URL_DOMAIN_API + "friend/request/" + searchID.ToString(), true));

		if ((string)www.m_Dict["status"] == "OK")
		{
			DialogManager.Instance.Normal(GameObject.Find("OverUI"), "申請しました",
				delegate()
				{
					return;
				});
		}
		else
		{
			DialogManager.Instance.Normal(GameObject.Find("OverUI"), "申請に失敗しました",
				delegate()
				{
					return;
				});
		}

		// The result panel is hidden whatever the outcome, after the dialog has been opened.
		SerchResultPanel.SetActive(false);
	}

    //------------------------------------------------
    //プロフィール系
    //------------------------------------------------
    private void OpenProfile(int userID)
	{
		profileMask.gameObject.SetActive(true);
		// The profile contents load in a coroutine after the overlay is already visible.
		StartCoroutine(userProfile.SetData(userID));
	}

	public void CloseProfile()
	{
		profileMask.gameObject.SetActive(false);

		SoundManager.Instance.PlaySE("0203", false, 0f);
	}

	//フレンド解除
	public void OnFriendReleaseButton()
	{
		DialogManager.Instance.YesNo(GameObject.Find("OverUI"),"フレンド解除しますか？",
			delegate()
			{
				StartCoroutine(rescissionExex());
			},null);
	}

	private IEnumerator rescissionExex()
	{
		// The target is whichever user the profile overlay is currently showing, not a list
		// selection.
		yield return StartCoroutine(www.Access(GameDefine.URL_DOMAIN_API + "friend/rescission/" + userProfile.GetUserID().ToString(), true));

		if (www.m_Dict["status"].ToString() == "OK")
		{
			DialogManager.Instance.Normal(GameObject.Find("OverUI"), "フレンド解除しました",
				delegate()
				{
					// 自分のユーザデータ取得
					SingletonMonoBehaviour<DB_T_UserData>.Instance.Add((Dictionary<string, object>)www.m_Dict["user_data"]);

					T_UserDataRecord myUserData = SingletonMonoBehaviour<DB_T_UserData>.Instance.GetMine();
					textFriendNum.text = myUserData.friend_num + "/" + myUserData.GetFreindNumMax();

					// The loop breaks right after Remove, so the list is not enumerated any
					// further once it has changed.
					foreach (FriendNode node in listNode)
					{
						if (node.userID == userProfile.GetUserID())
						{
							listNode.Remove(node);
							Destroy(node.gameObject);
							// The list is refreshed as MYLIST, since only friends can be removed.
							SetListMode(MODE.MYLIST);
							break;
						}
					}

					CloseProfile();
				});
		}
		else
		{
			DialogManager.Instance.Normal(GameObject.Find("OverUI"), "フレンド解除に失敗しました",
				delegate()
				{
					CloseProfile();
				});
		}
	}

	//------------------------------------
	//FriendNum Move
	//------------------------------------
	private void FriendNumMove(bool show)
	{
		// Shown puts the frame at anchored x -155 and hidden at x 10.
		float moveX = (show) ? -155 : 10;

		Vector2 pos = friendNum.anchoredPosition;
		// No tween is started when the frame is already at the target x, so repeated presses of
		// the same direction do nothing.
		if (pos.x != moveX)
		{
			pos.x = moveX;

			//遅延
			float delay = (show) ? 0.4f : 0.0f;

			//リストを閉じた後はタブを飛び出るように移動させる
			Go.to(friendNum, 0.2f, new GoTweenConfig()
				.anchoredPosition(pos, false)
				.setEaseType(GoEaseType.QuadOut)
				.setDelay(delay));
		}
	}

	//------------------------------------
	//フレンド申請全拒否
	//------------------------------------
	public void onRequestAllDeteil()
	{
		// The last four arguments give the button and title labels for this confirmation.
		DialogManager.Instance.YesNo(overUI, "\n現在来ているフレンド申請を全て削除します。\n\n本当によろしいですか？",
			delegate()
			{
				StartCoroutine(ExecRequestAllDeteil());
			},
			delegate()
			{
				return;
			},
			"OK", "キャンセル", "<color=#fff04cff>全ての申請を拒否する</color>", "");
	}

	public IEnumerator ExecRequestAllDeteil()
	{
		// The returned enumerator is yielded directly instead of through StartCoroutine, and Unity
		// runs it as a nested coroutine.
		yield return www.Access(GameDefine.URL_DOMAIN_API + "friend/denial_all/", true);

		if ((string)www.m_Dict["status"] == "OK")
		{

			DialogManager.Instance.Normal(overUI, "全て拒否しました",
				delegate()
				{
					// Request nodes are destroyed first and then removed from listNode with the
					// same IsRequestMode test, so the list keeps no destroyed entries.
					for (int i = 0; i < listNode.Count; i++)
					{
						if (listNode[i].IsRequestMode())
						{
							Destroy(listNode[i].gameObject);
						}
					}

					// This cleanup goes by the request mode flag, while SetListMode sorts nodes by
					// friendReqID.
					listNode.RemoveAll((node) => { return node.IsRequestMode(); });
				});

			//リクエスト申請数
			GameWork.TempWork.m_friendRequest = Convert.ToInt32(www.m_Dict["request_num"]);
			//フッターのアイコンセット
			if (GameObject.Find("Footer") != null)
				GameObject.Find("Footer").GetComponent<Footer>().SetFriendRequestNum(GameWork.TempWork.m_friendRequest);

			//フレンドタブのアイコンセット
			if (btnObjCheckIcon != null)
			{
				if (GameWork.TempWork.m_friendRequest <= 0)
				{
					btnObjCheckIcon.SetActive(false);
				}
			}
		}
	}
}
