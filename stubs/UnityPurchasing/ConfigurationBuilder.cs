// Stand-in for Unity IAP's configuration (UnityEngine.Purchasing): StandardPurchasingModule,
// ConfigurationBuilder, IDs and the store names. The builder only keeps the products it is given.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public class GooglePlay
	{
		public const string Name = "GooglePlay";
	}

	public class AppleAppStore
	{
		public const string Name = "AppleAppStore";
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		private static StandardPurchasingModule s_instance;

		public static StandardPurchasingModule Instance()
		{
			if (s_instance == null)
				s_instance = new StandardPurchasingModule();
			return s_instance;
		}

		public bool useMockBillingSystem { get; set; }
	}

	// Store name -> the product's id in that store.
	public class IDs : IEnumerable<KeyValuePair<string, string>>
	{
		private readonly Dictionary<string, string> m_dic = new Dictionary<string, string>();

		public void Add(string id, params string[] stores)
		{
			foreach (string store in stores)
				m_dic[store] = id;
		}

		internal string Get(string store)
		{
			string id;
			return m_dic.TryGetValue(store, out id) ? id : null;
		}

		public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
		{
			return m_dic.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	public class ConfigurationBuilder
	{
		// The one store configuration: no receipt is checked, so the public key is not kept.
		private class GooglePlayConfiguration : IGooglePlayConfiguration
		{
			public void SetPublicKey(string key)
			{
			}
		}

		private readonly GooglePlayConfiguration m_googlePlay = new GooglePlayConfiguration();

		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

		private ConfigurationBuilder()
		{
		}

		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
		{
			return new ConfigurationBuilder();
		}

		public T Configure<T>() where T : IStoreConfiguration
		{
			return (T)(object)m_googlePlay;
		}

		// The stand-in answers as the Google Play store: its id for the product is the
		// store-specific id.
		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
		{
			string storeSpecificId = storeIDs != null ? storeIDs.Get(StandInBilling.StoreName) : null;
			products.Add(new ProductDefinition(id, storeSpecificId ?? id, type));
			return this;
		}
	}
}
