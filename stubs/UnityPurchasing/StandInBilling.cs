// Not a Unity IAP type: the test-only switch of the billing stand-in. Only a test's own call may
// make a purchase go through; the game never sets it.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public static class StandInBilling
	{
		// The store the stand-in answers as (receipts, store-specific ids).
		public const string StoreName = GooglePlay.Name;

		// Set by a test: the next InitiatePurchase is paid (ProcessPurchase with a receipt) instead
		// of failing with PaymentDeclined. It resets itself once used.
		public static bool PayNextPurchase;

		// Transaction ids of the purchases finished, by ConfirmPendingPurchase or by a Complete
		// answer from ProcessPurchase.
		public static readonly List<string> ConfirmedTransactions = new List<string>();
	}
}
