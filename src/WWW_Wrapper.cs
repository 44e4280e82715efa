using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

/// <summary>WWWラッパクラス.</summary>
public class WWW_Wrapper : MonoBehaviour 
{
	public enum STATE
	{
		WAIT = 0,		//!URL待ち.
		EXEC,			//!URL要求.
		COMP,			//!URL解析終了.
		ERROR			//!URLエラー.
	}

	/// <summary>
	/// Static, so it reflects the most recent request of any subclass.
	/// </summary>
	public static WWW_Wrapper.STATE m_state;														//!状態.
	public UnityEngine.WWW m_www;														//!WWW.
	public WWWForm m_form;
	/// <summary>
	/// This initial URL is overwritten with an empty string in Awake.
	/// </summary>
	public string m_path = GameDefine.URL_DOMAIN_API + "appVersion.php?target=" + GameDefine.RESOURCE_ROOT;	//!URL.

	public bool m_bTimeOut;																//!タイムアウトフラグ.
	public float m_fProg;																//!進捗.
	public bool	m_useErrorScreen;
	public System.Action m_onCompleate;
	public float m_timeStart;

	/// <summary>ヘッダ情報.</summary>
	public static Dictionary<string ,string> m_dictHeader = new Dictionary<string ,string>();


	public WWW_Wrapper() 
	{
	} 

	/// <summary>初期化.</summary>
	public void Awake() 
	{
		m_path = string.Empty;
		m_www = null;
		m_bTimeOut = false;
		m_fProg = 0;
		m_state = STATE.WAIT;
		m_useErrorScreen = true;
		m_onCompleate = null;
	}

	/// <summary>更新.</summary>
	public void Update () 
	{
	}

	public void OnDestroy()
	{
	}

	/// <summary>タイムアウト判定.</summary>
	/// <return>true=タイムアウト、false=成功 .</return>
	public bool IsTimeOut() 
	{
		return m_bTimeOut;
	}

	/// <summary>アクセス .</summary>
	/// <parm name="path">  URL </parm>
	/// <return>true=成功、false=失敗 .</return>
	public IEnumerator Access( string path ,bool showLoadIcon=true)
	{
		// Another request in progress makes this coroutine end immediately, leaving the previous
		// results in place.
		if(m_state == STATE.EXEC){
			yield break;
		}

		if(showLoadIcon){
			//ロードアイコン表示
			LoadingIcon.Instance.Open();
			LoadingIcon.Instance.SetParent( GameObject.Find("GUI/Canvas").transform );
		}
		//URL格納.
		UnityEngine.Debug.Log("WWW_Wrapper start: " + path);
		m_path = path;
		m_bTimeOut = false;
		m_www = null;
		m_state = STATE.EXEC;
		m_fProg = 0.0f;

		if(m_dictHeader.Count > 0 && m_form == null)
		{
			AddField("dummy", string.Empty);//wwwのオリジナルヘッダを設定するとリクエストがGETに変わる為、ダミーデータを入れてPOSTを使うように変更
		}
		// Resets the session idle timer watched by WatchSessionError.
		WatchSessionError.Instance.SetTime();

		//送信.
		if(m_form == null){
			yield return StartCoroutine(ResponceCheckForTimeOutWWW(8f));
		}else{
			yield return StartCoroutine(ResponceCheckForTimeOutWWW(8f, m_form));
		}
		yield return null;
	}


	/// <summary>アクセス .</summary>
	/// <parm name="path">  URL </parm>
	/// <return>true=成功、false=失敗 .</return>
	public IEnumerator Access( string path, WWWForm form)
	{
		if(m_state == STATE.EXEC){
			yield break;
		}

		//ロードアイコン表示
		LoadingIcon.Instance.Open();
		LoadingIcon.Instance.SetParent( GameObject.Find("GUI/Canvas").transform );

		//URL格納.
		UnityEngine.Debug.Log("WWW_Wrapper start: " + path);
		
		WatchSessionError.Instance.SetTime();

		m_path = path;
		m_bTimeOut = false;
		m_www = null;
		m_state = STATE.EXEC;
		m_fProg = 0.0f;
		

		//送信.
		yield return StartCoroutine(ResponceCheckForTimeOutWWW(8f, form));
		yield return null;
	}

	public IEnumerator AccessTable(string name)
	{
		// The request is started but not awaited; this coroutine finishes after one frame.
		StartCoroutine(Access(GameDefine.URL_DOMAIN_API + "?target=" + GameDefine.RESOURCE_ROOT + "&data_name="+name));

		yield return null;
	}

