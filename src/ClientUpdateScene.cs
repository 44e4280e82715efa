/*
 * Fetches the client download URL from the server, then opens the scene's NormalDialog with its
 * Close button rewired to open that URL.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ClientUpdateScene : MonoBehaviour
{
	private Text						m_textErrMsg;

	private WWW_Array			m_www;

	public void Awake()
	{
		LoadingIcon.Instance.Close( true );
	}

	// Use this for initialization
	public IEnumerator Start()
	{
		m_www = gameObject.AddComponent< WWW_Array >();
		yield return StartCoroutine( m_www.Access( GameDefine.URL_DOMAIN_API + "update/GetClientURL" ) );

		//開く
		NormalDialog			dialog = GameObject.Find("NormalDialog").GetComponent< NormalDialog >();
		Button				closeButton = dialog.transform.FindChild("Window").FindChild("Close").GetComponent<Button>();
		// Removing existing listeners first makes opening the URL the button's only action.
		closeButton.onClick.RemoveAllListeners();
		closeButton.onClick.AddListener( () =>
			{
				Application.OpenURL( m_www.m_Dict[ "url" ].ToString() );
			} );

		dialog.Open();
	}
}
