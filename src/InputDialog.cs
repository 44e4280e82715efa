/*
 * Text-entry dialog. SubAwake caches the labels, input field and buttons and hooks OnChanged to
 * every edit; Init fills the texts and stores the callback and length limit. Enter runs the base
 * _Close coroutine and then passes the field's text to the callback. The close button only closes
 * and never calls it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// @file InputDialog.cs
/// @brief ゲームメイン用ダイアログへのインターフェース用スクリプト


///---------------------------------------------------------------------------
/// クラス定義
///---------------------------------------------------------------------------
/// @class InputDialog
/// @brief ゲームメインダイアログ
public class InputDialog : DialogBase
{
	private Button		closeButton;		///< 閉じるボタン

	private System.Action<string> callback;	///< 実行時コールバック

	// dialog parameters
	private Text messageText;
	private Text cautionText;
	private Button enterButton;
    private InputField inputField;
    /// <summary>
    /// Zero means no length limit.
    /// </summary>
    private int inputLimit;

	///---------------------------------------------------------------------------
	/// @brief 起動時に呼ばれるメソッド
	public override void SubAwake()
	{
		Transform parent = transform.FindChild( "Window" );

		// dialog parameters
		messageText = parent.FindChild("Subject").GetComponent<Text>();
		cautionText = parent.FindChild("Caution").GetComponent<Text>();
        inputField = parent.Find("InputField").GetComponent<InputField>();
		enterButton = parent.FindChild("Enter").GetComponent<Button>();
		closeButton = parent.FindChild("Close").GetComponent<Button>();

		if(null != this.closeButton)
		{
			this.closeButton.onClick.AddListener(() => { this.Close();  SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0203");});
		}
		if(null != this.enterButton)
		{
			this.enterButton.onClick.AddListener(()=>{ StartCoroutine(_Enter()); SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0202"); });
		}

        this.inputField.onValueChanged.AddListener(OnChanged);
	}
	
    /// <summary>
    /// テキスト入力ダイアログへのインターフェース.
    /// </summary>
    /// <param name="message">メッセージ</param>
    /// <param name="caution">注釈</param>
    /// <param name="input">入力テキスト</param>
    /// <param name="callbackFunc">コールバック</param>
	public void Init(string message, string caution, string input, System.Action<string> callbackFunc = null, int inputLimit = 0 )
	{
		// Both texts get line breaks from AddLinefeed with 28, the same argument NormalDialog and
		// MultiDialog use for message text.
		message = TextConvert.AddLinefeed(message, 28);
		this.messageText.text = message;
		
		caution = TextConvert.AddLinefeed(caution, 28);
		this.cautionText.text = caution;
		
		this.inputField.text = input;

		this.callback = callbackFunc;

        this.inputLimit = inputLimit;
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
	/// 閉じるボタンの活性設定
	/// </summary>
	public void SetCloseButtonEnable( bool enable )
	{
		this.closeButton.gameObject.SetActive( enable );
	}

    // テキスト入力イベント.
    private void OnChanged(string str)
    {
        // 文字数制限
        string buf = str;
        // Trims to the limit first, then strips emoji from the result; with limit 8, abcdefghij
        // becomes abcdefgh.
        if ((this.inputLimit != 0) && (str.Length > this.inputLimit)) {
            buf = str.Substring(0, this.inputLimit);
        }

        // 絵文字除去
        buf = TextConvert.RemoveEmoji(buf);

        // 差異があれば入れ替え
        if (!buf.Equals(str)) {
            // Assigning text raises onValueChanged again. That second pass finds nothing to
            // change, so the equality check ends the repeat.
            this.inputField.text = buf;
        }
    }

	/// <summary>
	/// Enters the username.
	/// </summary>
	/// <returns>The Enter</returns>
    private IEnumerator _Enter()
    {
		// The callback runs only after _Close has finished, using whatever text the field still
		// holds.
		yield return StartCoroutine(_Close());
		
		// submit button callback
		if (this.callback != null) { this.callback(this.inputField.text); }

		yield return null;   
    }
}
