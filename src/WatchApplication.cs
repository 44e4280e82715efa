/*
 * Ends the tracker session when the app pauses and starts a new one when it resumes.
 */
using UnityEngine;
using Nex8Tracking;


/// <summary>
/// アプリケーションの状態を管理するクラス
/// ・バックグラウンドになった際の処理
/// </summary>
public class WatchApplication : SingletonMonoBehaviour<WatchApplication> {

	void OnApplicationPause(bool pause){
		if(pause){
			Tracker.Instance.EndSession();
		}else{
			Tracker.Instance.StartSession();

		}
	}
}
