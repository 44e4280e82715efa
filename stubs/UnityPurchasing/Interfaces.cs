// Stand-in for Unity IAP's interfaces (UnityEngine.Purchasing): the listener the game implements,
// the controller and extension provider it is handed, and the store configuration/extension
// interfaces AppPurchasing asks for.
using System;

namespace UnityEngine.Purchasing
{
	public interface IPurchasingModule
	{
	}

	public interface IStoreConfiguration
	{
	}

	public interface IStoreExtension
	{
	}

	public interface IGooglePlayConfiguration : IStoreConfiguration
	{
		void SetPublicKey(string key);
	}

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public interface IStoreController
	{
		ProductCollection products { get; }

		void InitiatePurchase(Product product);

		void ConfirmPendingPurchase(Product product);
	}

	public interface IStoreListener
	{
		void OnInitializeFailed(InitializationFailureReason error);

		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);

		void OnPurchaseFailed(Product i, PurchaseFailureReason p);

		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
	}
}
