/*
 * Sort dialog that shows a message with one close button. SubAwake finds the message text and the
 * close button; Init sets the text and the callback. Pressing close copies the callback into
 * collbackClose and closes the dialog without playing a sound. Open plays a sound effect after the
 * base opening.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ソート用ダイアログクラス
/// </summary>
public class SortDialog : DialogBase
{
    private Text text;

    private Button closeButton;

    private System.Action callback;

    /// <summary>
    /// オープン
    /// </summary>
    public override void Open()
    {
        base.Open();
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0204", false, 0f);
    }
    
    /// <summary> ウインドウ初期化 </summary>
    public override void SubAwake()
    {
        // テキストの取得
        this.text = transform.FindChild("Window").FindChild("Message").GetComponent<Text>();


        // ボタンの取得
        this.closeButton = transform.FindChild("Window").FindChild("Close").GetComponent<Button>();

        if (null != this.closeButton)
        {
            this.closeButton.onClick.AddListener(() =>
            {
                // Read at click time, so the callback from the most recent Init call is the one
                // passed on.
                this.collbackClose = this.callback;
                this.Close();
            });
        }
    }

    /// <summary>
    /// 初期化一括命令
    /// </summary>
    /// <param name="message"></param>
    /// <param name="callbackFunc"></param>
    public void Init(string message, System.Action callbackFunc = null)
    {
        this.text.text = message;

        // コールバック配置
        this.callback = callbackFunc;
    }

} // class SortDialog
