using System;
using System.IO;
using GameServerStandIn;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The coin shop: PurchaseScene's PurchaseDialog lists the server's store items through AppPurchasing and the
/// billing stand-in, which answers every purchase unpaid unless the test pays it; a paid receipt goes to the
/// server (purchase/comp_purchases_and), which adds its coins once.
/// </summary>
public class PurchaseTests : Play, IDisposable
{
	PurchaseDialog m_dialog;
	UserState m_user;

	// A root made inactive (so that nothing wakes while it is built) with children "path" and their components.
	static GameObject Tree(string name, params object[] parts)
	{
		GameObject root = new GameObject(name);
		root.SetActive(false);
		root.AddComponent<RectTransform>();
		for (int i = 0; i < parts.Length; i += 2)
		{
			Child(Child(root, (string)parts[i], (Type[])parts[i + 1]), "", RECT);
		}
		return root;
	}

	static readonly Type[] RECT = { typeof(RectTransform) };
	static readonly Type[] TEXT = { typeof(Text) };
	static readonly Type[] BUTTON = { typeof(Image), typeof(Button) };

	/// <summary>A new user made by the title's sync, with coins; PurchaseScene with its dialog opened and listed.</summary>
	void OpenShop(int coin)
	{
		Server.ToString();
		NormalDialogPrefab();

		LoadScene("PurchaseScene", () =>
		{
			// The row prefab, kept under an inactive holder so that only its copies wake.
			GameObject holder = new GameObject("Prefabs");
			holder.SetActive(false);
			GameObject node = Tree("PurchaseNode", "Button", new[] { typeof(Image), typeof(Button), typeof(LongPressButton) },
				"BaseNumText", TEXT, "SpText", TEXT, "TotalNumText", TEXT, "PriceText", TEXT);
			node.transform.SetParent(holder.transform, false);
			node.SetActive(true);

			GameObject overUI = Make("OverUI", typeof(RectTransform));
			GameObject dialog = Tree("PurchaseDialog", "Mask", new[] { typeof(Image) }, "Window", RECT, "Window/ItemNum/Num", TEXT,
				"Window/Close", BUTTON, "Window/ScrollView/Content", RECT, "Filter", RECT);
			dialog.transform.SetParent(overUI.transform, false);
			// The filter over the rows is shown only while a purchase runs.
			dialog.transform.Find("Filter").gameObject.SetActive(false);
			m_dialog = dialog.AddComponent<PurchaseDialog>();
			m_dialog.m_PanelNode = node;
		});
		UserDataAccessor accessor = SingletonMonoBehaviour<UserDataAccessor>.Instance;
		Run(accessor, accessor.SyncUserData());
		m_user = Server.State.FindUser(DB_T_UserData.Instance.m_indexMine);
		m_user.data.coin = DB_T_UserData.Instance.GetMine().coin = coin;
		// The age check was answered "yes" on an earlier visit.
		GameWork.PlayerData.SetTutorialFlg(TUTO_FLG.FIRST_BUY, true);

		m_dialog.callOpen();
		Until(() => Content.childCount == Server.StoreItems.Count);
	}

	Transform Content
	{
		get { return m_dialog.transform.Find("Window/ScrollView/Content"); }
	}

	void Buy(int row)
	{
		Content.GetChild(row).Find("Button").GetComponent<LongPressButton>().OnPointerClick(null);
	}

	/// <summary>Waits for the message dialog of the shop and gives its text.</summary>
	static string Message()
	{
		NormalDialog shown = null;
		Until(() => (shown = UnityEngine.Object.FindObjectOfType<NormalDialog>()) != null);
		return shown.transform.Find("Window/Message").GetComponent<Text>().text;
	}

	string HaveCoin
	{
		get { return m_dialog.transform.Find("Window/ItemNum/Num").GetComponent<Text>().text; }
	}

	[Fact]
	public void TheStoreItemsAreListedAndAnUnpaidPurchaseShowsItsFailureAddingNothing()
	{
		OpenShop(50);
		Assert.Equal("50", HaveCoin);
		Assert.Equal("霊石 10個", Content.GetChild(1).Find("BaseNumText").GetComponent<Text>().text);
		Assert.Equal("+1", Content.GetChild(1).Find("SpText").GetComponent<Text>().text);
		Assert.Equal("11個", Content.GetChild(1).Find("TotalNumText").GetComponent<Text>().text);
		Assert.True(m_dialog.transform.Find("Window/Close").GetComponent<Button>().enabled);

		Buy(1);
		Assert.True(m_dialog.transform.Find("Filter").gameObject.activeSelf);
		Assert.Equal("購入に失敗しました。", Message());
		Assert.False(m_dialog.transform.Find("Filter").gameObject.activeSelf);
		Assert.Equal(PURCHASING_BUY_ERROR.PAYMENTDECLINED, PurchasingWork.AppPurchasing.GetBuyError());
		Assert.Equal(0, m_user.data.pay_coin);
		Assert.Equal(50, m_user.data.coin);
		Assert.Empty(Server.State.used_order_ids);
		Assert.Empty(StandInBilling.ConfirmedTransactions);
		// Nothing is left waiting: no receipt kept, no purchase marked as running.
		Assert.Empty(Directory.GetFiles(Singleton<ReceiptPool>.Instance.GetPathDir()));
		Assert.False(GameWork.PurchaseWork.m_isExec);
	}

