/*
 * Internal contract for a native tracking backend: initialize with an SDK key, set a mode, report
 * app and session events, and send event data as JSON strings.
 */
namespace Nex8Tracking.Internal.Native
{
	internal interface ITracking
	{
		void InitializeTracker (string sdkKey);
		void SetTrackingMode (int trackingMode);
		void OpenedApp ();
		void OptOutTracking ();
		/// <summary>
		/// The opt-out URL is returned through the callback instead of a return value.
		/// </summary>
		void GetOptOutUrl (System.Action<string> callback);
		void StartSession ();
		void EndSession ();
		void DisplayedItems (string jsonString);
		void AddedToShippingCart (string jsonString);
		void BoughtItems (string jsonString);
		void RegisteredMember (string jsonString);
		void LoggedIn (string jsonString);
		void PageView (string urlScheme);
		void SearchedItems (string keyWord);
		void CustomEvent (string eventKey, string jsonString);
	}
}