	/// <summary>URL先の応答をチェック&タイムアウト判定 .</summary>
	/// <parm name="path">  URL </parm>
	/// <parm name="timeout">  タイムアウト時間 </parm>
	/// <return>true=成功、false=失敗 .</return>
	public IEnumerator ResponceCheckForTimeOutWWW(float timeout){

		//送信.
		m_www = new WWW( m_path);

		//応答確認.
		float requestTime = Time.time;
		m_timeStart = requestTime;


		while (!m_www.isDone){

			// Any change in progress restarts the clock. The timeout fires only after 8 s with no
			// progress, so a slow download that keeps advancing never times out.
			if( m_fProg != m_www.progress)
			{
				m_fProg = m_www.progress;
				requestTime = Time.time;
			}


			if (Time.time - requestTime < 8f ){
				yield return null;
			}else{
				//タイムアウト.
				UnityEngine.Debug.LogWarning("TimeOut");
				m_bTimeOut = true;
				m_fProg = 0.0f;
				break;
			}
		}
	
		// Result runs even after a timeout, so the hooks and error handling see m_bTimeOut.
		Result();

	

		//終了.
		m_www.Dispose();
		// Clearing the form stops fields from carrying over into the next request.
		m_form = null;
		LoadingIcon.Instance.Close(false);
		
		if(m_onCompleate != null){
			m_onCompleate();
		}
		m_onCompleate = null;
		
		yield return null;

	}
	

	/// <summary>
	/// Checks run in order: timeout first, then a WWW error string, then the completed body. Each
	/// error path calls its hook and sets ERROR with a connection message.
	/// </summary>
	public void Result(){
		if( m_bTimeOut ){
			TimeOut();
			m_state = STATE.ERROR;
			GameWork.TempWork.m_errMsg="サーバーとの接続に失敗しました。\n\n電波状況を確認し、改善されない場合は\nサーバが混み合っている可能性があります。\n時間をあけて再度お試しください。";
		}else if( !string.IsNullOrEmpty(m_www.error) ){
			Debug.Log("NetWork error:" + m_www.error + "\n" + m_path);
			Faild();
			m_state = STATE.ERROR;
			GameWork.TempWork.m_errMsg="サーバーとの接続に失敗しました。\n\n電波状況を確認し、改善されない場合は\nサーバが混み合っている可能性があります。\n時間をあけて再度お試しください。";
		}
		else if (m_www.isDone){
			Debug.Log("NetWork succes:" + (Time.time - m_timeStart) );
			if(m_www.text == "session_error")
			{
				LoadingIcon.Instance.Close(true);
				GameWork.TempWork.m_errMsg = "セッション切れ。\nタイトル画面に移動します。";
				SceneManager.LoadScene(SCENE_INDEX.TitleScene.ToString());
				// These paths use WAIT rather than ERROR, so the ErrorScene load at the end is
				// skipped; they load their own scene instead.
				m_state = STATE.WAIT;
				WatchSessionError.Instance.isSessionError = true;
				return ;
			}
			else if(m_www.text == "server_maintenance")
			{
				GameWork.TempWork.m_errMsg = "メンテナンス中\nただいまメンテナンス中です。\n恐れ入りますが、メンテナンスの終了後に\nアプリを再起動してください。";
				SceneManager.LoadScene(SCENE_INDEX.ErrorScene.ToString());
				m_state = STATE.WAIT;
				return ;
			}
			try{
				// The message is preset so that it stands if Success throws or returns false.
				GameWork.TempWork.m_errMsg="障害が発生しました。\nタイトル画面に移動します。";
				if(Success()){

					m_state = STATE.COMP;

					Dictionary<string, string> dictHeaders = m_www.responseHeaders;
		
					foreach(KeyValuePair<string, string> item in dictHeaders)
					{
						if(item.Key.ToLower().Equals("set-cookie") )
						{
							string strCookie = string.Empty;
							string hen = string.Empty;
							// Cookies are split on "; ", a leading "path=/," is stripped, and each
							// piece is keyed by the text before "=", so later duplicates replace
							// earlier ones. For example, "sid=a; path=/,sid=b" keeps only sid=b.
							string[] aryCookie = item.Value.Split(new string[]{"; "}, System.StringSplitOptions.None);

							Dictionary<string, string> dictCookie = new Dictionary<string, string>();
							foreach(string s in aryCookie){
								string _cookie = s;
								if(s.Length >= 7 && s.Substring(0,7).Equals("path=/,") ){
									_cookie = s.Remove(0, 7);//PHPバグでpath=/が複数返却される場合がある為、削除
								}
								string[] keyValue = _cookie.Split(new string[]{"="}, System.StringSplitOptions.None);
								if(!dictCookie.ContainsKey( keyValue[0] ) ){
									dictCookie.Add(keyValue[0], _cookie);
								}else{
									dictCookie[ keyValue[0] ] = _cookie;
								}
							}

							//取得したCookieを言語化
							foreach(KeyValuePair<string, string> dictItem in dictCookie){
								strCookie = strCookie + hen + dictItem.Value;
								hen = "; ";
							}
							// An empty result clears every shared header, not only Cookie.
							if(strCookie.Length > 0)
							{
								Debug.Log("cookie updated");
								if( !m_dictHeader.ContainsKey("Cookie") ){
									m_dictHeader.Add("Cookie", strCookie);
								}else{
									m_dictHeader["Cookie"] =  strCookie;
								}
							}else
							{
								//Cookieを取得できなかった場合は一度クリア(リクエストのタイミングによって最初のCookieが来ない場合の処置)
								m_dictHeader.Clear();
							}
						
						}
					}

				}else{
					m_state=STATE.ERROR;
					GameWork.TempWork.m_errMsg="障害が発生しました。\nタイトル画面に移動します。";
				}
			}catch(System.Exception e){
				Debug.Log(e);
				Debug.Log(m_www.text);
				// An exception from Success or from cookie handling goes to the ResponseError
				// hook.
				ResponseError();
				m_state = STATE.ERROR;
			}
		}


		// Subclasses or callers can set m_useErrorScreen to false to handle ERROR without leaving
		// the scene.
		if( m_useErrorScreen && m_state  == STATE.ERROR ){
			SceneManager.LoadScene(SCENE_INDEX.ErrorScene.ToString());
		}
	}