	[Fact]
	public void APaidPurchaseAddsItsCoinsOnceAndTheSameReceiptAgainIsRefused()
	{
		OpenShop(50);
		StandInBilling.PayNextPurchase = true;
		Buy(1);
		Assert.Equal("購入が完了しました。", Message());
		Assert.Equal(10, m_user.data.pay_coin);
		Assert.Equal(51, m_user.data.coin);
		Product bought = PurchasingWork.AppPurchasing.GetPurchaseData().purchasedProduct;
		Assert.Equal(new[] { bought.transactionID }, StandInBilling.ConfirmedTransactions.ToArray());
		Assert.Equal(new[] { bought.transactionID }, Server.State.used_order_ids.ToArray());
		Assert.Empty(Directory.GetFiles(Singleton<ReceiptPool>.Instance.GetPathDir()));

		// Closing the message shows the balance the server sent.
		UnityEngine.Object.FindObjectOfType<NormalDialog>().transform.Find("Window/Close").GetComponent<Button>().onClick.Invoke();
		Until(() => HaveCoin == "61");
		Until(() => UnityEngine.Object.FindObjectOfType<NormalDialog>() == null);

		// The store hands the same purchase over again (as after a lost confirmation): its receipt is refused.
		PurchasingWork.AppPurchasing.ProcessPurchase(PurchasingWork.AppPurchasing.GetPurchaseData());
		m_dialog.StartCoroutine(m_dialog.AddPayCoin(10));
		Assert.Equal("購入に失敗しました。", Message());
		Assert.Equal(10, m_user.data.pay_coin);
		Assert.Equal(51, m_user.data.coin);
		Assert.Equal(0, PurchasingWork.AppPurchasing.PurchaseDequeueCount());
	}

	[Fact]
	public void APackThatWouldPassTheCoinCapIsRefusedBeforeTheStore()
	{
		OpenShop(9999990);
		Buy(1);
		Assert.Equal("これ以上コインを購入出来ません。", Message());
		Assert.Equal(PURCHASING_STATUS.INIT_SUCCESS, PurchasingWork.AppPurchasing.GetStatus());
		Assert.False(m_dialog.transform.Find("Filter").gameObject.activeSelf);
	}

	[Fact]
	public void AReceiptThatNoStoreSignedIsRefused()
	{
		OpenShop(50);
		// A made-up Google Play receipt for a pack on sale: a finished purchase with a new order id and a
		// signature of the right shape that no store made.
		Product product = PurchasingWork.AppPurchasing.GetItemData(2);
		LitJson.JsonData purchase = new LitJson.JsonData();
		purchase["orderId"] = "GPA.1234-5678-9012-34567";
		purchase["productId"] = product.definition.storeSpecificId;
		purchase["purchaseTime"] = 1500000000000L;
		purchase["purchaseState"] = 0;
		purchase["purchaseToken"] = "made-up";
		LitJson.JsonData payload = new LitJson.JsonData();
		payload["json"] = purchase.ToJson();
		payload["signature"] = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("made up, thirty-two bytes long!!"));
		LitJson.JsonData receipt = new LitJson.JsonData();
		receipt["Store"] = StandInBilling.StoreName;
		receipt["TransactionID"] = "GPA.1234-5678-9012-34567";
		receipt["Payload"] = payload.ToJson();
		// The billing stand-in lets no one set a receipt: it is given as a store would hand it over.
		typeof(Product).GetProperty("receipt").SetValue(product, receipt.ToJson());
		PurchaseEventArgs handed = (PurchaseEventArgs)Activator.CreateInstance(typeof(PurchaseEventArgs),
			System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null, new object[] { product }, null);
		PurchasingWork.AppPurchasing.ProcessPurchase(handed);

		m_dialog.StartCoroutine(m_dialog.AddPayCoin(50));
		Assert.Equal("購入に失敗しました。", Message());
		Assert.Equal("ERR_INJUSTICE_RECEIPT", m_dialog.GetComponent<WWW_Array>().m_Dict["state"]);
		Assert.Equal(0, m_user.data.pay_coin);
		Assert.Equal(50, m_user.data.coin);
		Assert.Empty(Server.State.used_order_ids);
	}

	void IDisposable.Dispose()
	{
		StandInBilling.PayNextPurchase = false;
		StandInBilling.ConfirmedTransactions.Clear();
		Dispose();
	}
}
