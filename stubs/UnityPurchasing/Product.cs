// Stand-in for Unity IAP's product types (UnityEngine.Purchasing): Product, ProductDefinition,
// ProductMetadata, ProductCollection and PurchaseEventArgs, as plain state.
namespace UnityEngine.Purchasing
{
	public class ProductDefinition
	{
		public ProductDefinition(string id, string storeSpecificId, ProductType type)
		{
			this.id = id;
			this.storeSpecificId = storeSpecificId;
			this.type = type;
		}

		public string id { get; private set; }

		public string storeSpecificId { get; private set; }

		public ProductType type { get; private set; }
	}

	public class ProductMetadata
	{
		public ProductMetadata(string priceString, string title, string description, string currencyCode, decimal localizedPrice)
		{
			localizedPriceString = priceString;
			localizedTitle = title;
			localizedDescription = description;
			isoCurrencyCode = currencyCode;
			this.localizedPrice = localizedPrice;
		}

		public string localizedPriceString { get; private set; }

		public string localizedTitle { get; private set; }

		public string localizedDescription { get; private set; }

		public string isoCurrencyCode { get; private set; }

		public decimal localizedPrice { get; private set; }
	}

	public class Product
	{
		internal Product(ProductDefinition definition, ProductMetadata metadata)
		{
			this.definition = definition;
			this.metadata = metadata;
			// Every product starts purchasable here; in Unity IAP the store's product list decides
			// this.
			availableToPurchase = true;
		}

		public ProductDefinition definition { get; private set; }

		public ProductMetadata metadata { get; private set; }

		public bool availableToPurchase { get; internal set; }

		// Null until the product is bought (only through StandInBilling.PayNextPurchase).
		public string receipt { get; internal set; }

		public string transactionID { get; internal set; }
	}

	public class ProductCollection
	{
		internal ProductCollection(Product[] products)
		{
			all = products;
		}

		public Product[] all { get; private set; }
	}

	public class PurchaseEventArgs
	{
		internal PurchaseEventArgs(Product purchasedProduct)
		{
			this.purchasedProduct = purchasedProduct;
		}

		public Product purchasedProduct { get; private set; }
	}
}
