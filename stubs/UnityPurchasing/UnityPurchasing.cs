// Stand-in for Unity IAP's UnityPurchasing entry point and the store behind it
// (UnityEngine.Purchasing). No store is reached: initialisation makes the builder's products
// (plain metadata, no price) and every purchase answers unpaid (PaymentDeclined), unless a test
// has set StandInBilling.PayNextPurchase. As with a real store, every answer comes on a later
// frame, from a hidden object's Update. A paid purchase's receipt is signed with a key that only
// this stand-in and the game server stand-in hold.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine.Purchasing
{
	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			List<Product> products = new List<Product>();
			foreach (ProductDefinition definition in builder.products)
			{
				ProductMetadata metadata = new ProductMetadata("", definition.id, "", "", 0m);
				products.Add(new Product(definition, metadata));
			}
			StandInStore store = new StandInStore(listener, new ProductCollection(products.ToArray()));
			StandInStoreRunner.Later(() =>
			{
				if (products.Count == 0)
					listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
				else
					listener.OnInitialized(store, store);
			});
		}
	}

	// The controller and the extensions handed to the listener.
	internal class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
	{
		private readonly IStoreListener m_listener;

		// The store's signing key: the same as ReceiptKey in stubs/GameServer/GameServer.Purchase.cs,
		// which checks the signature (change both together).
		private const string ReceiptKey = "StandInStore.ReceiptKey.7f3c9a1e5b2d4086";

		public StandInStore(IStoreListener listener, ProductCollection products)
		{
			m_listener = listener;
			this.products = products;
		}

		public ProductCollection products { get; private set; }

		public T GetExtension<T>() where T : IStoreExtension
		{
			return this is T ? (T)(object)this : default(T);
		}

		public void InitiatePurchase(Product product)
		{
			bool pay = StandInBilling.PayNextPurchase;
			StandInBilling.PayNextPurchase = false;
			StandInStoreRunner.Later(() =>
			{
				if (!pay)
				{
					m_listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
					return;
				}
				product.transactionID = "StandIn." + Guid.NewGuid().ToString("N");
				product.receipt = Receipt(product);
				if (m_listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Complete)
					StandInBilling.ConfirmedTransactions.Add(product.transactionID);
			});
		}

		public void ConfirmPendingPurchase(Product product)
		{
			StandInBilling.ConfirmedTransactions.Add(product.transactionID);
		}

		// Nothing was bought from a store, so there is nothing to restore.
		public void RestoreTransactions(Action<bool> callback)
		{
			StandInStoreRunner.Later(() => callback(false));
		}

		// Unity IAP's unified receipt of the Google Play store: the Payload is itself JSON holding the
		// purchase data ("json") and its "signature" (Base64 of the HMAC-SHA256 of "json" with ReceiptKey).
		private static string Receipt(Product product)
		{
			string json = "{\"orderId\":" + Quote(product.transactionID)
				+ ",\"productId\":" + Quote(product.definition.storeSpecificId)
				+ ",\"purchaseTime\":" + (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds
				+ ",\"purchaseState\":0"
				+ ",\"purchaseToken\":" + Quote(product.transactionID) + "}";
			string payload = "{\"json\":" + Quote(json) + ",\"signature\":" + Quote(Sign(json)) + "}";
			return "{\"Store\":" + Quote(StandInBilling.StoreName)
				+ ",\"TransactionID\":" + Quote(product.transactionID)
				+ ",\"Payload\":" + Quote(payload) + "}";
		}

		private static string Sign(string json)
		{
			using (HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes(ReceiptKey)))
			{
				return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(json)));
			}
		}

		private static string Quote(string s)
		{
			StringBuilder sb = new StringBuilder("\"");
			foreach (char c in s)
			{
				if (c == '"' || c == '\\')
					sb.Append('\\');
				sb.Append(c);
			}
			return sb.Append('"').ToString();
		}
	}

	// Hidden object whose Update gives the store's answers, one frame after they were asked for.
	internal class StandInStoreRunner : MonoBehaviour
	{
		private static StandInStoreRunner s_runner;
		private static readonly Queue<Action> s_pending = new Queue<Action>();

		public static void Later(Action answer)
		{
			if (s_runner == null)
			{
				GameObject go = new GameObject("UnityPurchasing");
				Object.DontDestroyOnLoad(go);
				s_runner = go.AddComponent<StandInStoreRunner>();
			}
			s_pending.Enqueue(answer);
		}

		private void Update()
		{
			// Only the answers asked for before this frame; one that throws leaves the rest queued.
			for (int n = s_pending.Count; n > 0 && s_pending.Count > 0; n--)
				s_pending.Dequeue()();
		}

		// The end of a run drops what was still unanswered.
		private void OnDestroy()
		{
			s_pending.Clear();
		}
	}
}
