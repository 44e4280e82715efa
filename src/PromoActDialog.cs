/*
 * Promotion dialog with one labelled action button and a close button. SubAwake finds the message
 * text, the button label and both buttons under the window and registers their listeners; Init
 * then fills in the texts and the two callbacks. Pressing either button copies that button's own
 * callback into the inherited collbackClose field, closes the dialog and plays a sound effect,
 * with a different sound for each button.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// プロモーションアクト専用ダイアログ
/// </summary>
public class PromoActDialog : DialogBase
{

    /// 表示用テキスト
    private Text text;

    /// ボタン文言用テキスト
    private Text btnText;
    /// OKボタン
    private Button okButton;
    /// 閉じるボタン
    private Button closeButton;

    /// ボタンを押したとき用コールバック
    private Action buttonCB;
    /// 閉じるボタンを押したとき用コールバック
    private Action closeCB;

    /// <summary> ウインドウ初期化 </summary>
    public override void SubAwake()
    {
        // テキスト文言を取得する
        this.text = window.transform.Find("Message").GetComponent<Text>();
        this.btnText = window.transform.Find("OK/Image/Text").GetComponent<Text>();

        // ボタンを取得する
        this.okButton = window.transform.Find("OK").GetComponent<Button>();
        this.closeButton = window.transform.Find("Close").GetComponent<Button>();

       // Each listener reads its callback field at click time, so an Init call made after SubAwake
       // still takes effect.
       if (null != this.okButton)
        {
            // OKボタン実行設定
            this.okButton.onClick.AddListener(() =>
            {
                collbackClose = this.buttonCB;
                Close(0);

                SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0202", false, 0f);
            });
        }

        if (null != this.closeButton)
        {
            // クローズボタン実行設定
            this.closeButton.onClick.AddListener(() =>
            {
                collbackClose = this.closeCB;
                Close(0);

                SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0203", false, 0f);
            });
        }
    }

    /// <summary>
    /// ダイアログ内容初期化(ボタンは１種のみタイトル固定)
    /// </summary>
    /// <param name="message"></param>
    /// <param name="okCallback"></param>
    /// <param name="closeCallback"></param>
    public void Init(string message, string buttonText, Action okCallback = null, Action closeCallback = null)
    {
        // text and btnText are only assigned in SubAwake, so Init must not be called before
        // SubAwake has run.
        this.text.text = message;
        this.btnText.text = buttonText;
        this.buttonCB = okCallback;
        this.closeCB = closeCallback;
    }

    public override void Open()
    {
        // 親処理
        base.Open();

        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0205", false, 0f);
    }

    /// <summary>
    /// The button listeners' Close(0) calls resolve to this overload, which forwards to
    /// DialogBase.Close.
    /// </summary>
    public void Close( int param=0)
	{
        base.Close();
	}

} // class PromoActDialog
