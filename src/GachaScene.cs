/*
 * Runs the gacha screen: it fetches the gacha list from the server, turns it into scrollable
 * panels, and drives a pull from the button press through confirmation, currency checks, the play
 * request, the card-opening animation and the result dialog. GetGachaList fills the shared
 * gachaData map, which every later step reads by gacha type. gachaID holds the type picked in
 * OpenGachaDialog until _ExecGacha sends it. A pull runs onGachaButton, OpenGachaDialog,
 * ExecGacha, _ExecGacha, GachaDirection, then animationEnd opens the result dialog, whose retry
 * button starts the chain again. Before the tutorial is cleared and when type 100 is listed, one
 * free panel is offered, and closing its result moves to the next scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using System.Collections;
using System.Collections.Generic;
using System;

public class GachaScene : MainSceneBase
{
	/// <summary>
	/// Shared by every request in this scene; each caller reads the response from its m_Dict after
	/// Access finishes.
	/// </summary>
	WWW_Array www; //リストを取得WWW

	/// <summary>
	/// Set in OpenGachaDialog and read by ExecGacha, _ExecGacha and OnRetryButton, so a retry
	/// repeats the same gacha type.
	/// </summary>
	int gachaID;//これから引くガチャのID
	int addCardNum;//これから引くガチャで増加するカード数
	/// <summary>
	/// Set by ExecGacha and read by AnimationEnd to pick the retry button image.
	/// </summary>
	bool isCoin;//これから引くガチャはコインか？
	public GachaAnimation gachaAnimation;
	[NonSerialized]
	public int[] gachaResCardIds;
	public GameObject pointButton;
	public GameObject coinButton;
	public GameObject eventButton;
	/// <summary>
	/// Keyed by gacha_type; rebuilt by GetGachaList after each list fetch.
	/// </summary>
	Dictionary<int, GachaData> gachaData;
	GachaSelector selector;
	BattleTutorial tutorial = null;
	/// <summary>
	/// Current result dialog; its buttons are disabled while a retry request runs, and it is
	/// replaced after each animation.
	/// </summary>
	GachaResultDialog resultDlg = null;
	Dictionary<string, object> gachaDict;
	/// <summary>
	/// Starts from present_cnt and is raised locally by the number of cards drawn. At 100 or more,
	/// coin pulls ask for confirmation first.
	/// </summary>
	int presentCnt;

	//--------------------------------------------------------------------
	/// <summary>
	/// シーン固有処理：シーン生成直後（Awake相当）
	/// </summary>
	protected override void SceaneAwake()
	{
		// Added here so the component exists before SceaneStart makes its first request.
		www = gameObject.AddComponent<WWW_Array>();
  
		CardIconObject.isDispLockIcon = false;
	}
  
	/// <summary>
	/// シーン固有処理：シーン生成後（Start相当）
	/// </summary>
	protected override IEnumerator SceaneStart()
	{
		//ガチャ情報取得
		yield return StartCoroutine(www.Access(GameDefine.URL_DOMAIN_API + "gacha/getlist/", true));
		gachaDict = www.m_Dict;
		//プレゼントＢＯＸの現在の件数
		presentCnt = Convert.ToInt32(gachaDict["present_cnt"]);
		Debug.Log("presentCnt:" + presentCnt);
		T_UserDataRecord	UserData = DB_T_UserData.Instance.GetMine();
		
		//初回
		if (UserData.CheckTutoClear() == false) {
			//ヘッダー・フッター非表示
			m_tranUIHeader.gameObject.SetActive(false);
			m_tranUIFooter.gameObject.SetActive(false);
        
			//チュートリアルメッセージ表示
			GameObject	gobj = GameObject.Instantiate(GameObjMng.Instance.GetLoad("Sprite/Battle/Tutorial",-1));
			// Parented under OverUI without keeping its world position, then reset to the parent's
			// origin at unit scale.
			gobj.transform.SetParent(GameObject.Find("OverUI").transform, false);
			gobj.transform.localPosition = new Vector3(0, 0, 0);
			gobj.transform.localScale = new Vector3(1, 1, 1);
			tutorial = gobj.GetComponent<BattleTutorial>();

			yield return null;
			// Hidden until the scene fade completes; the callback registered on m_fade then shows
			// it and opens the gacha tutorial step.
			tutorial.gameObject.SetActive(false);
			UserData.tuto_state = 32;
			m_fade.SetOnComp(delegate {
				tutorial.gameObject.SetActive(true);
				tutorial.Open(TUTO_STATE.GACHA, 0);
			});
			yield return null;
		}

		{
			GachaPanelData[] panelData = GetGachaList(www.m_Dict, UserData);
			selector = GameObject.Find("GachaScroll").GetComponent<GachaSelector>();
			// Gacha type 1 counts as free when its needCount is 0 and the tutorial is cleared; the
			// nodes then show their free point button.
			bool isPointFree = (gachaData[1].needCount == 0 && UserData.CheckTutoClear());
			yield return StartCoroutine(selector.SetData(panelData, onGachaButton, isPointFree, onInfoButton));
		}

		// Pushes the current friend points to every panel node.
		selector.UpdateFriendPt(UserData.point);
		yield return StartCoroutine(SoundManager.Instance.PlayBGMAsync("MD21"));
	}
  
	/// <summary>
	/// シーン固有処理：シーン破棄直前（OnDestroy相当）
	/// </summary>
	protected override void SceaneOnDestroy()
	{
		//コルーチンは破棄時に同期現象が起きるので、Destroy時の処理はしません
	}

	/// <summary>
	/// Builds gachaData from gacha_list and returns the panels to show. An entry's cost is
	/// need_point if nonzero; otherwise it is need_coin with needType 1, and an entry with both at
	/// zero keeps needType 0 and needCount 0. Example: need_point 0 and need_coin 50 give needType
	/// 1 and needCount 50. A repeated gacha_type makes Dictionary.Add throw.
	/// </summary>
	private GachaPanelData[] GetGachaList(Dictionary<string, object> dictGahaData, T_UserDataRecord UserData)
	{
		IList IRes = ((IList)dictGahaData["gacha_list"]);	//リスト結果	

		// ガチャのデータを取得
		gachaData = new Dictionary<int, GachaData>();
		// Only key presence is used later; every listed type is entered as true.
		Dictionary<int, bool> gachaEnable = new Dictionary<int, bool>();            // 当期間に有効なガチャか
		for (int i = 0; i < IRes.Count; i++) {
			Dictionary<string, object>	gacha_list = (Dictionary<string, object>)IRes[i];
			int gacha_type = Convert.ToInt32(gacha_list["gacha_type"]);
			if (!gachaEnable.ContainsKey(gacha_type)) {
				gachaEnable.Add(gacha_type, true);
			}
			int needCount = 0;
			int needType  = 0;
			needCount = Convert.ToInt32(gacha_list["need_point"]);
			if (needCount == 0) {
				needCount = Convert.ToInt32(gacha_list["need_coin"]);
				if (needCount > 0) {
					needType = 1;
				}
			}
			// The first argument is the entry's position in gacha_list.
			gachaData.Add(gacha_type,
				new GachaData(i,needType, needCount, Convert.ToInt32(gacha_list["card_num"]),
					Convert.ToString(gacha_list["title"]), Convert.ToString(gacha_list["description"])));
		}
		int normalOnceID = 1;
		int normalMutiID = 2;

		List<GachaPanelData> panelList = new List<GachaPanelData>();

		// チュートリアル前
		if(!UserData.CheckTutoClear() && gachaEnable.ContainsKey(100)) {
			panelList.Add(new GachaPanelData(1, (int)gachaType.GACHA_TYPE_FREE, -1, -1, -1, string.Empty,
							GetBannerOne((Dictionary<string, object>)dictGahaData["banner_r"]),
							GetBannerOne((Dictionary<string, object>)dictGahaData["banner_n"])));
			return panelList.ToArray();
		}

		// Panels are added in the order event, coin, point, each only when both its single and
		// multi types are listed.
		GachaPanelData panel;
		// 確定☆４パネル
		panel = SetPanel(gachaEnable, 3, (int)gachaType.GACHA_TYPE_EVENT, (int)gachaType.GACHA_TYPE_EVENT_TEN, normalOnceID, normalMutiID,
					 "<color=#ff2828ff>★4</color>以上1枚確定",
					(Dictionary<string, object>)dictGahaData["banner_e"],
					(Dictionary<string, object>)dictGahaData["banner_n"]);
		if (panel != null) {
			panelList.Add(panel);
		}
		// 確定☆５パネル
		panel = SetPanel(gachaEnable, 2, (int)gachaType.GACHA_TYPE_COIN_5, (int)gachaType.GACHA_TYPE_COIN_50, normalOnceID, normalMutiID,
					 "<color=#ff2828ff>★4</color>以上1枚確定",
					(Dictionary<string, object>)dictGahaData["banner_c"],
					(Dictionary<string, object>)dictGahaData["banner_n"]);
		if (panel != null) {
			panelList.Add(panel);
		}
		// ピックアップポイントガチャ
		panel = SetPanel(gachaEnable, 1, (int)gachaType.GACHA_TYPE_POINT, (int)gachaType.GACHA_TYPE_POINT_TEN, normalOnceID, normalMutiID,
					 "<color=#ff2828ff>★4</color>以上1枚確定",
					(Dictionary<string, object>)dictGahaData["banner_r"],
					(Dictionary<string, object>)dictGahaData["banner_n"]);
		if (panel != null) {
			panelList.Add(panel);
		}

		return panelList.ToArray();
	}

	/// <summary>
	/// Returns a panel only when both the single and multi types appear in gachaEnable, and null
	/// otherwise, which GetGachaList skips. Setting -1 only marks a missing type for the check
	/// below.
	/// </summary>
	private GachaPanelData SetPanel(Dictionary<int, bool> gachaEnable,
			int panelType, int once, int multi,
			int normalOnce, int normalMulti, string btnMessage,
			Dictionary<string, object> banner, Dictionary<string, object> banner_n)
	{
		GachaPanelData panel = null;

		if (!gachaEnable.ContainsKey(once)) {
			once = -1;
		}
		if (!gachaEnable.ContainsKey(multi)) {
			multi = -1;
		}
		if (once != -1 && multi != -1) {
			panel = new GachaPanelData(panelType, once, multi, normalOnce, normalMulti, btnMessage,
		                GetBannerOne(banner),
		                GetBannerOne(banner_n));
		}
		return panel;
	}

	/// <summary>
	/// Entry point from a panel button, with a gacha type. A coin gacha (needType 1) with 100 or
	/// more presents waiting asks first: yes continues to OpenGachaDialog and no returns home.
	/// Point gachas skip the prompt.
	/// </summary>
	public void onGachaButton(int id)
	{
		if(presentCnt >= 100 && gachaData[id].needType == 1){
			//プレゼントＢＯＸに100件以上たまっていた場合
			SingletonMonoBehaviour<DialogManager>.Instance.YesNo(GameObject.Find("OverUI"), "\nプレゼントボックスがいっぱいになってきました。\nこのままガチャを引きますか？\n\n※プレゼントボックスは、200件を超えると古いものから\n削除されます。",
				() => { OpenGachaDialog(id); },
				() => { //ホームへへ
       				ChangeScene(SCENE_INDEX.HomeScene, true);
				}, "ガチャを引く", "ホームへ戻る",
				"<color=#ffea00ff>プレゼントボックス</color>",string.Empty);

		}else{//プレゼントＢＯＸに予備がある場合
			OpenGachaDialog(id);//通常
		}
	}

	/// <summary>
	/// Stores the type in gachaID and shows a confirmation whose OK callback runs ExecGacha. During
	/// the tutorial, a tutorial dialog with its close button disabled is used, and the tutorial
	/// arrow is hidden first.
	/// </summary>
	public void OpenGachaDialog(int id)
	{
		gachaID = id;

		string title = gachaData[id].title;
		string text = gachaData[id].description;
		bool coin = (gachaData[id].needType == 1);

		int num = gachaData[id].cardNum;

		if (DB_T_UserData.Instance.GetMine().CheckTutoClear()) {
			SingletonMonoBehaviour<DialogManager>.Instance.Gacha(GameObject.Find("OverUI"), title, text, coin, num,
				gachaData[id].needCount, () => {
					ExecGacha(gachaID, (gachaData[id].needType == 1));
				});

		} else {
			if(tutorial != null) {this.tutorial.SetArrowEnable(false);}
			SingletonMonoBehaviour<DialogManager>.Instance.GachaTuto(GameObject.Find("OverUI"), title, text, coin, num,
				4, () => {
				ExecGacha(gachaID, (gachaData[id].needType == 1));
			}).SetEnableCloseBtn(false);
		}
	}

	/// <summary>
	/// Builds rate and card-list text for a panel's comma-separated gacha types, for example "3,4",
	/// and shows it in a scrolling dialog. Types missing from the list, or with card_num other than
	/// 1, are skipped, so only single-pull entries are described.
	/// </summary>
	public void onInfoButton(string gachaTypes)
	{
		string[] typeList = gachaTypes.Split(','); //カンマ区切りで実際のIDを分離
		Debug.Log(gachaDict.Count);

		Dictionary<string, object> data, tmpData;
		IList IRes = ((IList)gachaDict["gacha_list"]);

		IList rateList, cardList;
		int i, j, k, type;
		int cardID;
		M_CardRecord cardRec;

		string    info = "<size=16>";
		// Indexed by rarity 0 to 5; entry 0 shows no stars.
		string[]  rareName = new string[] { "<color=#FF0>　　　　　</color>", "<color=#FF0>★　　　　</color>", "<color=#FF0>★★　　　</color>", "<color=#FF0>★★★　　</color>", "<color=#FF0>★★★★　</color>", "<color=#FF0>★★★★★</color>"};

		for (i = 0; i < typeList.Length; i++)
		{
			type = Int32.Parse(typeList[i]);

			//該当ガチャのデータを取得
			data = null;  //該当ガチャ全体
			Debug.Log("Gacha type : " + type + "(" +  IRes.Count + ")");

			// There is no break, so when several entries share a type the last one wins.
			for (j = 0; j < IRes.Count; j++)
			{
				tmpData = ((Dictionary<string, object>)IRes[j]);
				if (type == Convert.ToInt32(tmpData["gacha_type"])) {
					data = ((Dictionary<string, object>)IRes[j]);
				}
			}

			if (data == null)
				continue;
			if (Convert.ToInt32(data["card_num"]) != 1) // ガチャではなく、ガチャにまとめた物は除外
				continue;			

			// ガチャ名
			info += "<size=30><color=#FF0>" + gachaData[type].title + "</color></size>\n";
			info += "\n";		

			// ガチャお知らせ
			if ("none" != Convert.ToString(data["information_text"]))
			{
				info += Convert.ToString(data["information_text"]);
				info += "\n";
				info += "\n";
			}

			// レアリティ出現率
			int total = Convert.ToInt32(data["r1_rate"]) + Convert.ToInt32(data["r2_rate"]) + Convert.ToInt32(data["r3_rate"]) + Convert.ToInt32(data["r4_rate"]) + Convert.ToInt32(data["r5_rate"]);

			info += "<size=20>【レアリティ出現率】</size>\n";

			if (0 != Convert.ToInt32(data["r5_rate"]))		
				info += rareName[5] + " : " + (100 * Convert.ToInt32(data["r5_rate"]) / total) + "％\n";
			if (0 != Convert.ToInt32(data["r4_rate"]))		
				info += rareName[4] + " : " + (100 * Convert.ToInt32(data["r4_rate"]) / total) + "％\n";
			if (0 != Convert.ToInt32(data["r3_rate"]))		
				info += rareName[3] + " : " + (100 * Convert.ToInt32(data["r3_rate"]) / total) + "％\n";
			if (0 != Convert.ToInt32(data["r2_rate"]))
				info += rareName[2] + " : " + (100 * Convert.ToInt32(data["r2_rate"]) / total) + "％\n";
			if (0 != Convert.ToInt32(data["r1_rate"]))
				info += rareName[1] + " : " + (100 * Convert.ToInt32(data["r1_rate"])/ total) + "％\n";

			info += "\n";		

			// 排出カード一覧
			info += "<size=20>【排出カード】</size>\n";

			// card_list is a list of lists of card IDs; each ID is looked up in the card master
			// and listed with its rarity stars and name.
			cardList = ((IList)data["card_list"]);
			for (k = 0; k < cardList.Count; k++)
			{
				rateList = ((IList)cardList[k]);
				for (j = 0; j < rateList.Count; j++)
				{
					cardID = Convert.ToInt32(rateList[j]);		//カード取得
					cardRec = DB_M_Card.Instance.Get(cardID);
					info += rareName[cardRec.rarity] + "　" + cardRec.name + "\n";
				}
			}
			info += "\n";

		}
		info += "</size>";
		
		SingletonMonoBehaviour<DialogManager>.Instance.ScrollText(GameObject.Find("OverUI"), info);
	}

	/// <summary>
	/// Checks currency and card space, deducts the cost locally and starts the play request;
	/// lookups use gachaID rather than id. On a shortfall, point pulls show a notice and coin pulls
	/// offer the purchase dialog. Point pulls are also refused when card_num + cardNum &gt;=
	/// card_num_max, for example 90 + 10 against 100; coin pulls skip this check. Before either
	/// notice, any leftover result dialog from a retry is destroyed and the fade is restored.
	/// </summary>
	private void ExecGacha(int id, bool coin)
	{

		isCoin = coin;

		T_UserDataRecord UserData = DB_T_UserData.Instance.GetMine();
		int      nowCurrency = (isCoin ? UserData.GetCoin() : UserData.point);        // 現在のPtまたはコイン量
		int      needCount = gachaData[gachaID].needCount;			// 必要Pt
		 addCardNum = gachaData[gachaID].cardNum;    // 増加するカード枚数

		if (nowCurrency < needCount) {
			var res = GameObject.Find("OverUI").transform.FindChild("GachaResultDialog(Clone)");
			if(res != null){
				m_fade.FadeIn(1.0f,0);
				GameObject.Destroy(res.gameObject);
			}
			if (!isCoin) {
				SingletonMonoBehaviour<DialogManager>.Instance.Normal(GameObject.Find("OverUI"),
					"<color=#ff2828ff>" + GameDefine.PECULIAR_WORD_FRIEND_PT + "が不足しています。</color>",
					() => { });

			} else {
				SingletonMonoBehaviour<DialogManager>.Instance.PromoAct(GameObject.Find("OverUI"), 
					"<color=#ff2828ff>" + GameDefine.PECULIAR_WORD_COIN + "が不足しています。</color>",
					GameDefine.PECULIAR_WORD_COIN+"を購入する", () => { this.GetHeader().PurchaseDialogOpen(); }, null);
			}


		}else if (!isCoin && UserData.card_num + addCardNum >= UserData.card_num_max)
		{
			var res = GameObject.Find("OverUI").transform.FindChild("GachaResultDialog(Clone)");
			if(res != null){
				m_fade.FadeIn(1.0f,0);
				GameObject.Destroy(res.gameObject);
			}
			SingletonMonoBehaviour<DialogManager>.Instance.Normal(GameObject.Find("OverUI"), "カードの所持数が一杯です。", () => { });
		} else {
			if (isCoin) {
				UserData.UseCoin(needCount);
				GetHeader().UpdateCoinNum();
			} else {
				UserData.point -= needCount;
				selector.UpdateFriendPt(UserData.point);
			}
			
			SingletonMonoBehaviour<LoadingIcon>.Instance.Open();
			// Retry buttons stay off until AnimationEnd enables them on the new dialog.
			if(resultDlg != null){
				resultDlg.SetAbleButton(false);
			}
			// Started by name as a coroutine.
			StartCoroutine("_ExecGacha");
		}
	}
	/// <summary>
	/// Sends the play request for gachaID. On a non-OK status it closes the loading icon, removes
	/// any result dialog and maps the state code to a message, using a generic one for unknown
	/// codes. On success it stores the returned user_data, collects the drawn card IDs and
	/// refetches the list so panels and costs match the new state. It then hides the UI around the
	/// animation.
	/// </summary>
	IEnumerator _ExecGacha()
	{
		string output = string.Empty;
		yield return StartCoroutine(www.Access(GameDefine.URL_DOMAIN_API + "gacha/play/" + gachaID.ToString() + "/", true));

		if ((string)www.m_Dict["status"] != "OK") {
			SingletonMonoBehaviour<LoadingIcon>.Instance.Close(false);
			//フェードが終わってなかったらリザルトウィンドウを消す
			Transform result = GameObject.Find("OverUI").transform.FindChild("GachaResultDialog(Clone)");
			if(result != null){
				m_fade.FadeIn(1.0f,0);
				GameObject.Destroy(result.gameObject);
			}
			string errMessage;
			switch (Convert.ToInt32(www.m_Dict["state"])) {
			case 1000:
				errMessage = "開催期間が終了しています";
				break;
			case 1001:
				errMessage = "フレンドポイントが足りません";
				break;
			case 1002:
				errMessage = "必要なアイテムが足りません";
				break;
			case 1003:
				errMessage = "コインが足りません";
				break;
			case 1004:
				errMessage = "カード所持数がいっぱいです。\nカード合成やカード売却でカードBOXに空きを作りましょう";
				break;
			case 2000:
				errMessage = "ガチャが存在しません";
				break;
			default:
				errMessage = "予期せぬエラーが発生しました";
				break;
			}
			SingletonMonoBehaviour<DialogManager>.Instance.Normal(GameObject.Find("OverUI"), errMessage, () => { });
			yield break;
		}
        
		DB_T_UserData.Instance.Add((Dictionary<string, object>)www.m_Dict["user_data"]);

		Dictionary<string, object> res = (Dictionary<string, object>)www.m_Dict["res"];
		List<object> ids = (List<object>)res["card_id"];
        
		int[] cardIDs = new int[ids.Count];
		for (int i = 0; i < ids.Count; i++) {
			output += Convert.ToInt32(ids[i]).ToString() + ", ";
			cardIDs[i] = Convert.ToInt32(ids[i]);
		}
		gachaResCardIds = cardIDs;

		// Keeps the 100-present prompt in onGachaButton current without another request.
		presentCnt += ids.Count;

		//ガチャ情報取得
		yield return StartCoroutine(www.Access(GameDefine.URL_DOMAIN_API + "gacha/getlist/", true));
		gachaDict = www.m_Dict;
		{
			GachaPanelData[] panelData = GetGachaList(www.m_Dict, DB_T_UserData.Instance.GetMine());
			// Rebuilds the panels from the refreshed list so the free flag and costs reflect the
			// pull just made.
			bool isPointFree = (gachaData[1].needCount == 0);
			yield return StartCoroutine(selector.SetData(panelData, onGachaButton, isPointFree, onInfoButton));
		}

		CloseUI (false, true, true,true);
		//ガチャ演出
		yield return StartCoroutine(GachaDirection(gachaID, cardIDs));
		OpenUI(false, true, true,true);
	}

	/// <summary>
	/// Picks a pack sprite by gacha type, loads each card's front sprite and a back sprite chosen
	/// by rarity, then plays the animation and waits until it stops. A null cardIDs falls back to
	/// ten copies of card 1. LoadAsync leaves an index in Current, which GetData turns into the
	/// sprite.
	/// </summary>
	private IEnumerator GachaDirection(int gachaId = 1, int[] cardIDs = null)
	{
    
		if (cardIDs == null) {	//開発テキスト用
			cardIDs = new int[]{ 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 };
		}
    
		GachaAnimationCardData[] cardData = new GachaAnimationCardData[cardIDs.Length];
		{
			bool	isRareGacha;
			string	packSprName;
			switch (gachaId) {
			case (int)gachaType.GACHA_TYPE_POINT:
			case (int)gachaType.GACHA_TYPE_POINT_TEN:
				isRareGacha = true;
        		packSprName = "2";
				break;
			case (int)gachaType.GACHA_TYPE_COIN_5:
			case (int)gachaType.GACHA_TYPE_COIN_50:
				isRareGacha = true;
        		packSprName = "3";
				break;
			case (int)gachaType.GACHA_TYPE_EVENT:
			case (int)gachaType.GACHA_TYPE_EVENT_TEN:
				isRareGacha = true;
        		packSprName = "4";
				break;
			case (int)gachaType.GACHA_TYPE_FREE:
				isRareGacha = true;
				packSprName = "2";
				break;
			default:
				isRareGacha = false;
				packSprName = "1";
				break;
			}
      
			IEnumerator	corutine;
			corutine = SingletonMonoBehaviour<SpriteMng>.Instance.LoadAsync("Sprite/GachaPack/"+packSprName);
			yield return StartCoroutine(corutine);
			Sprite cardPackSprite = SingletonMonoBehaviour <SpriteMng>.Instance . GetData((int)corutine.Current);
			{
				// Every rarity case sets effectLevel to 0, so the > test never passes and
				// topRareCardId stays 0, the first card.
				int	topRareCardId = 0;
				int	topRareCardLevel = 0;
				for (int i = 0; i < cardIDs.Length; i++) {
					{
						M_CardRecord rec = DB_M_Card.Instance.Get(cardIDs[i]);
						string	backSprName;
						int	effectLevel;
						switch (rec.rarity) {
						case 1:
							backSprName = "CardBack001";
							effectLevel = 0;
							break;
						case 2:
							backSprName = "CardBack002";
							effectLevel = 0;
							break;
						case 3:
							backSprName = "CardBack003";
							effectLevel = 0;
							break;
						case 4:
							backSprName = "CardBack004";
							effectLevel = 0;
							break;
						case 5:
							backSprName = "CardBack005";
							effectLevel = 0;
							break;
						default:
							backSprName = "CardBack000";
							effectLevel = 0;
							break;
						}
						if (effectLevel > topRareCardLevel) {
							topRareCardId = i;
							topRareCardLevel = effectLevel;
						}
						cardData[i] = new GachaAnimationCardData();
						cardData[i].effectLevel = effectLevel;
						cardData[i].rarity = rec.rarity;
						
						corutine = SingletonMonoBehaviour<SpriteMng>.Instance.LoadAsync("Sprite/Card/Card"+rec.GetImageName());
						yield return StartCoroutine(corutine);
						cardData[i].frontSprite = SingletonMonoBehaviour <SpriteMng>.Instance . GetData((int)corutine.Current);
						
						corutine = SingletonMonoBehaviour<SpriteMng>.Instance.LoadAsync("Sprite/CardBack/"+backSprName);
					}
					yield return StartCoroutine(corutine);
					cardData[i].backSprite = SingletonMonoBehaviour <SpriteMng>.Instance . GetData((int)corutine.Current);
					
				}
				// animationStart and animationEnd are handed over as callbacks for the animation's
				// start and end.
				gachaAnimation.Play(cardPackSprite, cardData, topRareCardId, isRareGacha, animationStart, animationEnd);
			}
		}
    
		//アニメ終了まで待機
		while (gachaAnimation.isPlay) {
			yield return null;
		}

		T_UserDataRecord	UserData = DB_T_UserData.Instance.GetMine();
		// After the animation, a card_num above card_num_max shows the notice that the new cards
		// went to the present box.
		if (UserData.card_num > UserData.card_num_max) {
			SingletonMonoBehaviour<DialogManager>.Instance.Normal(GameObject.Find("OverUI"),
			                                                       "カード所持数限界を超えたので\n獲得したカードをプレゼントボックスへ送ります。", null);
		}
    
	}

	public void animationStart()
	{
		StartCoroutine(SoundManager.Instance.PlayBGMAsync("MD23"));
	}
	/// <summary>
	/// Wraps AnimationEnd in a coroutine for the animation callback.
	/// </summary>
	public void animationEnd()
	{
		StartCoroutine(AnimationEnd());
	}

	/// <summary>
	/// Replaces any earlier result dialog with a new one for gachaResCardIds. After the tutorial,
	/// the retry image matches coin or point and retries through OnRetryButton. During the
	/// tutorial, the close callback records the tutorial state, sends the update, and changes scene
	/// when it completes. Buttons are enabled only after the display update and fade-in.
	/// </summary>
	private IEnumerator AnimationEnd()
	{
		T_UserDataRecord UserData = DB_T_UserData.Instance.GetMine();

		if (resultDlg != null) {
			GameObject.DestroyObject(resultDlg.gameObject);
		}
		// 演出終了後 
		if(UserData.CheckTutoClear()) {
			Sprite image = null;
			if(isCoin) {
				image = SingletonMonoBehaviour<SpriteMng>.Instance.GetLoadPack("LocalTex/Gacha/hikubotan", "hikubotan_2");
			} else {
				image = SingletonMonoBehaviour<SpriteMng>.Instance.GetLoadPack("LocalTex/Gacha/hikubotan", "hikubotan_3");
			}
			resultDlg = SingletonMonoBehaviour<DialogManager>.Instance.GachaResult(GameObject.Find("OverUI"), gachaResCardIds, image,
				OnRetryButton, null, null);

		} else {
			resultDlg = SingletonMonoBehaviour<DialogManager>.Instance.GachaResult(GameObject.Find("OverUI"), gachaResCardIds, null, null, null, 
				() => {
					GameWork.PlayerData.SetTutoState(TUTO_STATE.GACHA);
					StartCoroutine( DB_T_UserData.Instance.UpdateTutoState( www, TUTO_STATE.END_ADV_2,() => {
						ChangeScene(SCENE_INDEX.FirstEntryScene,false);
     				} ));
				});
		}
		// Moved to the last sibling so the header draws above the new dialog.
		this.GetHeader().transform.SetAsLastSibling();
		
		yield return StartCoroutine(resultDlg.UpdateDisp(gachaResCardIds));

		yield return StartCoroutine(gachaAnimation.FadeIn());

		resultDlg.SetAbleButton(true);
		StartCoroutine(SoundManager.Instance.PlayBGMAsync("MD21"));
	}

	public void AnimationSkip()
	{
		gachaAnimation.Skip();
	}

	/// <summary>
	/// Goes through onGachaButton, so the present box prompt also applies to retries.
	/// </summary>
	void OnRetryButton()
	{
		onGachaButton(this.gachaID);
	}
	/// <summary>
	/// Returns the first entry of the banner's list, or null when the list is empty.
	/// </summary>
	private Dictionary<string, object> GetBannerOne(Dictionary<string, object> dictOriginal)
	{
		IList IRes = ((IList)dictOriginal["list"]);

		return (IRes.Count >= 1) ? (Dictionary<string, object>)IRes[0] : null;
	}

	/// <summary>
	/// Groups a gacha ID with five rarity rates and a card ID array.
	/// </summary>
	struct t_GachaInfo
	{
		public int gacha_id;
		public int rate_rare1;
		public int rate_rare2;
		public int rate_rare3;
		public int rate_rare4;
		public int rate_rare5;
		public int[] card_ids;

		public t_GachaInfo(int id, int r1, int r2, int r3, int r4, int r5, int[] card_ids)
		{
			this.gacha_id = id;
			this.rate_rare1 = r1;
			this.rate_rare2 = r2;
			this.rate_rare3 = r3;
			this.rate_rare4 = r4;
			this.rate_rare5 = r5;
			this.card_ids = card_ids;
		} 
	}
}
