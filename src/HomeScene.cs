/*
 * Builds the home screen. On awake it caches UI references and clears quest selection state. Its
 * start coroutine then fetches home data and fills in user data, the header, banners, login
 * messages, the present and mission badges and the topics. Finally it starts the login dialogs,
 * either from the tutorial's completion callback or when the fade completes. Present receipt and
 * preregistration use the www component created on awake, and they keep presentData in step with
 * the present dialog's node order. SceaneUpdate checks every frame for a pending preregistration
 * code.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Collections;
using System.Collections.Generic;

public class HomeScene : MainSceneBase
{
    PresentButton presentBtn;
	public PresentDialog presentDlg;
    /// <summary>
    /// Uses the same component type as the present button, so the mission button also gets the
    /// start and stop vibration calls.
    /// </summary>
    PresentButton missionBtn;
    int debugPressCount;

    /// <summary>
    /// Filled by the banner load callbacks as each sprite finishes loading, so its order follows
    /// completion order rather than the order of listBannerData.
    /// </summary>
    List<Sprite> listBannerSprite;
    IList listBannerData;
    /// <summary>
    /// Shared by presentReceive, presentAllReceive and PreregistCoroutine, each of which reads
    /// m_Dict right after its own Access call. SceaneStart uses a separate local instance instead.
    /// </summary>
    WWW_Array www;

    /// <summary>
    /// Kept sorted with the highest id first. Its index order must match the child order of the
    /// present dialog's container, because the child index that DeleteNode returns is used to
    /// remove entries from this list.
    /// </summary>
    List<T_UserPresentRecord> presentData;

    Text textPresentNum;
    Image imgPresentNumFrame;
    Text textMissionNum;
    Image imgMissionNumFrame;

    /// <summary>
    /// Login messages from the home data, shown one per dialog, with countLoginInfo as the index of
    /// the next message to show.
    /// </summary>
    IList listLoginInfo;
    int countLoginInfo;

    public float leaveTime = 60.0f;

    // ホームキャラクター
    public HomeCharacter homeCharacter;

    protected override void SceaneAwake()
    {
        // Created here, before SceaneStart runs, so the receive and preregistration coroutines
        // always have a component to call Access on.
        www = this.gameObject.AddComponent<WWW_Array>();
        WWW_Array.isVerCheck = 7;
        // プレゼント
        presentBtn = GameObject.Find("Present").GetComponent<PresentButton>();
        // ミッション
        missionBtn = GameObject.Find("Mission").GetComponent<PresentButton>();

        textPresentNum = GameObject.Find("Present/Image/NumFrame/TextNum").GetComponent<Text>();
        imgPresentNumFrame = GameObject.Find("Present/Image/NumFrame").GetComponent<Image>();

        textMissionNum = GameObject.Find("Mission/Image/NumFrame/TextNum").GetComponent<Text>();
        imgMissionNumFrame = GameObject.Find("Mission/Image/NumFrame").GetComponent<Image>();


        debugPressCount = 0;

        // ログインダイアログの再生情報初期化
        countLoginInfo = 0;
        listLoginInfo = null;

        // クエスト情報をリセット
        GameWork.BattleWork.m_questAreaID = 0;
        GameWork.BattleWork.m_questDungeonID = 0;
        GameWork.BattleWork.m_questStageID = 0;

        GameWork.TempWork.m_questEventCategory = string.Empty;
    }

    protected override IEnumerator SceaneStart()
    {
        // ホームデータ取得
        WWW_Array www = gameObject.AddComponent<WWW_Array>();
        yield return StartCoroutine(www.Access(GameDefine.URL_DOMAIN_API + "user/get_home_data", true));
        {
            // 次のレベルまでの経験値を取得
            Dictionary<string,object> dictNextExp = (Dictionary<string,object>)www.m_Dict["next_exp"];
            GameWork.TempWork.m_nowExp = System.Convert.ToInt32(dictNextExp["now_exp"]);
            GameWork.TempWork.m_nextExp = System.Convert.ToInt32(dictNextExp["needExp"]);

            // ユーザデータセットアップ
            DB_T_UserData.Instance.Add((Dictionary<string,object>)www.m_Dict["user_data"]);

            // ヘッダー情報を更新
            yield return StartCoroutine(GetHeader().InitUI());
        }

        {
            // バナーの情報をセットアップ
            Dictionary<string,object> dictBanner = (Dictionary<string,object>)www.m_Dict["banner"];
            listBannerSprite = new List<Sprite>();
            listBannerData = (IList)dictBanner["list"];
            // バナー用スプライトの取得
            foreach(object obj in listBannerData)
            {
                Dictionary<string,object> dictNow = (Dictionary<string,object>)obj;

                Debug.Log(dictNow["link_url"]);

                // Each sprite load runs as its own coroutine and the loop does not wait for it.
                // HomeBanner.SetList below is given the raw banner data, not the sprites.
                StartCoroutine
                (
                    SpriteMng.Instance.LoadCacheAsync
                    (
                        "Sprite/banner/" + dictNow["category"] + "/" + dictNow["image_name"],
                        System.Convert.ToInt32(dictNow["image_version"]),
                        (spr) => { listBannerSprite.Add(spr); }
                    )
                );
            }
            GameObject uiBanner = GameObject.Find("Banner");
            HomeBanner banner = uiBanner.GetComponent<HomeBanner>();
            banner.SetList(listBannerData);

            // ログイン情報
            listLoginInfo = (IList)www.m_Dict["login_info"];
            {
                Dictionary<string,object> dictTuto = (Dictionary<string,object>)www.m_Dict["tuto"];
                if(dictTuto["state"].ToString() == "OK")
                {
                    Dictionary<string,object> dictAdd = new Dictionary<string,object>();
                    dictAdd.Add("type", "dlg_n");
                    dictAdd.Add("comment", "チュートリアルクリア報酬\n" + "霊石 4個 を獲得！" + "\n\n" + "プレゼントBOXをご確認下さい" );
                    listLoginInfo.Insert(0, dictAdd);
                }

                // The pending friend request count is stored in TempWork and also passed to the
                // footer's badge.
                GameWork.TempWork.m_friendRequest = System.Convert.ToInt32(www.m_Dict["friend_request_num"]);

                GameObject.Find("Footer").GetComponent<Footer>().SetFriendRequestNum(GameWork.TempWork.m_friendRequest);
                Debug.Log("FriendRequest:" + GameWork.TempWork.m_friendRequest);


                // Loads this sound effect ahead of time, because callPlaySE plays it with no load
                // step of its own.
                yield return SoundManager.Instance.LoadSEAsync("0006");
            }
        }

        yield return StartCoroutine(SoundManager.Instance.PlayBGMAsync("MD21"));
        #region プレゼントボックス情報取得
        // The local present table is cleared and then rebuilt from the response, so presents
        // received before this point do not remain. Only the records for the player's own index
        // are kept.
        DB_T_UserPresent.Instance.AllRemove();
        DB_T_UserPresent.Instance.AddList((IList)www.m_Dict["present"]);
        presentData = DB_T_UserPresent.Instance.GetByGroup(DB_T_UserData.Instance.m_indexMine);
        // ソートを掛けて、受け取りIDが大きい方が先に来るようにする
        presentData.Sort((a, b) => (b.id - a.id));

        SetPrezentNum();
        if(presentData.Count > 0)
        {
            presentBtn.StartVibration();
        }
        #endregion 
        #region ミッション情報取得

        // Any count above zero is shown as the plain number, with no 99+ cap as the present badge
        // has. At zero the badge frame is hidden.
        int missionNum = System.Convert.ToInt32(www.m_Dict["mission_cnt"]);
        if(missionNum > 0)
        {
            textMissionNum.text = missionNum.ToString();
            missionBtn.StartVibration();
        }
        else
        {
            imgMissionNumFrame.gameObject.SetActive(false);
        }
        #endregion 

        // イベントの表示設定
        if(DB_M_QuestEvent.Instance.GetEnable() == null)
        {
            GameObject eventBtn = GameObject.Find("Right/Event");
            eventBtn.gameObject.SetActive(false);
        }

        #region トピックス情報取得
        // Reuses the same local www, so the home data in m_Dict is replaced here. Every value from
        // the home data has to be read before this call.
        yield return StartCoroutine(www.Access(GameDefine.URL_DOMAIN_API + "topics/get_topic", true));

        if( System.Convert.ToString( www.m_Dict["status"] ) == "OK" )
        {
            IList dict = (IList)www.m_Dict["res"];
            // The array has one string per topic. Text is set and the opening effect started only
            // when there is at least one topic.
            string[] list = new string[dict.Count];
            if(list.Length > 0)
            {
                for (int i = 0; i < dict.Count; i++)
                {
                    Debug.Log("Topics"+System.Convert.ToString(dict[i]));
                    list[i] = System.Convert.ToString(dict[i]);
                }

                GameObject.Find("HotTopic").GetComponent<ScrollText>().SetText(list);
                // Started by method name, which is why TopicsOpen can stay a private iterator.
                StartCoroutine("TopicsOpen");
            }
        }
        #endregion

        // On the first visit the tutorial is shown, and its completion callback starts the login
        // dialogs. The flag is saved at once, so the tutorial appears only once.
        if(GameWork.PlayerData.m_tutoFlgHome == false)
        {
            GameObject prefab = (GameObject)Resources.Load("ja/LocalTex/Share/Tutorial/SimpleTutorial");
            GameObject nowDlg = Instantiate<GameObject>(prefab);
            nowDlg.name = "TutorialNode";
            nowDlg.transform.SetParent(GameObject.Find("OverUI").transform, false);
            nowDlg.GetComponent<SimpleTutorial>().Init(SIMPLE_TUTO.TUTO_CLEAR_HOME, SetDialogLoginInfo, 0.5f);
            nowDlg.GetComponent<SimpleTutorial>().Open();

            GameWork.PlayerData.m_tutoFlgHome = true;
            GameWork.Save();
        }
        else
        {
            // Otherwise the login dialog chain starts when the scene fade completes.
            m_fade.SetOnComp(SetDialogLoginInfo);
        }
    
        // Closes the home character whenever the footer changes scene.
        GameObject.Find("Footer").GetComponent<Footer>().SetCallBackChangeScene(() => { homeCharacter.Close(); });


        yield return null;
    }

    protected override void SceaneUpdate()
    {
        // The code is cleared right after its coroutine starts, so the same code is not sent again
        // on the next frame.
        if(GameWork.TempWork.m_preregistCode != string.Empty)
        {
            PreregistInput(GameWork.TempWork.m_preregistCode);
            GameWork.TempWork.m_preregistCode = string.Empty;
        }
    }

    protected override void SceaneOnDestroy()
    {
    }

    protected override void SceaneOnGUI()
    {
    }

    public void callPlaySE(int type)
    {
        // Only type 0 plays a sound. Any other value does nothing.
        if(type == 0)
        {
            if (!SoundManager.Instance.PlaySE("0006"))
            {
                Debug.Log("再生失敗");
            }
        }
        
    }

	public void callChangeScene(string scene)
	{
        // Any name other than Quest or Battle leaves SCENE_INDEX.Dummy, and that value is still
        // passed to ChangeScene.
        SCENE_INDEX index = SCENE_INDEX.Dummy;
		switch (scene) 
		{
		case "Quest":
			index = SCENE_INDEX.QuestScene;
			break;

		case "Battle":
			index = SCENE_INDEX.BattleMain;
			break;
		}
		ChangeScene(index);
	}

	public void callSoundtest()
	{
        ChangeScene(SCENE_INDEX.SoundtestScene);
	}
    public void callChangeScene(SCENE_INDEX index)
    {
        ChangeScene(index);
    }

    public void callOpenPresentDialog()
    {
        SoundManager.Instance.PlaySE("0204");
        presentBtn.StopVibration();
        // The dialog gets the current presentData, and its single and all receive buttons call
        // back into onPresentReceiveButton and onPresentAllReceiveButton.
        presentDlg = DialogManager.Instance.PresentBox(GameObject.Find("OverUI"), presentData, onPresentReceiveButton, onPresentAllReceiveButton );
        presentDlg.closeCallback = callClosePresentDialog;

        // Uses the same limit of 200 that the dialog shows as its n/200 count.
        if(presentData.Count > 200)
        {
            DialogManager.Instance.Normal(
                GameObject.Find("OverUI"),
                "警告\n\nプレゼントボックスが上限（２００件）を超過しています。 \n\n２００件を超えた分のプレゼントは、\n2017/２/２のメンテナンス時に\n古い物から消去されますので、ご注意ください。",
                null
            );
        }
	}
    public void callClosePresentDialog()
    {
        SoundManager.Instance.PlaySE("0203");
        // Starts the vibration again on close if any presents remain. Opening the dialog stopped
        // it.
        if (presentData.Count > 0)
        {
            presentBtn.StartVibration();
        }
    }

    public void onUnitPress()
    {
        homeCharacter.OnClickFukidasi();
    }

    public void onPresentReceiveButton( int presentID )
    {
        SoundManager.Instance.PlaySE("0202");
        StartCoroutine( "presentReceive", presentID );
    }
    IEnumerator presentReceive( int presentID )
    {
        // Uses the www field, so the response read below is the one this request just filled in.
        yield return StartCoroutine( www.Access(GameDefine.URL_DOMAIN_API + "present/receive/" + presentID.ToString(), true) );
        if( System.Convert.ToString( www.m_Dict["status"] ) == "OK" )
		{
            DialogManager.Instance.Normal(GameObject.Find("OverUI"), System.Convert.ToString( www.m_Dict["item_name"] )+ "を受け取りました",() => {});
			
			// The node is looked up by the present_id the server returns. The child index that
			// comes back is then used as the index into presentData, which works because both
			// share the same order. With -1 the list is left as it is.
			int nodeIndex = presentDlg.DeleteNode(System.Convert.ToInt32(www.m_Dict["present_id"]));
			
			if( nodeIndex != -1 )
			{
				presentData.RemoveAt(nodeIndex);
			}

			SetPrezentNum();
			DB_T_UserData.Instance.Add( (Dictionary<string,object>)www.m_Dict["new_user_data"] );

			Header head = GetHeader();
			// Start is called again after the new user data is stored, so the header is rebuilt
			// with it.
			head.Start();
		}
		else
		{
			// Any status other than OK shows this message about holding too many items.
			DialogManager.Instance.Normal(GameObject.Find("OverUI"), "所持数限界に達しているため、\nプレゼントを受け取れませんでした。", null );
		}
    }

    /// <summary>
    /// プレゼントまとめ受け取りボタン
    /// </summary>
    public void onPresentAllReceiveButton()
    {
        SoundManager.Instance.PlaySE("0202");
        StartCoroutine( "presentAllReceive" );
    }
    IEnumerator presentAllReceive()
    {
        yield return StartCoroutine( www.Access(GameDefine.URL_DOMAIN_API + "present/all_receive/", true) );
        if( System.Convert.ToString( www.m_Dict["status"] ) == "OK" )
        {
			// Received ids come joined by underscores. For example, "12_15_" splits into "12",
			// "15" and an empty string, and the empty part is skipped below.
			string[] receiveList = System.Convert.ToString( www.m_Dict["present_id"] ).Split("_"[0]);
			// Records are collected first and removed afterwards. Unity's Destroy only takes
			// effect at the end of the frame, so the container keeps its children and presentData
			// keeps its order while the indices are being looked up.
			List<T_UserPresentRecord> deleteList = new List<T_UserPresentRecord>();

			// 削除リストの作成
			for( int i = 0; i < receiveList.Length; i++ )
			{
				// プレゼントID取得
				if( receiveList[i] != string.Empty )
				{
					// ノード削除
					int nodeIndex = presentDlg.DeleteNode(int.Parse(receiveList[i]));
					deleteList.Add(presentData[nodeIndex]);
				}
			}

			// ノード削除
			for (int i = 0; i < deleteList.Count; i++) 
			{
				presentData.Remove(deleteList[i]);
			}

			SetPrezentNum();
			if(deleteList.Count > 0)
			{
				int coin = System.Convert.ToInt32( www.m_Dict["coin_num"]);
				int card = System.Convert.ToInt32( www.m_Dict["card_num"]);
				int gold = System.Convert.ToInt32( www.m_Dict["gold"]);
				int friendPt = System.Convert.ToInt32( www.m_Dict["friend_pt"] );
                int level_cap_item = System.Convert.ToInt32(www.m_Dict["level_cap_item_num"]);
                int item = System.Convert.ToInt32(www.m_Dict["item_num"]);
                string attentionStr = string.Empty;
                // Presents still left after the removal are the ones that could not be received,
                // so the note is added to the summary.
                if (presentData.Count > 0)
                {
                    attentionStr = "※所持数限界に達しているため、\n受け取れなかったプレゼントがあります。";
                }

                SingletonMonoBehaviour<DialogManager>.Instance.AllReceiveDialog( GameObject.Find("OverUI"), coin, card, gold, friendPt, level_cap_item, item, attentionStr, null);
			}
			else
			{
				// The request succeeded but no id matched a node, so nothing was received.
				DialogManager.Instance.Normal(GameObject.Find("OverUI"), "所持数限界に達しているため、\nプレゼントを受け取れませんでした。");
			}

			DB_T_UserData.Instance.Add( (Dictionary<string,object>)www.m_Dict["new_user_data"] );
			Header head = GetHeader();
			head.Start();
		}
		else
		{
			DialogManager.Instance.Normal(GameObject.Find("OverUI"), "受け取りに失敗しました", () => {} );
		}
    }

    public void onBtunBanner()
    {
    }
    public void onBtunColosseum()
    {
        SoundManager.Instance.PlaySE("0202");
        ChangeScene(SCENE_INDEX.ColosseumScene);
    }
    public void onBtunMission()
    {
        SoundManager.Instance.PlaySE("0202");
        ChangeScene(SCENE_INDEX.MissionScene);
    }
    public void onBtunItem()
    {
        ChangeScene(SCENE_INDEX.ItemScene);
    }

    /// <summary>
    /// Sets the present badge. With 0 presents the frame is hidden, with 150 it shows "99+", and
    /// with 7 it shows "7".
    /// </summary>
    void SetPrezentNum()
    {
        imgPresentNumFrame.gameObject.SetActive(true);
        if( presentData.Count == 0)
        {
            imgPresentNumFrame.gameObject.SetActive(false);
        }
        else if( presentData.Count > 99)
        {
            textPresentNum.text = "99+";
        }
        else
        {
            textPresentNum.text = presentData.Count.ToString();
        }
    }

	/// <summary>
	/// Each call shows the message at countLoginInfo and moves the index forward. A dlg_n dialog
	/// calls back in when it closes, which shows the messages one after another. For example, with
	/// two messages, the first call shows entry 0, the second shows entry 1, and the third opens
	/// the home character.
	/// </summary>
	void SetDialogLoginInfo()
	{
        if( listLoginInfo != null && listLoginInfo.Count > countLoginInfo )
        {
            Dictionary<string,object> info = (Dictionary<string,object>)listLoginInfo[countLoginInfo];
            switch(info["type"].ToString())
            {
            case "dlg_n":
                DialogManager.Instance.Normal(GameObject.Find("OverUI"), info["comment"].ToString(), 
                    () => {SetDialogLoginInfo();} );
                break;
            }
            countLoginInfo++;
        }
        else
        {
            StartCoroutine(homeCharacter.Open());
        }
	}

    #region 事前登録特典
	void PreregistInput(string code)
	{
        StartCoroutine( PreregistCoroutine(code) );
	}

	IEnumerator PreregistCoroutine( string code )
	{
		int status = 0;
		// With an empty code an error is logged and no request is sent.
		if( code == string.Empty)
		{
			Debug.LogError("preregist : Nothing uniqueCode");
			yield break;
		}
		Debug.Log("preregist code : " + code);

        yield return StartCoroutine(www.Access(GameDefine.URL_DOMAIN_API + "preregist/present/" + code, true));
		// The status is a number here, unlike the OK string checked by the other requests.
		status = System.Convert.ToInt32( www.m_Dict["status"] );
		switch(status)
		{
		// OK
		case 200:
			{
				DialogManager.Instance.Normal(GameObject.Find("OverUI"), "事前登録特典をプレゼントボックスに送信しました");

                // プレゼントボックス情報取得
                yield return StartCoroutine(www.Access(GameDefine.URL_DOMAIN_API + "user/get_home_data", true));
                {
                    // プレゼントボックス情報取得
                    DB_T_UserPresent.Instance.AllRemove();
                    DB_T_UserPresent.Instance.AddList((IList)www.m_Dict["present"]);
                    presentData = DB_T_UserPresent.Instance.GetByGroup(DB_T_UserData.Instance.m_indexMine);
                    SetPrezentNum();
                }
                
            }
			break;

		// キャンペーン終了
		case 101: 
			DialogManager.Instance.Normal(GameObject.Find("OverUI"), "終了したキャンペーンです");
			yield break;

		// 使用済みコード
		case 102: 
			DialogManager.Instance.Normal(GameObject.Find("OverUI"), "既に使用されているコードです");
			yield break;

		// 受け取り済み
		case 103: 
			DialogManager.Instance.Normal(GameObject.Find("OverUI"), "特典を受け取り済みです");
			yield break;

		// セッション切れ
		case 104: 
			DialogManager.Instance.Normal(GameObject.Find("OverUI"), "セッション切れです");
			yield break;

		default:
			DialogManager.Instance.Normal(GameObject.Find("OverUI"), "予期せぬエラーです");
			yield break;
		}
	}
	#endregion

    /// <summary>
    /// トピックスを開く演出
    /// </summary>
    IEnumerator TopicsOpen()
    {
        // The topics bar opens two seconds after the topics text has been set.
        yield return new WaitForSeconds(2.0f);
        GameObject.Find("HotTopic").GetComponent<ScrollText>().Open();
        yield return null;
    }
}
