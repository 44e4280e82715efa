/*
 * Each request calls SetTime, and a session error is flagged once more than 7200 seconds of
 * Time.time pass without another request. A last access time of 0 means SetTime was never called,
 * so nothing is flagged.
 */
using UnityEngine;

public class WatchSessionError : SingletonMonoBehaviour<WatchSessionError> {
	

	private const int SESSION_LIMIT = 7200;

	private float m_lastAccessTime;

	private bool m_isSessionError;

	public bool isSessionError{
		get{
			return m_isSessionError;
		}
		set{
			m_isSessionError = value;
		}
	}

	void Update () {

		if( m_lastAccessTime != 0 && Time.time - m_lastAccessTime > SESSION_LIMIT ){
			m_isSessionError = true;
		}
	}

	public void SetTime(){
		m_lastAccessTime = Time.time;
		m_isSessionError = false;
	}
}
