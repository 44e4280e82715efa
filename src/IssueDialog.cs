/*
 * Shows a code string. Init writes it to the Code label and stores a callback, which the close
 * button moves into collbackClose before Close.
 */
using UnityEngine;
using UnityEngine.UI;

/// @file IssueDialog.cs
/// @brief ゲームメイン用ダイアログへのインターフェース用スクリプト


///---------------------------------------------------------------------------
/// クラス定義
///---------------------------------------------------------------------------
/// @class IssueDialog
/// @brief ゲームメインダイアログ
public class IssueDialog : DialogBase
{
	private Button		closeButton;		///< 閉じるボタン
	private Text codeText;
    private System.Action callback;

	///---------------------------------------------------------------------------
	/// @brief 起動時に呼ばれるメソッド
	public override void SubAwake()
	{
        // The clickable button is the Btn child of Window/Close, not Close itself.
        this.closeButton = transform.FindChild("Window").FindChild("Close/Btn").GetComponent<Button>();
		this.codeText = transform.FindChild("Window").FindChild("Code").GetComponent<Text>();

        if(null != this.closeButton)
        {
			// Closes without a sound; Open is the only place this dialog plays one.
			this.closeButton.onClick.AddListener(() => { this.collbackClose = this.callback; this.Close(); });
        }
	}

   /// <summary>
   /// ダイアログを開く.
   /// </summary>
   public override void Open()
   {
		base.Open();

        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0205");
   }
	
	/// <summary>
	/// スタック式の一般的なダイアログにする。
	/// </summary>
	/// <param name="code">コード</param>
	/// <param name="callbackFunc">コールバック</param>
	public void Init(string code, System.Action callbackFunc = null)
	{
		this.codeText.text = code;
        this.callback = callbackFunc;
	}
}
