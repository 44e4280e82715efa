// Stand-in for Unity IAP's enums (UnityEngine.Purchasing): the values the game names.
namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable,
		NonConsumable,
		Subscription,
	}

	public enum InitializationFailureReason
	{
		PurchasingUnavailable,
		NoProductsAvailable,
		AppNotKnown,
	}

	public enum PurchaseFailureReason
	{
		PurchasingUnavailable,
		ExistingPurchasePending,
		ProductUnavailable,
		SignatureInvalid,
		UserCancelled,
		PaymentDeclined,
		Unknown,
	}

	// Complete: the purchase is finished; Pending: it waits for ConfirmPendingPurchase.
	public enum PurchaseProcessingResult
	{
		Complete,
		Pending,
	}
}