	/// <summary>ParamList追加(intはstringに変換して追加).</summary>
	/// <parm name="key">キー</parm>
	/// <parm name="value">値</parm>
	public void AddField( string name, int value){
		// The form is created lazily, and fields accumulate until the request finishes.
		if(m_form == null){
			m_form = new WWWForm();
		}
		m_form.AddField(name, value);
	}
	public void AddField( string name, string value){
		if(m_form == null){
			m_form = new WWWForm();
		}
		m_form.AddField(name, value);
	}
	public void AddBinaryData( string name, byte[] contents, string fileName, string mimeType = null){
		if(m_form == null){
			m_form = new WWWForm();
		}
		m_form.AddBinaryData(name, contents, fileName, mimeType);
	}

	public IEnumerator ResponceCheckForTimeOutWWW(float timeout, WWWForm form)
	{
		//送信.
		m_www = new WWW( m_path, form.data,  m_dictHeader);
		
		//応答確認.
		float requestTime = Time.time;
		m_timeStart = requestTime;
		while (!m_www.isDone){
			
			if( m_fProg != m_www.progress)
			{
				m_fProg = m_www.progress;
				requestTime = Time.time;
			}
			
			if (Time.time - requestTime < 8f ){
				yield return null;
			}else{
				//タイムアウト.
				UnityEngine.Debug.LogWarning("TimeOut");
				m_bTimeOut = true;
				m_fProg = 0.0f;
				break;
			}
		}
		
		Result();
		
		
		
		//終了.
		m_www.Dispose();
		m_form = null;
		LoadingIcon.Instance.Close(false);

		if(m_onCompleate != null){
			m_onCompleate();
		}
		m_onCompleate = null;
		
		yield return null;
		
	}

	/// <summary>検知用 .</summary>
	public static STATE GetState()
	{
		return m_state;
	}

	public float GetProgress(){
		// Returns 0 until a WWW exists.
		if(m_www != null){
			return m_fProg;
		}
		return 0;
	}
	
	/// <summary>完了時コールバック関数 .</summary>
	public void SetCallBackOnCompleate(System.Action onComp)
	{
		m_onCompleate = onComp;
	}

	/// <summary>
	/// Overridable hooks called from Result. Success must return true for the state to become COMP
	/// and cookies to be read.
	/// </summary>
	protected virtual bool Success()
	{
		return true;
	}
	
	protected virtual void ResponseError()
	{
	}
	
	
	protected virtual void Faild()
	{
	}
	
	
	protected virtual void TimeOut()
	{
	}
}
