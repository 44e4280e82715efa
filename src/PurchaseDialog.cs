/*
 * Runs the in-app coin purchase dialog through PurchasingWork.AppPurchasing and Unity IAP.
 * callOpen animates the window in and either reads the server product lists at once, if the store
 * is initialised, or disables the close button and starts initialisation. Update is a state
 * machine over m_status: 1 waits for initialisation, 2 waits for a purchase started by
 * callPurchase, 255 closes, and 0 idles. A successful purchase runs AddPayCoin, which syncs user
 * data, posts the receipt's signed data and signature to the server, shows the outcome and passes
 * the queued purchase to PendingPurchase.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine.Purchasing;

public class PurchaseDialog : UIBase {

	/// <summary>
	/// Template instantiated once per store item under Window/ScrollView/Content.
	/// </summary>
	public GameObject m_PanelNode;

    /// <summary>
    /// Added in Awake and used for both the product list and the receipt submission; m_Dict holds
    /// the latest response.
    /// </summary>
    private WWW_Array m_www;
	private string[] m_receiptTag = new string[16];
	private string[] m_receiptParam = new string[16];
	/// <summary>
	/// The coin list reads key num, the freebie list s_val and the message list txt; index i
	/// matches store item i in CreateItemWindow and callPurchase.
	/// </summary>
	private IList m_buyCoinList;
	private IList m_freebieCoinList;
	private IList m_buySpMesList;

	/// <summary>
	/// 0 idle, 1 waiting for store init, 2 waiting for a purchase result, 255 close requested by
	/// the age prompt's "no".
	/// </summary>
	private int  m_status;
	private int  m_buyItemId;

	private int  m_receiptNum;
	/// <summary>
	/// Toggled between 0 and 1 by callDebugOutButton.
	/// </summary>
	private byte m_debugOutDisp;

	// Use this for initialization
	void Awake () {
		m_www = gameObject.AddComponent <WWW_Array>();
	}
	public void callOpen ()
	{
		SoundManager.Instance.PlaySE("0204");
		gameObject.SetActive(true);

		T_UserDataRecord UserData = DB_T_UserData.Instance.Get (DB_T_UserData.Instance.m_indexMine);
        Text HaveCoin= gameObject.transform.FindChild ("Window").FindChild ("ItemNum").FindChild ("Num").GetComponent<Text>();
		HaveCoin.text = UserData.GetCoin().ToString();
		
		RectTransform rectTran;
		Image maskImage = gameObject.transform.FindChild ("Mask").GetComponent<Image>();
		rectTran = gameObject.transform.FindChild("Window").GetComponent<RectTransform>();
		// The window starts at zero scale and tweens to full size over 0.2s with a back-out ease,
		// while the mask fades from clear to 75% black over 0.3s.
		rectTran.localScale = new Vector3 (0, 0, 1);

		Go.to (rectTran, 0.2f, new GoTweenConfig()
		       .addTweenProperty ( new ScaleTweenProperty(new Vector3 (1,1,1), false) )
		       .setEaseType (GoEaseType.BackOut)
		       );
		
		gameObject.transform.FindChild ("Mask").gameObject.SetActive (true);
		maskImage.color = new Color(0, 0, 0, 0);
		Go.to (maskImage, 0.3f, new GoTweenConfig()
		       .addTweenProperty (new ColorTweenProperty("color", new Color(0, 0, 0, 0.75f), false) )
		       );

		if( PurchasingWork.AppPurchasing.IsInit() == true )
		{
			StartCoroutine(LoadPurchasingIsInit());
		}
		else
		{
			// Close stays disabled during first initialisation; Update's state 1 re-enables it on
			// either success or failure.
			gameObject.transform.FindChild ("Window/Close").GetComponent<Button>().enabled = false;
			StartCoroutine(LoadPurchasing());
		}
	}
	public IEnumerator LoadPurchasingIsInit()
	{
		string path  = PurchasingWork.AppPurchasing.GetDataPath();
		yield return StartCoroutine(m_www.Access(path, true));
		
		// An initialised store only needs the server lists, so the items and age prompt are built
		// at once without a waiting state.
		m_buyCoinList     = (IList)m_www.m_Dict["num"];
		m_buySpMesList    = (IList)m_www.m_Dict["txt"];
		m_freebieCoinList = (IList)m_www.m_Dict["s_val"];	
		CreateItemWindow();
		CallFirstBuyWindow();
		m_status = 0;
	}
	public IEnumerator LoadPurchasing()
	{
		string path  = PurchasingWork.AppPurchasing.GetDataPath();
		
		yield return StartCoroutine(m_www.Access(path, true));
        
		m_buyCoinList     = (IList)m_www.m_Dict["num"];
		m_buySpMesList    = (IList)m_www.m_Dict["txt"];
		m_freebieCoinList = (IList)m_www.m_Dict["s_val"];
		// The store is initialised with the server's name and type lists, and Update picks up the
		// result in state 1.
		PurchasingWork.AppPurchasing.Init((IList)m_www.m_Dict["name"],(IList)m_www.m_Dict["type"]);
		m_status = 1;
	}
    // Update is called once per frame
    public void Update () {
		switch(m_status)
		{
			case 1: //Init 完了待ち
				if( PurchasingWork.AppPurchasing.GetStatus() == PURCHASING_STATUS.INIT_SUCCESS )
				{
					// On success the build matches the already-initialised path.
					CreateItemWindow();
					CallFirstBuyWindow();
					gameObject.transform.Find ("Window/Close").GetComponent<Button>().enabled = true;
					m_status = 0;
				}
				else if( PurchasingWork.AppPurchasing.GetStatus() == PURCHASING_STATUS.INIT_FAILED )
				{
					// On failure only a message is shown and close re-enabled; the item list stays
					// empty.
					SingletonMonoBehaviour<DialogManager>.Instance.Normal(GameObject.Find("OverUI"), "アイテムの情報の取得に失敗しました。", () => {} );
					gameObject.transform.Find ("Window/Close").GetComponent<Button>().enabled = true;
					m_status = 0;
				}
			break;
			case 2: //購入完了待ち
				if( PurchasingWork.AppPurchasing.GetStatus() == PURCHASING_STATUS.BUY_SUCCESS )
				{
					// m_buyItemId from callPurchase picks the amount; the Filter overlay that
					// blocked taps is removed once a result arrives.
					int addValue = Convert.ToInt32(m_buyCoinList[m_buyItemId]);
					StartCoroutine(AddPayCoin(addValue));
					gameObject.transform.FindChild ("Filter").gameObject.SetActive (false);
					m_status = 0;
				}
				else if( PurchasingWork.AppPurchasing.GetStatus() == PURCHASING_STATUS.BUY_FAILED )
				{
					// User cancellation gets its own message; any other buy error shows the
					// generic failure.
					if( PurchasingWork.AppPurchasing.GetBuyError() == PURCHASING_BUY_ERROR.USERCANCELLED )
					{
						SingletonMonoBehaviour<DialogManager>.Instance.Normal(GameObject.Find("OverUI"), "購入をキャンセルしました。" );
					}
					else
					{
						SingletonMonoBehaviour<DialogManager>.Instance.Normal(GameObject.Find("OverUI"), "購入に失敗しました。");
					}
					gameObject.transform.FindChild ("Filter").gameObject.SetActive (false);
					m_status = 0;
				}			
			break;
			// Set by the age prompt's "no" callback, so the close runs from the next Update.
			case 255:
				callClose();
				m_status = 0;
			 break;
			default:
			break;
		}
    }

	public void CreateItemWindow()
	{
		GameObject pu;
		// One panel per store product, and each button's param carries its index back to
		// callPurchase, so the server lists need at least as many entries as the store has items.
		for (int i = 0;i < PurchasingWork.AppPurchasing.GetItemDataNum ();i++) {
			pu = UnityEngine.Object.Instantiate(m_PanelNode);
			pu.transform.FindChild ("Button").GetComponent<LongPressButton>().clickCallback = callPurchase;
			pu.transform.FindChild ("Button").GetComponent<LongPressButton>().param = i;
			pu.transform.SetParent (gameObject.transform.FindChild("Window").FindChild("ScrollView").FindChild("Content").transform,false);
            
			//IAP
			Product product = PurchasingWork.AppPurchasing.GetItemData( i );
			
			//サーバから取得したデータ
			int baseCoin     = Convert.ToInt32(m_buyCoinList[i]);
			int freebieCoin  = Convert.ToInt32(m_freebieCoinList[i]);
			// For example, base 100 and freebie 20 show "霊石 100個" and a total of "120個".
			int totalCoin    = baseCoin + freebieCoin;
			
			//アイテム内容制作
			Text BaseNumText = pu.transform.FindChild ("BaseNumText").GetComponent<Text>();
			BaseNumText.text = "霊石 " + baseCoin.ToString() + "個";
			BaseNumText.rectTransform.sizeDelta = new Vector2 (BaseNumText.preferredWidth, BaseNumText.rectTransform.sizeDelta.y);
			
			Text SpText = pu.transform.FindChild ("SpText").GetComponent<Text>();
			SpText.text = Convert.ToString (m_buySpMesList [i]);
			// The special text sits 10 units right of the base label, which was first resized to
			// its preferred width.
			float Xpos = BaseNumText.rectTransform.anchoredPosition.x + BaseNumText.rectTransform.sizeDelta.x + 10;
			SpText.rectTransform.anchoredPosition = new Vector2 (Xpos, SpText.rectTransform.anchoredPosition.y);
            pu.transform.FindChild ("TotalNumText").GetComponent<Text>().text = totalCoin.ToString() + "個";
            pu.transform.FindChild ("PriceText").GetComponent<Text>().text = product.metadata.localizedPriceString;
		}
	}

	public void CallFirstBuyWindow()
	{
		// Shown only until the first-buy flag is set: "yes" sets and saves the flag, and "no" sets
		// m_status to 255 so Update closes the dialog.
		if( GameWork.PlayerData.GetTutorialFlg(TUTO_FLG.FIRST_BUY) == false )
		{
			SingletonMonoBehaviour<DialogManager>.Instance.YesNo(gameObject, "\n20歳未満の方が「霊石」を購入する場合、\n保護者の同意が必要です。\n20歳以上の方と、保護者の同意が得られた方は「はい」を、\nそれ以外の方は「いいえ」を押してください。"
			                                                     , () => { GameWork.PlayerData.SetTutorialFlg(TUTO_FLG.FIRST_BUY, true); GameWork.Save(); }
			                                                     , () => { m_status = 255; }
			                                                     , "はい"
			                                                     , "いいえ"
			                                                     , "<Color=#ffea00>年齢確認</color>");
		}
	}

	public IEnumerator AddPayCoin(int value)
	{
		// User data is synced before the oldest queued purchase is dequeued.
		yield return StartCoroutine(SingletonMonoBehaviour<UserDataAccessor>.Instance.SyncUserData());

		PurchaseQueue pq = PurchasingWork.AppPurchasing.PurchaseDequeue();
		Product product  = pq.product;
		JsonData jsonData= JsonMapper.ToObject(product.receipt);
		string strPayload= (string)jsonData["Payload"];
		
		// The receipt is parsed twice: first the outer Payload string, then its json and signature
		// fields, which are posted to the server.
		JsonData jsonDataP = JsonMapper.ToObject(strPayload);
		string path = "purchase/comp_purchases_and";

		//submit_receipt_and
		m_www.AddField ("signed_data",(string)jsonDataP["json"]);
		m_www.AddField ("signature",(string)jsonDataP["signature"]);
		yield return StartCoroutine(m_www.Access(GameDefine.URL_DOMAIN_API + path, true));	

		
		bool bResult = false;
		// On server state "OK", confirming the dialog adds the returned user_data, then refreshes
		// this dialog's coin label and the header's, the latter only if OverUI/Header exists.
		if( m_www.m_Dict["state"].ToString() == "OK")
		{
			SingletonMonoBehaviour<DialogManager>.Instance.Normal(GameObject.Find("OverUI"), "購入が完了しました。"
			                                                      , () => {
																				SingletonMonoBehaviour<DB_T_UserData>.Instance.Add((Dictionary<string, object>)m_www.m_Dict["user_data"]);
																	            T_UserDataRecord UserData = SingletonMonoBehaviour<DB_T_UserData>.Instance.Get (SingletonMonoBehaviour<DB_T_UserData>.Instance.m_indexMine);
																	            Text HaveCoin= gameObject.transform.FindChild ("Window").FindChild ("ItemNum").FindChild ("Num").GetComponent<Text>();
																				HaveCoin.text = UserData.GetCoin().ToString();
																				
																				GameObject OverUI = GameObject.Find("OverUI/Header");
																				if( OverUI != null )
																				{
																					Text Coin = OverUI.transform.FindChild("Coin").FindChild("Text").GetComponent<Text>();
																					Coin.text = UserData.GetCoin().ToString();
																				}
				             } );
			bResult = true;
		}
		else
		{
			SingletonMonoBehaviour<DialogManager>.Instance.Normal(GameObject.Find("OverUI"), "購入に失敗しました。");   
			bResult = true;
		}
		
		if( bResult )
		{
			// The dequeued purchase goes back to PendingPurchase after either server answer.
			PurchasingWork.AppPurchasing.PendingPurchase(pq);
		}
	}

	public void callDebugOutButton()
	{
		// XOR with 1 flips between 0 and 1.
		m_debugOutDisp = (byte)(m_debugOutDisp ^ 1);
		gameObject.transform.FindChild ("DebugOut").FindChild("DebugOutWindow").gameObject.SetActive (m_debugOutDisp == 1 ? true : false);
	}
	
	public string GetJSONDataParam( string tagName )
	{
		// Linear search over the first m_receiptNum tag and parameter pairs; an absent tag returns
		// string.Empty.
		for( int i = 0 ; i < m_receiptNum ; ++i ) 
		{
			if( m_receiptTag[i] == tagName )
			{
				return m_receiptParam[i];
			}
		}
		
		return string.Empty;
	}

	//Close Button
    public void callClose()
    {
		SoundManager.Instance.PlaySE("0203");
		StartCoroutine(_Close());
    }
	
	/// <summary>
	/// The window shrinks over 0.2s and the mask fades over 0.3s; after 0.3s the item panels are
	/// destroyed so the next callOpen rebuilds the list without duplicates.
	/// </summary>
	private IEnumerator _Close()
	{
		RectTransform rectTran = gameObject.transform.FindChild ("Window").GetComponent<RectTransform>();
		Go.to (rectTran, 0.2f, new GoTweenConfig()
		       .scale (0)
		       );
		
		Image maskImage = gameObject.transform.FindChild ("Mask").GetComponent<Image>();
		Go.to (maskImage, 0.3f, new GoTweenConfig()
		       .addTweenProperty (new ColorTweenProperty("color", new Color(0, 0, 0, 0), false) )
		       .onComplete (tween => { gameObject.transform.FindChild ("Mask").gameObject.SetActive (false); } ));
		yield return new WaitForSeconds(0.3f);
		
		GameObject ContentObj = gameObject.transform.FindChild ("Window").FindChild("ScrollView").FindChild("Content").gameObject;
		foreach (Transform n in ContentObj.transform) {
			Destroy (n.gameObject);
		}
		
		gameObject.SetActive(false);
	}

	public void callItemDetail()
	{
		SoundManager.Instance.PlaySE("0202");
		SingletonMonoBehaviour<DialogManager>.Instance.ItemDetailDisp(this.gameObject);
	}

	//購入ボタンから
	public void callPurchase( int idx ) 
	{
		T_UserDataRecord UserData = SingletonMonoBehaviour<DB_T_UserData>.Instance.Get (SingletonMonoBehaviour<DB_T_UserData>.Instance.m_indexMine);
		m_buyItemId = idx;

        // Caps holdings at 9999999 counting only the base amount; for example, 9999950 held plus a
        // 100 pack is refused. Otherwise the Filter blocks taps and state 2 waits for the store.
        if ((Convert.ToInt32(m_buyCoinList[m_buyItemId])) + UserData.GetCoin() > 9999999)
        {
			SingletonMonoBehaviour<DialogManager>.Instance.Normal(GameObject.Find("OverUI"), "これ以上コインを購入出来ません。", () => {} );
        }
        else 
        {
        	//購入中ボタン制御
        	gameObject.transform.FindChild ("Filter").gameObject.SetActive (true);
        	PurchasingWork.AppPurchasing.Purchase( m_buyItemId );
        	m_status = 2;
        }
	}
}
