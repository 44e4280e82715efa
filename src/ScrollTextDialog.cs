/*
 * Displays a long message inside a scroll area with a single close button. Init converts and sets
 * the text and stores a callback; the close listener registered in SubAwake copies that callback
 * into collbackClose before closing the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// スクロール文章を表章できるダイアログ
/// </summary>
public class ScrollTextDialog : DialogBase
{
    private Text text;

    private Button closeButton;

    private System.Action callback;

    /// <summary> ウインドウ初期化 </summary>
    public override void SubAwake()
    {
        // テキストの取得
        this.text = transform.FindChild("Window").FindChild("ScrollArea").FindChild("Message").GetComponent<Text>();


        // ボタンの取得
        this.closeButton = transform.FindChild("Window").FindChild("Close").GetComponent<Button>();

        if (null != this.closeButton)
        {
            this.closeButton.onClick.AddListener(() =>
            {
                this.collbackClose = this.callback;
                this.Close();

                SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0202", false, 0f);
            });
        }
    }

    /// <summary>
    /// Must be called after SubAwake, because this.text is only looked up there. The text shown is
    /// the output of TextConvert.AddLinefeed with 28, not the raw message.
    /// </summary>
    public void Init(string message, System.Action callbackFunc = null)
    {
        // メッセージフレーム
        message = TextConvert.AddLinefeed(message, 28);
        this.text.text = message;

        // コールバック配置
        this.callback = callbackFunc;
    }
} // class ScrollTextDialog
