// Stand-in for the game's server: the coin shop (PurchaseDialog: purchase/get_store_item/and lists the
// products, purchase/comp_purchases_and takes a store receipt and adds its coins).
// The billing stand-in signs the purchase JSON it issues (HMAC-SHA256 with a key that only the two
// stand-ins hold), so a receipt counts as one this server sold when its signature matches, its product
// is one of the store items, it is a finished purchase and its order id has not been used before; a
// repeated order id is refused.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace GameServerStandIn
{
	public partial class ServerState
	{
		/// <summary>Order ids of the receipts already taken (each adds its coins once).</summary>
		public List<string> used_order_ids = new List<string>();
	}

	public partial class GameServer
	{
		// The store's signing key: the same as ReceiptKey in stubs/UnityPurchasing/UnityPurchasing.cs,
		// which signs the receipts (change both together).
		private const string ReceiptKey = "StandInStore.ReceiptKey.7f3c9a1e5b2d4086";

		/// <summary>One coin pack: the store's product id, its type, the paid coins, the text shown, the bonus (free) coins.</summary>
		public sealed class StoreItem
		{
			public string Name;
			public string Type;
			public int Num;
			public string Text;
			public int Bonus;

			public StoreItem(string name, string type, int num, string text, int bonus)
			{
				Name = name;
				Type = type;
				Num = num;
				Text = text;
				Bonus = bonus;
			}
		}

		/// <summary>The packs on sale, in the order the dialog lists them.</summary>
		public readonly List<StoreItem> StoreItems = new List<StoreItem>
		{
			new StoreItem("coin_001", "Consumable", 1, string.Empty, 0),
			new StoreItem("coin_010", "Consumable", 10, "+1", 1),
			new StoreItem("coin_050", "Consumable", 50, "+10", 10),
		};

		/// <summary>The lists PurchaseDialog reads by item position: name, type, num, txt, s_val.</summary>
		[Route("api/purchase/get_store_item/*")]
		private Reply PurchaseStoreItems(Request req)
		{
			List<object> name = new List<object>();
			List<object> type = new List<object>();
			List<object> num = new List<object>();
			List<object> txt = new List<object>();
			List<object> bonus = new List<object>();
			foreach (StoreItem item in StoreItems)
			{
				name.Add(item.Name);
				type.Add(item.Type);
				num.Add(item.Num);
				txt.Add(item.Text);
				bonus.Add(item.Bonus);
			}
			return Answer(Map("name", name, "type", type, "num", num, "txt", txt, "s_val", bonus));
		}

		/// <summary>
		/// A Google-Play-style receipt (signed_data: the purchase's JSON, signature): "OK" with the user's record
		/// once its coins are added, else the game's PURCHASING_APP_STATE name of the refusal.
		/// </summary>
		[Route("api/purchase/comp_purchases_and")]
		private Reply PurchaseComplete(Request req)
		{
			if (req.User == null)
			{
				return SessionError();
			}
			string signedData = req.Field("signed_data");
			if (string.IsNullOrEmpty(signedData))
			{
				return Answer(Map("state", "ERR_NO_AUGUMENT"));
			}
			if (req.Field("signature") != ReceiptSignature(signedData))
			{
				return Answer(Map("state", "ERR_INJUSTICE_RECEIPT"));
			}
			LitJson.JsonData purchase;
			try
			{
				purchase = LitJson.JsonMapper.ToObject(signedData);
			}
			catch (Exception)
			{
				return Answer(Map("state", "ERR_INJUSTICE_RECEIPT"));
			}
			if (!purchase.IsObject || !purchase.ContainsKey("orderId") || !purchase.ContainsKey("productId")
				|| !purchase["orderId"].IsString || !purchase["productId"].IsString
				|| !purchase.ContainsKey("purchaseState") || !purchase["purchaseState"].IsInt || (int)purchase["purchaseState"] != 0)
			{
				return Answer(Map("state", "ERR_INJUSTICE_RECEIPT"));
			}
			string productId = (string)purchase["productId"];
			StoreItem bought = StoreItems.Find(item => item.Name == productId);
			if (bought == null)
			{
				return Answer(Map("state", "ERR_ITEM_NOT_FOUND"));
			}
			string orderId = (string)purchase["orderId"];
			if (State.used_order_ids.Contains(orderId))
			{
				return Answer(Map("state", "ERR_REGISTERED_RECEIPT"));
			}
			State.used_order_ids.Add(orderId);
			req.User.data.pay_coin += bought.Num;
			req.User.data.coin += bought.Bonus;
			req.User.data.update_date = Now();
			return Answer(Map("state", "OK", "user_data", ToMap(req.User.data)));
		}

		/// <summary>The signature the billing stand-in gives a purchase's JSON: Base64 of its HMAC-SHA256 with ReceiptKey.</summary>
		private static string ReceiptSignature(string signedData)
		{
			using (HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes(ReceiptKey)))
			{
				return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(signedData)));
			}
		}
	}
}
