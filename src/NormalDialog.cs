/*
 * Message dialog with two close buttons that behave identically: each moves the stored callback
 * into collbackClose, closes and plays sound 0202. Init wraps the message text and stores the
 * callback.
 */
using UnityEngine;
using UnityEngine.UI;

/// @file NormalDialog.cs
/// @brief ゲームメイン用ダイアログへのインターフェース用ス


///---------------------------------------------------------------------------
/// クラス定義
///---------------------------------------------------------------------------
/// @class NormalDialog
/// @brief ゲームメインダイアログ
public class NormalDialog : DialogBase
{
	private Text	text;			///< 本文
	private Button		closeButton;		///< 閉じるボタン
	private Button		closeButton2;		///< 閉じるボタン
    private System.Action callback;

	///---------------------------------------------------------------------------
	/// @brief 起動時に呼ばれるメソッド
	public override void SubAwake()
	{
        this.text = transform.FindChild("Window").FindChild("Message").GetComponent<Text>();
        this.closeButton = transform.FindChild("Window").FindChild("Close").GetComponent<Button>();
        this.closeButton2 = transform.FindChild("Window").FindChild("Close2").GetComponent<Button>();

        if(null != this.closeButton)
        {
            this.closeButton.onClick.AddListener(() => { this.collbackClose = this.callback; this.Close(); SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0202");});
        }

		if(null != this.closeButton2)
		{
			// Same handler as the first button, so either one delivers the stored callback.
			this.closeButton2.onClick.AddListener(() => { this.collbackClose = this.callback; this.Close(); SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0202");});
		}
	}
	
	/// <summary>
	/// スタック式の一般的なダイアログにする。
	/// </summary>
	/// <param name="message">メッセージ</param>
	/// <param name="caution">注釈</param>
	/// <param name="callbackFunc">コールバック</param>
	public void Init(string message, string caution, System.Action callbackFunc = null)
	{
		// Inserts line breaks with AddLinefeed at 28 before the text is shown.
		message = TextConvert.AddLinefeed(message, 28);
		text.text = message;

        this.callback = callbackFunc;
	}
}
