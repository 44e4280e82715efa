/*
 * Handles a MessagePack response, decrypting the text first when m_isEncript is set. It optionally
 * checks the client, master and resource versions against the "version" entry. It then exposes the
 * "data" entry as m_Dict or m_List before calling the success callback. The callback and the
 * encryption flag are reset at the end of Success and in every failure hook, so they must be set
 * again before each request.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using MiniMessagePack;
using UnityEngine.SceneManagement;

public class WWW_Array : WWW_Wrapper
{
	public IList m_List;
	public Dictionary <string, object> m_Dict;
	public System.Action<WWW_Array> m_callBackOnSuccess;
	public bool	m_isEncript;

	/// <summary>
	/// Bit flags combined into isVerCheck; VER_CHECK_ALL is 1|2|4 = 7.
	/// </summary>
	public const int VER_CHECK_TYPE_OFF = 0;
	public const int VER_CHECK_CLIENT = 1 << 0;
	public const int VER_CHECK_MASTER = 1 << 1;
	public const int VER_CHECK_RESOUSE = 1 << 2;
	public const int VER_CHECK_ALL = VER_CHECK_CLIENT | VER_CHECK_MASTER | VER_CHECK_RESOUSE;
	/// <summary>
	/// Static, so one setting applies to every WWW_Array instance until it is changed.
	/// </summary>
	private static int m_isVerCheck;

	private MiniMessagePacker m_packer = new MiniMessagePacker();

	public static int isVerCheck{
		get{
			return m_isVerCheck;
		}
		set{
			m_isVerCheck = value;
		}
	}




	protected override bool Success()
	{
		Dictionary<string ,object> result;
		if( m_isEncript )
			result = (Dictionary<string, object>)m_packer.Unpack(Encrypt.DecryptRJ256ToByte(GameDefine.ENC_KEY, GameDefine.ENC_IV, m_www.text));
		else
			result = (Dictionary<string, object>)m_packer.Unpack(m_www.bytes);

		m_Dict = null;
		m_List = null;

		// A null unpack result leaves both m_Dict and m_List null and still returns true.
		if(result != null){
			Debug.Log("WWW_Array succes:" + m_www.text);

			// When any check bit is set, the result must contain "version". A missing key throws
			// here, and Result's catch turns that into ResponseError and the ERROR state.
			if(m_isVerCheck != VER_CHECK_TYPE_OFF){
				var version = (Dictionary<string ,object>)result["version"];
				bool _isError = false;
				if(version != null){
					// A client mismatch loads the update scene and returns at once, so the master
					// and resource checks are skipped.
					if( (isVerCheck & VER_CHECK_CLIENT) > 0){	//クライアントバージョンは最優先でチェック
						if( version["client"].ToString() != Application.version )
						{
							GameWork.TempWork.m_errMsg = "新しいバージョンがストアにあります。";
							SceneManager.LoadScene(SCENE_INDEX.ClientUpdateScene.ToString());
							return true;
						}
					}

					if( (isVerCheck & VER_CHECK_MASTER) > 0){	//マスターデータ
						if( version["master"].ToString() != GameWork.AppVersion.m_versionMaster ){
							GameWork.TempWork.m_errMsg = "バージョンが古いです。\nタイトル画面に移動します。";
							_isError = true;
						}
					}

					// The resource version is compared only when asset bundles are in use.
					if( GameDefine.IS_USE_ASSET_BUNDLE && (isVerCheck & VER_CHECK_RESOUSE) > 0){	//リソースバージョン
						if( version["resouse"].ToString() != GameWork.AppVersion.m_versionResource ){
							GameWork.TempWork.m_errMsg = "バージョンが古いです。\nタイトル画面に移動します。";
							_isError = true;
						}
					}
				}
				
				// Master and resource mismatches share one message and one ErrorScene load.
				// Returning true keeps Result from also marking an error.
				if(_isError){
					SceneManager.LoadScene(SCENE_INDEX.ErrorScene.ToString());
					return true;
				}
			}


			object data = result["data"];

			try{
				//OSのせいかData部がDictionary型でもListが返却される為、ジェネリクス型で判定しDictに強制的にキャスト
				if(typeof(Dictionary<,>).IsAssignableFrom(data.GetType().GetGenericTypeDefinition()) ){
					m_Dict = (Dictionary<string ,object>)data;
				}
				else{
					m_List = (IList)data;
				}
				if(m_callBackOnSuccess != null){
					m_callBackOnSuccess(this);
				}
			} catch(System.Exception e){
				// Returning false makes Result set the ERROR state.
				Debug.LogError("WWW_Array.Success Exception!:" + e);
				return false;
			}
			Debug.Log("WWW_Array succsess");
		}

		m_callBackOnSuccess = null;
		m_isEncript = false;
		return true;
	}

	protected override void ResponseError()
	{
		m_Dict = null;
		m_List = null;
		m_callBackOnSuccess = null;
		m_isEncript = false;
	}


	protected override void Faild()
	{
		m_Dict = null;
		m_List = null;
		m_callBackOnSuccess = null;
		m_isEncript = false;
	}


	protected override void TimeOut()
	{
		m_Dict = null;
		m_List = null;
		m_callBackOnSuccess = null;
		m_isEncript = false;
	}

	public void SetCallBackOnSuccess(System.Action<WWW_Array> callBack)
	{
		m_callBackOnSuccess = callBack;
	}
}
