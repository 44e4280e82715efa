/*
 * Wraps Unity IAP for the shop. Init registers each product id with its type and starts
 * UnityPurchasing, whose callbacks either fill m_itemData or mark failure. Purchase writes a
 * "start" marker file through ReceiptPool, sets and saves the GameWork exec flag, and asks the
 * store to buy. ProcessPurchase then overwrites the marker with the receipt when the purchase
 * began here, queues the product and leaves it pending; OnPurchaseFailed deletes the marker
 * instead. Callers read the queue with PurchaseDequeue and finish each item with PendingPurchase.
 * status, stamped with Time.time on every property write, blocks a second purchase while it is
 * BUY_UPDATE.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

/// <summary>
/// 機種に応じてアプリ内課金を処理します.
/// </summary>
public class AppPurchasing : MonoBehaviour,IStoreListener {
	/*
	 *************************************************************************************
	 * 宣言
	 *************************************************************************************
	 * 
	 */
	/// <summary>
	/// WWWオブジェクト.
	/// </summary>
	WWW_Array www = null;
	/// <summary>
	/// ストアアイテムデータ.
	/// </summary>
	IList StoreItemData = null;
	/// <summary>
	/// 購入情報.
	/// </summary>
	PurchaseEventArgs purchaseEventArgs;
	/// <summary>
	/// 購入ステータス.
	/// </summary>
	public PURCHASING_STATUS m_status;
	/// <summary>
	/// 復元処理ステータス.
	/// </summary>
	public RESTORE_STATUS m_resStatus;
	/// <summary>
	/// エラーステータス.
	/// </summary>
	public PURCHASING_BUY_ERROR m_buyError;
	/// <summary>
	/// ステータスを変更した時間.
	/// </summary>
	public float m_changeStateTime;
	//-----------------------------------------------------------
	/// <summary>
	/// IStoreController.
	/// </summary>
	IStoreController m_controller;
	/// <summary>
	/// IAppleExtensions.
	/// </summary>
	IAppleExtensions m_appleExtensions;
	//-----------------------------------------------------------
	/// <summary>
	/// 選択された商品のアイテム番号.
	/// </summary>
	int m_selectidx = 0;
	/// <summary>
	/// 初期化完了フラグ.
	/// </summary>
	bool m_isInit = false;
	/// <summary>
	/// アイテムデータ.
	/// </summary>
	public UnityEngine.Purchasing.Product[] m_itemData;
	/// <summary>
	/// GooglePlay APP KEY.
	/// </summary>
	string API_KEY = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
	/// <summary>
	/// 課金処理キュー.
	/// </summary>
	List<PurchaseQueue> listPurchaseExec = new List<PurchaseQueue>();

	/*
	 *************************************************************************************
	 * ステータス
	 *************************************************************************************
	 * 
	 */
	public PURCHASING_STATUS status { get { return m_status;} set { m_status = value; m_changeStateTime = Time.time; } }
	/// <summary>
	/// ステータスを返す.
	/// </summary>
	/// <returns>ステータス.</returns>
	public PURCHASING_STATUS GetStatus(){
		// Reads through the status property; writes through it also stamp m_changeStateTime.
		return status;
	}
	/// <summary>
	/// ステータスを変更した時間
	/// </summary>
	/// <returns>時間.</returns>
	public float GetChaneStatusTime(){
		// Holds the Time.time of the last assignment through the status property; direct writes to
		// m_status leave it unchanged.
		return m_changeStateTime;
	}

	/*
	 *************************************************************************************
	 * 課金商品に関する処理
	 *************************************************************************************
	 * 
	 */
	/// <summary>
	/// 商品情報を渡す.
	/// </summary>
	/// <returns>商品情報</returns>
	public Product GetItemData(int idx){
		// Indexes the compacted array filled in OnInitialized, with no bounds check, so slots past
		// the available products may hold null.
		return m_itemData [idx];
	}
	/// <summary>
	/// 商品情報の数を渡す.
	/// </summary>
	/// <returns>The item data.</returns>
	public int GetItemDataNum(){
		// Counts every product the controller returned, including unavailable ones whose slots
		// stay null.
		return m_itemData.Length;
	}
	/// <summary>
	/// エラーを渡す.
	/// </summary>
	/// <returns>エラー.</returns>
	public PURCHASING_BUY_ERROR GetBuyError(){
		return m_buyError;
	}
	/*
	 *************************************************************************************
	 * 購入情報に関する処理
	 *************************************************************************************
	 * 
	 */
	/// <summary>
	/// 購入情報を渡す.
	/// </summary>
	/// <returns>The purchase data.</returns>
	public PurchaseEventArgs GetPurchaseData(){
		return purchaseEventArgs;
	}
	/*
	 *************************************************************************************
	 * 現在の環境が復元処理ができるか調べる
	 *************************************************************************************
	 * 
	 */
	/// <summary>
	/// 復元処理ができるかチェックする
	/// </summary>
	/// <returns>true：UpdateRestore無し</returns>
	public bool CheckRestore(){
		// Returns true on iPhone and macOS players and false on every other platform.
		if (Application.platform == RuntimePlatform.IPhonePlayer  ||
			Application.platform == RuntimePlatform.OSXPlayer) {
			bool isStoreKitRestore = true;
			if (isStoreKitRestore) {
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// 課金認証サーバ取得パス.
	/// </summary>
	/// <returns>The data path.</returns>
	public string GetDataPath(){
		// Concatenates the API domain with a fixed relative path, so the result is the same on
		// every platform.
		string searchParameter = "purchase/get_store_item/";
		searchParameter += "and";
		return GameDefine.URL_DOMAIN_API + searchParameter;
	}
	//--------------------------------------------------------------
	/*
	 *************************************************************************************
	 * アプリ内課金が使用できるかもチェック
	 *************************************************************************************
	 * 
	 */
	/// <summary>
	/// 初期化完了.
	/// </summary>
	/// <returns>true:初期化完了</returns>
	public bool IsInit(){
		// Becomes true only in OnInitialized; OnInitializeFailed leaves it false.
		return m_isInit;
	}
	/// <summary>
	/// 課金中.
	/// </summary>
	/// <returns><c>true</c>, if purchase was ised, <c>false</c> otherwise.</returns>
	public bool IsPurchase(){
		// Purchase sets BUY_UPDATE, and ProcessPurchase or OnPurchaseFailed replace it, so this
		// flag gates both Purchase and PendingPurchase.
		return (status == PURCHASING_STATUS.BUY_UPDATE)? true : false;
	}

	#region Interface_EventCallback
	/// <summary>
	/// 生成完了.
	/// </summary>
	/// <param name="controller">Controller.</param>
	/// <param name="extensions">Extensions.</param>
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions){
		// Overall Purchasing system, configured with products for this application.
		m_controller = controller;
		// Store specific subsystem, for accessing device-specific store features.
		m_appleExtensions = extensions.GetExtension<IAppleExtensions> ();

		// Init data
		m_itemData = new UnityEngine.Purchasing.Product[m_controller.products.all.Length];
		// cnt packs available products to the front. For example, with [A available, B
		// unavailable, C available], m_itemData becomes [A, C, null].
		int cnt = 0;
		//---------------------------------------------
		// 返却された商品の数だけひっくり返す
		foreach(UnityEngine.Purchasing.Product data in m_controller.products.all){
			if(data.availableToPurchase){
				m_itemData [cnt] = data;
				//---------------------------------------------
				Debug.Log ("itemData["+cnt+"]:" + data.metadata.localizedTitle + data.metadata.localizedDescription + data.metadata.isoCurrencyCode + data.metadata.localizedPrice + data.metadata.localizedPriceString);
				Debug.Log ("itemData2["+cnt+"]:" + data.transactionID + data.receipt);
				cnt ++;
			}
		}

		// The status is set before m_isInit, so both read as ready once this callback returns.
		status = PURCHASING_STATUS.INIT_SUCCESS;
		m_isInit = true;
		Debug.Log("AppPurchasing::OnInitialized");
	}
	/// <summary>
	/// Raises the initialize failed event.
	/// </summary>
	/// <param name="error">Error.</param>
	public void OnInitializeFailed (InitializationFailureReason error) {
		// Reasons not listed here are not logged, but they still end in INIT_FAILED with m_isInit
		// left false.
		switch(error){
		case InitializationFailureReason.AppNotKnown:
			Debug.LogError("Is your App correctly uploaded on the relevant publisher console?");
			break;
		case InitializationFailureReason.PurchasingUnavailable:
			Debug.Log("Billing disabled!");
			break;
		case InitializationFailureReason.NoProductsAvailable:
			Debug.Log("No products available for purchase!");
			break;
		}
		status = PURCHASING_STATUS.INIT_FAILED;
		Debug.Log("AppPurchasing::OnInitializeFailed");
	}
	/// <summary>
	/// Raises the transactions restored event.
	/// </summary>
	/// <param name="success">If set to <c>true</c> success.</param>
	private void OnTransactionsRestored(bool success)
	{
		// Runs as the callback passed to RestoreTransactions and turns the UPDATE state set by
		// Restore into a final result.
		if (success) {
			m_resStatus = RESTORE_STATUS.SUCCESS;
		} else {
			m_resStatus = RESTORE_STATUS.FAILED;
		}
		Debug.Log("AppPurchasing::OnTransactionsRestored");
	}
	#endregion //Interface_EventCallback
	/// <summary>
	/// Raises the purchase event.
	/// </summary>
	/// <param name="e">Purchase イベント.</param>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
	{
		// 購入データをグローバル変数に格納しておく
		purchaseEventArgs = e;
		//---------------------------------------------
		if (status == PURCHASING_STATUS.BUY_UPDATE) {
			// The receipt overwrites the "start" marker only for a purchase begun by Purchase.
			// Transactions that arrive in other states are queued but not written to the pool.
			Singleton<ReceiptPool> .Instance.Save(e.purchasedProduct.definition.storeSpecificId, e.purchasedProduct.receipt);
		}
		Debug.Log("AppPurchasing::ProcessPurchase");
		Debug.Log("Purchase OK: " + e.purchasedProduct.definition.id);
		Debug.Log("Receipt: " + e.purchasedProduct.receipt);
		// Each delivered purchase is queued here until PendingPurchase removes it, so a duplicate
		// delivery adds a second entry.
		listPurchaseExec.Add(new PurchaseQueue(e.purchasedProduct));
		status = PURCHASING_STATUS.BUY_SUCCESS;
		// Pending keeps the transaction open in the store until PendingPurchase calls
		// ConfirmPendingPurchase.
		return PurchaseProcessingResult.Pending;
	}
	/// <summary>
	/// Raises the purchase failed event.
	/// </summary>
	/// <param name="item">Item.</param>
	/// <param name="r">Reason.</param>
	public void OnPurchaseFailed(Product item, PurchaseFailureReason r) {
		Debug.Log ("Purchase failed: " + item.definition.id);
		Debug.Log (r);
		// Reasons outside these cases keep the previous m_buyError, which is NONE after a call to
		// Purchase.
		switch (r) {
		case PurchaseFailureReason.PurchasingUnavailable:
			m_buyError = PURCHASING_BUY_ERROR.PURCHASINGUNAVAILABLE;
			break;
		case PurchaseFailureReason.ExistingPurchasePending:
			m_buyError = PURCHASING_BUY_ERROR.EXISTINGPURCHASEPENDING;
			break;
		case PurchaseFailureReason.ProductUnavailable:
			m_buyError = PURCHASING_BUY_ERROR.PRODUCTUNAVAILABLE;
			break;
		case PurchaseFailureReason.SignatureInvalid:
			m_buyError = PURCHASING_BUY_ERROR.SIGNATUREINVALID;
			break;
		case PurchaseFailureReason.UserCancelled:
			m_buyError = PURCHASING_BUY_ERROR.USERCANCELLED;
			break;
		case PurchaseFailureReason.PaymentDeclined:
			m_buyError = PURCHASING_BUY_ERROR.PAYMENTDECLINED;
			break;
		case PurchaseFailureReason.Unknown:
			m_buyError = PURCHASING_BUY_ERROR.UNKNOWN;
			break;
		}
		// Passing false makes ReceiptPool treat the store id as a file name inside its folder, the
		// same key Purchase used for the marker.
		Singleton<ReceiptPool> .Instance.Delete(item.definition.storeSpecificId, false);
		// Clears the persisted in-progress flag that Purchase set, so a restart does not see this
		// purchase as running.
		GameWork.PurchaseWork.m_isExec = false;
		GameWork.Save ();
		Debug.Log("AppPurchasing::OnPurchaseFailed");
		status = PURCHASING_STATUS.BUY_FAILED;
	}

	/*
	 *************************************************************************************
	 * 商品情報の取得処理
	 *************************************************************************************
	 * 
	 */
	/// <summary>
	/// 初期化処理（ショップに入ったら呼ばれる予定）
	/// </summary>
	/// <param name="storeItemList">Store item list.</param>
	/// <param name="storeItemTypeList">Store item type list.</param>
	public void Init(IList storeItemList,IList storeItemTypeList) {
		status = PURCHASING_STATUS.INIT_UPDATE;
		// 商品情報取得開始
		// Create a builder, first passing in a suite of Unity provided stores.
		StandardPurchasingModule module = StandardPurchasingModule.Instance();
		module.useMockBillingSystem = true;
		ConfigurationBuilder builder = ConfigurationBuilder.Instance(module);
		builder.Configure<IGooglePlayConfiguration>().SetPublicKey(API_KEY);
		StoreItemData = storeItemList;
		// storeItemTypeList is read at the same index, so it must have at least as many entries as
		// storeItemList.
		for (int i = 0; i < StoreItemData.Count; i++) {
			string itemName = Convert.ToString(StoreItemData[i]);
			// Any type string other than the three recognized ones stays Consumable.
			ProductType type = ProductType.Consumable; // consumable
			if(Convert.ToString(storeItemTypeList[i])=="Consumable"){
				type = ProductType.Consumable;
			}
			if(Convert.ToString(storeItemTypeList[i])=="NonConsumable"){
				type = ProductType.NonConsumable;
			}
			if(Convert.ToString(storeItemTypeList[i])=="Subscription"){
				type = ProductType.Subscription;
			}
			// The same id is registered for both Google Play and the Apple App Store, so the
			// store-specific id equals the item name.
			builder.AddProduct (itemName, type, new IDs () {
				{ itemName, GooglePlay.Name },
				{ itemName, AppleAppStore.Name },
			});
		}
		// The result arrives asynchronously through OnInitialized or OnInitializeFailed on this
		// object.
		UnityPurchasing.Initialize(this, builder);
		Debug.Log ("AppPurchasing::Init");
	}
	/// <summary>
	/// ストアでアプリ内課金を実行する
	/// </summary>
	/// <param name="productName">ストアで使用しているアイテムの名称.</param>
	public void Purchase(string productName) {
		// Every match calls Purchase(int). After the first match sets BUY_UPDATE, IsPurchase makes
		// later matches do nothing.
		for(int i=0; i<m_controller.products.all.Length; i++){
			if(m_controller.products.all[i].definition.storeSpecificId==productName){
				Purchase (i);
			}
		}
	}
	/// <summary>
	/// ストアでアプリ内課金を実行する
	/// </summary>
	/// <param name="listIdx">Listに格納している商品登録のプロダクト番号.</param>
	public void Purchase(int listIdx) {
		// listIdx indexes the controller's full product list, not the compacted m_itemData. In the
		// A/B/C example above, m_itemData[1] is C but Purchase(1) targets B. m_controller must
		// already be set by OnInitialized.
		if (!IsPurchase () && m_controller.products.all [listIdx] != null) {
			m_selectidx = listIdx;
			// The marker is written before the store is called, so an interrupted purchase leaves
			// a file in the pool.
			Singleton<ReceiptPool>.Instance.Save (m_controller.products.all [listIdx].definition.storeSpecificId, "start");
			GameWork.PurchaseWork.m_isExec = true;
			GameWork.Save ();
			m_controller.InitiatePurchase (m_controller.products.all [m_selectidx]);
			// The error is reset and status is moved to BUY_UPDATE only after InitiatePurchase has
			// been called.
			m_buyError = PURCHASING_BUY_ERROR.NONE;
			status = PURCHASING_STATUS.BUY_UPDATE;
			Debug.Log ("AppPurchasing::Purchase");
		}
	}
	/// <summary>
	/// 保留処理の終了
	/// </summary>
	/// <param name="pq">Purchase queue.</param>
	public void PendingPurchase(PurchaseQueue pq) {
		// Refuses to finish a queued item while a new purchase is in BUY_UPDATE, and ignores null.
		if (!IsPurchase () && pq != null) {
			// Deletes the receipt file and dequeues the item before confirming it to the store and
			// clearing the persisted exec flag.
			Singleton<ReceiptPool> .Instance.Delete(pq.product.definition.storeSpecificId, false);
			listPurchaseExec.Remove (pq);
			m_controller.ConfirmPendingPurchase (pq.product);
			GameWork.PurchaseWork.m_isExec = false;
			GameWork.Save ();
			Debug.Log("AppPurchasing::PendingPurchase");
			m_selectidx = -1;
		}
	}

	/// <summary>
	/// 復元処理
	/// </summary>
	public void Restore()
	{
		if (Application.platform != RuntimePlatform.IPhonePlayer &&
			Application.platform != RuntimePlatform.OSXPlayer) {
			m_appleExtensions.RestoreTransactions(OnTransactionsRestored);
			// OnTransactionsRestored later replaces this UPDATE state with SUCCESS or FAILED.
			m_resStatus = RESTORE_STATUS.UPDATE;
			Debug.Log("AppPurchasing::Restore");
		}
	}
	/// <summary>
	/// 滞留課金の取得.
	/// </summary>
	/// <returns>The dequeue.</returns>
	public PurchaseQueue PurchaseDequeue(){
		// Returns the oldest queued purchase without removing it; PendingPurchase removes it. On
		// an empty list the indexer throws, so check PurchaseDequeueCount first.
		PurchaseQueue res = null;
		lock (listPurchaseExec) {
			res = listPurchaseExec [0];
		}
		return res;
	}
	/// <summary>
	/// 滞留課金の数.
	/// </summary>
	/// <returns>The dequeue count.</returns>
	public int PurchaseDequeueCount(){
		// Counts purchases that ProcessPurchase has queued and PendingPurchase has not yet
		// removed.
		return listPurchaseExec.Count;
	}

}
