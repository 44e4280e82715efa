/*
 * Help dialog: Init loads a CreateInfoView prefab into the scroll content, passes it the message
 * and stores a callback. The close button moves that callback into collbackClose before closing.
 * Open plays a sound after the base open.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// @file HelpImageDialog.cs
/// @brief ヘルプ用ダイアログへのインターフェース用ス


///---------------------------------------------------------------------------
/// クラス定義
///---------------------------------------------------------------------------
/// @class HelpImageDialog
/// @brief ヘルプダイアログ
public class HelpImageDialog : DialogBase
{
	private static string infoViewPrefabPath = "ja/LocalTex/Share/Dialog/CreateInfoView";
	public GameObject infoViewPrefab = null;
	public GameObject infoView = null;
	private Button		closeButton;		///< 閉じるボタン
    private System.Action callback;

	///---------------------------------------------------------------------------
	/// @brief 起動時に呼ばれるメソッド
	public override void SubAwake()
	{
        this.closeButton = window.transform.Find("Close").GetComponent<Button>();

        if(null != this.closeButton)
        {
            // Copying callback into collbackClose just before Close means the value given to Init
            // is what that field holds during the close.
            this.closeButton.onClick.AddListener(() => { this.collbackClose = callback; this.Close();  SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0203");});
        }
	}
	
	/// <summary>
	/// スタック式の一般的なダイアログにする。
	/// </summary>
	/// <param name="message">メッセージ</param>
	/// <param name="callbackFunc">コールバック</param>
	public void Init(string message, System.Action callbackFunc = null)
	{
		infoViewPrefab = (GameObject)Resources.Load(infoViewPrefabPath);
		infoView = (GameObject)GameObject.Instantiate(infoViewPrefab);
		infoView.transform.SetParent(transform, false);
		// The view ends up under Window/Scrollarea/Content. Passing false keeps its local
		// position, rotation and scale instead of preserving world placement.
		infoView.transform.SetParent(transform.FindChild("Window").FindChild("Scrollarea").FindChild("Content"), false);
		infoView.GetComponent<CreateInfoView>().Init(transform.FindChild("Window").FindChild("Scrollarea").FindChild("Content"), "Sprite/Help/", 1);
		infoView.GetComponent<CreateInfoView>().CreateNode(message);

        callback = callbackFunc;
	}

    /// <summary>
    /// ダイアログを開く.
    /// </summary>
    public override void Open()
    {
		base.Open();

        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0204");
    }
}
