/*
 * OpenDisp is a coroutine that shows the shared LoadingIcon and waits. If Close has not cleared
 * the flag within one second, it fills the panel with a tip's title and text and keeps it up until
 * Close runs. Close holds the panel for at least 1.5 s after the tips appeared before clearing the
 * flag. OpenDisp then hides the panel and closes the icon.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Loading : SingletonMonoBehaviour<Loading>
{
	const string	m_name					= "LoadingObject";
	const float 	m_fWaitTime = 1.0f;
	public static bool isDispTips		= true;

	const int BG_CHIP_VAL_W = 2;
	const int BG_CHIP_VAL_H = 2;

	GameObject	m_BGChips;
	bool		m_isUpdate;
	GameObject	m_gobj;
	int m_idxTipsSprite					= -1;

	float		m_fStartTime;

	/// <summary>
	/// Loadingイメージを読み込む
	/// </summary>
	public void LoadChips()
	{
		if(m_idxTipsSprite==-1){
		}
	}

	/// <summary>
	/// ローディング動作中かを返す
	/// </summary>
	/// <returns></returns>
	public bool IsUpdate()
	{
		return m_isUpdate;
	}
	
	/// <summary>
	/// Loadingイメージを表示する
	/// </summary>
	/// <returns></returns>
	public IEnumerator OpenDisp()
	{
		m_isUpdate = true;

		if( m_gobj == null ){
			m_gobj		= GameObject.Find( m_name );
		}
		if( m_gobj == null ){
			// The panel is built once from a prefab under the object named "Canvas", then found by
			// name when reused.
			m_gobj						= GameObject.Instantiate(SingletonMonoBehaviour<GameObjMng>.Instance.GetLoad( "LocalTex/Load/Loading", -1 )) as GameObject;

			Transform tran				= m_gobj.transform;
			tran.SetParent( GameObject.Find( "Canvas" ).transform, false );
			tran.localScale				= new Vector3( 1.0f, 1.0f, 1.0f );
			tran.name					= m_name;
		}
		m_gobj.SetActive( false );

		// アイコン表示
		SingletonMonoBehaviour<LoadingIcon>.Instance.Open();

		m_fStartTime				= Time.realtimeSinceStartup;

		while( m_isUpdate ){
			// If Close finishes 0.4 s after opening, this loop ends early and no tips panel
			// appears.
			if( m_fWaitTime <= Time.realtimeSinceStartup - m_fStartTime){
				break;
			}
			yield return null;
		}

		if( m_isUpdate ){
			// すぐに閉じない場合に行う処理
			if(isDispTips){
				m_fStartTime = Time.realtimeSinceStartup;
				M_LoadingTipsRecord record = SingletonMonoBehaviour<DB_M_LoadingTips>.Instance.GetText();
				if(record!=null){
					m_gobj.SetActive( true );
					// タイトル
					m_gobj.transform.FindChild("Title").GetComponent<UnityEngine.UI.Text>().text = record.title;
					// テキスト
					m_gobj.transform.FindChild("Text").GetComponent<UnityEngine.UI.Text>().text = record.text;
				}
				if(m_idxTipsSprite!=-1){
					SingletonMonoBehaviour<SpriteMng>.Instance.ReleaseData( m_idxTipsSprite );
					m_idxTipsSprite=-1;
				}
			}

			// 閉じてもいいよ指示が来るまで待機
			while( m_isUpdate ){
				yield return null;
			}

			m_gobj.SetActive( false );
		}

		SingletonMonoBehaviour<LoadingIcon>.Instance.Close();
		yield return null;
	}

	/// <summary>
	/// Loadingイメージを閉じる
	/// </summary>
	/// <returns></returns>
	public IEnumerator Close()
	{
		float waittime = 1.5f - ( Time.realtimeSinceStartup - m_fStartTime );
		if(m_gobj.activeSelf&&waittime>0.0f){
			yield return new WaitForSeconds( waittime );
		}
		m_isUpdate = false;
	}
}
