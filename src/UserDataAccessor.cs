/*
 * Logs the player in against the game API and mirrors the server's user data locally. SyncUserData
 * is a coroutine that fetches a key from login_start and sends the saved social id with that key
 * to login. On a match it stores the returned user record. If no user is found and no social id is
 * saved, it creates one through user/create and saves its ids. Callers yield on it and then read
 * IsSuccess.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using MsgPack;

public class UserDataAccessor : SingletonMonoBehaviour<UserDataAccessor>
{
	private WWW_Array m_www;

	private ObjectPacker m_packer;

	private bool m_result;

	private void Awake()
	{
		// A second instance removes only this component, leaving the registered singleton in use.
		if (this != SingletonMonoBehaviour<UserDataAccessor>.Instance)
		{
			Destroy(this);
			return;
		}

		m_www = gameObject.AddComponent<WWW_Array>();
		m_packer = new ObjectPacker();
		m_result = false;
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public IEnumerator SyncUserData()
	{
		// Reset first so an earlier success cannot hide a failure in this run.
		m_result = false;
		if(m_www!=null){
			// Clears headers shared through WWW_Wrapper before the first request.
			WWW_Wrapper.m_dictHeader.Clear();
			yield return StartCoroutine(m_www.Access(GameDefine.URL_DOMAIN_API+"user/login_start",true));
			// A missing reply ends the coroutine with m_result still false.
			if(m_www.m_Dict==null){
				yield break;
			}
			string key = Encrypt.DecryptRJ256(GameDefine.ENC_KEY,GameDefine.ENC_IV,m_www.m_Dict["key"].ToString());
			Dictionary<string,object> dctSendData = new Dictionary<string, object>();
			dctSendData.Add("social_id",GameWork.UserData.m_social_id);
			dctSendData.Add("key",key);
			{
				// The payload is packed with MsgPack, then encrypted with the configured key and
				// IV.
				String encrypt = Encrypt.EncryptRJ256(GameDefine.ENC_KEY,GameDefine.ENC_IV,m_packer.Pack(dctSendData));
				Debug.Log(encrypt);
				m_www.AddField("data",encrypt);
				yield return StartCoroutine(m_www.Access(GameDefine.URL_DOMAIN_API+"user/login",true));
			}

			//ユーザーが見つかった
			if(m_www.m_Dict!=null){
				if(Convert.ToInt32(m_www.m_Dict["ret"])==1){
					Dictionary<string,object> dctUser = (Dictionary<string,object>)m_www.m_Dict["dat"];
					Debug.Log("Check account:id="+dctUser["id"]+"user_id:"+dctUser["user_id"]);
					SingletonMonoBehaviour<DB_T_UserData>.Instance.Add(dctUser);
					SingletonMonoBehaviour<DB_T_UserData>.Instance.m_indexMine = Convert.ToInt32(dctUser["id"]);
					GameDefine.CLIENT_UPDATE_URL = m_www.m_Dict["client_url"].ToString();
					m_result = true;
				}else if(Convert.ToInt32(m_www.m_Dict["ret"])==2 && GameWork.UserData.m_social_id == string.Empty){
					//ユーザーが見つからなかった
					m_www.AddField("key",Encrypt.DecryptRJ256(GameDefine.ENC_KEY,GameDefine.ENC_IV,m_www.m_Dict["key"].ToString()));
					// Creation is sent the key decrypted from the login reply plus platform and
					// device details.
					m_www.AddField("platform",GameDefine.PLATFORM);
					m_www.AddField("deviceModel",SystemInfo.deviceModel);
					m_www.AddField("operatingSystem",SystemInfo.operatingSystem);
					//ユーザーデータ作成
					yield return StartCoroutine(m_www.Access(GameDefine.URL_DOMAIN_API+"user/create",true));

					// Account ids come from user and game data from user_data. Once the social id
					// is saved, the create branch's empty-id condition fails on later runs.
					Dictionary<string,object> dctUser = (Dictionary<string,object>)m_www.m_Dict["user"];
					GameWork.UserData.m_id = Convert.ToInt32(dctUser["id"]);
					GameWork.UserData.m_social_id = (string)dctUser["social_id"];
					GameWork.SaveUser();
					Debug.Log("New Create account:id="+dctUser["id"]+" social_id:"+dctUser["social_id"]);
					SingletonMonoBehaviour<DB_T_UserData>.Instance.Add((Dictionary<string,object>)m_www.m_Dict["user_data"]);
					dctUser = (Dictionary<string,object>)m_www.m_Dict["user_data"];
					SingletonMonoBehaviour<DB_T_UserData>.Instance.m_indexMine = Convert.ToInt32(dctUser["id"]);
					GameDefine.CLIENT_UPDATE_URL = m_www.m_Dict["client_url"].ToString();
					m_result = true;
				}
				// Runs whenever the login reply arrived, even if neither branch matched, and
				// copies the tutorial state into the saved player data.
				T_UserDataRecord ud = SingletonMonoBehaviour<DB_T_UserData>.Instance.GetMine();
				GameWork.PlayerData.SetTutoState(ud.tuto_state);
				GameWork.Save();
			}			
		}else{
			Debug.Log("SyncUserData null");
		}
		yield return null;
	}

	/// <summary>
	/// True only if the found or created branch ran in the last SyncUserData.
	/// </summary>
	public bool IsSuccess(){
		return m_result;
	}
}
