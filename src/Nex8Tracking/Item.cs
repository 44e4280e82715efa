/*
 * Describes a product as a JsonObject with short fixed keys. Callers set values through the
 * chained Builder setters and call Build, which hands the builder to the private constructor. That
 * constructor reads the builder's internal accessors and Puts each value. String fields are always
 * written, as an empty string when never set. The stock, quantity and price fields are left out as
 * long as they still hold their MinValue sentinel.
 */
using Nex8Tracking.Internal.Serialize;

namespace Nex8Tracking {
	public sealed class Item : JsonObject {
		private Item(Builder builder) {
			Put("ec1", builder.Category1);
			Put("ec2", builder.Category2);
			Put("ec3", builder.Category3);
			Put("en", builder.Name);
			Put("ew", builder.WebUrl);
			Put("eu", builder.UrlScheme);
			Put("ei", builder.Code);
			Put("es", builder.Sku);
			Put("ee", builder.Explanation);
			Put("ecy", builder.Currency);
			Put("ei1", builder.LargeImageUrl);
			Put("ei2", builder.SmallImageUrl);

			// int.MinValue marks an unset count. Explicitly setting Stock or Quantity to
			// int.MinValue is therefore the same as never setting it, and the key is omitted.
			if (builder.Stock != int.MinValue) {
				Put("est", builder.Stock);
			}

			if (builder.Quantity != int.MinValue) {
				Put("eq", builder.Quantity);
			}
			
            // The three prices use double.MinValue the same way. A set cost price such as 12.5 is
            // written as "ecp": 12.5.
            if (builder.CostPrice != double.MinValue) {
                Put("ecp", builder.CostPrice);
            }

			if (builder.UnitPrice != double.MinValue) {
				Put("eup", builder.UnitPrice);
			}

			if (builder.AmountPrice != double.MinValue) {
				Put("ea", builder.AmountPrice);
			}
		}

		public class Builder {
			/// <summary>
			/// Strings default to empty rather than null so the constructor always has a string to
			/// Put. A null passed to a setter replaces that default.
			/// </summary>
			private string category1 = string.Empty;
			private string category2 = string.Empty;
			private string category3 = string.Empty;
			private string name = string.Empty;
			private string webUrl = string.Empty;
			private string urlScheme = string.Empty;
			private string code = string.Empty;
			private string sku = string.Empty;
			private string explanation = string.Empty;
			private string currency = string.Empty;
			private string largeImageUrl = string.Empty;
			private string smallImageUrl = string.Empty;
			/// <summary>
			/// Sentinel defaults that the Item constructor checks to decide whether the numeric
			/// keys appear.
			/// </summary>
			private int stock = int.MinValue;
			private int quantity = int.MinValue;
			private double costPrice = double.MinValue;
			private double unitPrice = double.MinValue;
			private double amountPrice = double.MinValue;

			public Builder() {
			}

			/// <summary>
			/// Each setter stores its value and returns the same builder, so calls chain and a
			/// later call for the same field wins.
			/// </summary>
			public Builder SetCategory1(string category1) {
				this.category1 = category1;
				return this;
			}

			public Builder SetCategory2(string category2) {
				this.category2 = category2;
				return this;
			}

			public Builder SetCategory3(string category3) {
				this.category3 = category3;
				return this;
			}

			public Builder SetName(string name) {
				this.name = name;
				return this;
			}

			public Builder SetWebSiteUrl(string webUrl) {
				this.webUrl = webUrl;
				return this;
			}

			public Builder SetAppUrlScheme(string urlScheme) {
				this.urlScheme = urlScheme;
				return this;
			}

			public Builder SetCode(string code) {
				this.code = code;
				return this;
			}

			public Builder SetSku(string sku) {
				this.sku = sku;
				return this;
			}

			public Builder SetExplanation(string explanation) {
				this.explanation = explanation;
				return this;
			}

			public Builder SetCurrency(string currency) {
				this.currency = currency;
				return this;
			}

			public Builder SetLargeImageUrl(string largeImageUrl) {
				this.largeImageUrl = largeImageUrl;
				return this;
			}

			public Builder SetSmallImageUrl(string smallImageUrl) {
				this.smallImageUrl = smallImageUrl;
				return this;
			}

			public Builder SetStock(int stock) {
				this.stock = stock;
				return this;
			}

			public Builder SetQuantity(int quantity) {
				this.quantity = quantity;
				return this;
			}

			public Builder SetAmountPrice(double amountPrice) {
				this.amountPrice = amountPrice;
				return this;
			}

			public Builder SetUnitPrice(double unitPrice) {
				this.unitPrice = unitPrice;
				return this;
			}

			public Builder SetCostPrice(double costPrice) {
				this.costPrice = costPrice;
				return this;
			}

			/// <summary>
			/// Every call makes a new Item from the builder's current values, so one builder can
			/// produce several items.
			/// </summary>
			public Item Build() {
				return new Item(this);
			}

			/// <summary>
			/// Internal read-only views used by the Item constructor. They are not visible outside
			/// the assembly.
			/// </summary>
			internal string Category1 { get { return category1; } }
			internal string Category2 { get { return category2; } }
			internal string Category3 { get { return category3; } }
			internal string Name { get { return name; } }
			internal string WebUrl { get { return webUrl; } }
			internal string UrlScheme { get { return urlScheme; } }
			internal string Code { get { return code; } }
			internal string Sku { get { return sku; } }
			internal string Explanation { get { return explanation; } }
			internal string Currency { get { return currency; } }
			internal string LargeImageUrl { get { return largeImageUrl; } }
			internal string SmallImageUrl { get { return smallImageUrl; } }
			internal int Stock { get { return stock; } }
			internal int Quantity { get { return quantity; } }
			internal double CostPrice { get { return costPrice; } }
			internal double UnitPrice { get { return unitPrice; } }
			internal double AmountPrice { get { return amountPrice; } }
		}
	}
}
