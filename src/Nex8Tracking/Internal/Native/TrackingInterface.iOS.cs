using System;
using Nex8Tracking.Internal.Serialize;

namespace Nex8Tracking.Internal.Native {
	internal class TrackingInterfaceFactory {
		private class Stub : ITracking {
			public void InitializeTracker(string sdkKey) {
				UnityEngine.Debug.Log("InitializeTracker: " + sdkKey);
			}

			public void SetTrackingMode(int trackingMode) {
				UnityEngine.Debug.Log("SetTrackingMode: " + trackingMode);
			}

			public void OpenedApp() {
				UnityEngine.Debug.Log("OpenedApp");
			}

			public void OptOutTracking() {
				UnityEngine.Debug.Log("OptOutTracking");
			}

            public void GetOptOutUrl(Action<String> callback) {
                UnityEngine.Debug.Log("GetOptOutUrl");
            }

			public void StartSession() {
				UnityEngine.Debug.Log("StartSession");
			}

			public void EndSession() {
				UnityEngine.Debug.Log("EndSession");
			}

			public void DisplayedItems (string jsonString){
				UnityEngine.Debug.Log("DisplayedItems: " + jsonString);
			}

			public void AddedToShippingCart (string jsonString){
				UnityEngine.Debug.Log("AddedToShippingCart: " + jsonString);
			}

			public void BoughtItems (string jsonString){
				UnityEngine.Debug.Log("BoughtItems: " + jsonString);
			}

			public void RegisteredMember (string jsonString){
				UnityEngine.Debug.Log("RegisteredMember: " + jsonString);
			}

			public void LoggedIn (string jsonString){
				UnityEngine.Debug.Log("LoggedIn: " + jsonString);
			}

			public void PageView (string urlScheme){
				UnityEngine.Debug.Log("PageView: " + urlScheme);
			}

			public void SearchedItems (string keyWord){
				UnityEngine.Debug.Log("SearchedItems: " + keyWord);
			}

			public void CustomEvent (string eventKey, string jsonString){
				UnityEngine.Debug.Log("CustomEvent_eventKey: " + eventKey);
				UnityEngine.Debug.Log("CustomEvent_params: " + jsonString);
			}
		}

		public TrackingInterfaceFactory() {
		}

		internal static ITracking CreateTrackingInterface() {
#if !UNITY_EDITOR && UNITY_ANDROID
			return new Android.AndroidTracking();
#else
			return new Stub();
#endif

		}
	}
}
