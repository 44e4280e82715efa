/*
 * Yes/no confirmation dialog. SubAwake finds the message text and the Yes and No buttons with
 * their label texts, and registers one listener per button. Init builds the shown text from title,
 * message and caution, stores one callback per answer and can replace the button labels. A click
 * copies that answer's callback into the inherited collbackClose field, closes the dialog and
 * plays a sound effect specific to the answer. Open does not call base.Open; it animates the
 * window scale and the mask colour itself.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// Y/Nをとれるタイプのダイアログクラス
/// </summary>
public class YesNoDialog : DialogBase
{
    private Text text;

    private Text textYesBtn;
    private Text textNoBtn;
    private Button yesButton;
    private Button noButton;

    private Action ycb;
    private Action ncb;

    /// <summary> ウインドウ初期化 </summary>
    public override void SubAwake()
    {
        // テキストの取得
        this.text = transform.FindChild("Window").FindChild("Message").GetComponent<Text>();

        // ボタンの取得
        this.yesButton = transform.FindChild("Window").FindChild("Yes").GetComponent<Button>();
        // GetComponentInChildren returns the first Text it finds, checking the button object
        // itself before its children.
        this.textYesBtn = this.yesButton.gameObject.GetComponentInChildren<Text>();
        this.noButton = transform.FindChild("Window").FindChild("No").GetComponent<Button>();
        this.textNoBtn = this.noButton.gameObject.GetComponentInChildren<Text>();
        if (null != this.yesButton)
        {
            this.yesButton.onClick.AddListener(() =>
            {
                this.collbackClose = this.ycb;
                this.Close();

                SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0202", false, 0f);
            });
        }

        if (null != this.noButton)
        {
            this.noButton.onClick.AddListener(() =>
            {
                this.collbackClose = this.ncb;
                this.Close();

                SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0203", false, 0f);
            });
        }
    }

    /// <summary>
    /// 初期化一括命令
    /// </summary>
    /// <param name="message"></param>
    /// <param name="yesCallback"></param>
    /// <param name="noCallback"></param>
    /// <param name="caution"></param>
    public void Init(string message, string title, string caution, Action yesCallback = null, Action noCallback = null, string txtBtnYes = "", string txtBtnNo = "")
    {
        // メッセージスキップライン
        title = TextConvert.AddLinefeed(title, 20);
        message = TextConvert.AddLinefeed(message, 28);
        caution = TextConvert.AddLinefeed(caution, 28);

        // A newline is inserted only after the title; message and caution are joined with no
        // separator between them.
        this.text.text = title + "\n" + message + caution;

        // コールバック配置
        this.ycb = yesCallback;
        this.ncb = noCallback;

        // Only an empty string keeps the prefab's label; any other value, null included, replaces
        // it.
        if (String.Empty != txtBtnYes) { this.textYesBtn.text = txtBtnYes; }
        if (String.Empty != txtBtnNo) { this.textNoBtn.text = txtBtnNo; }
    }

    public override void Open()
    {
        // マスクの初期設定
        Image maskImg = this.mask.GetComponent<Image>();

        // ウィンドウの初期設定
        RectTransform windowRect = this.window.GetComponent<RectTransform>();
        // The window grows from zero scale over 0.1 seconds with BackOut easing, while the mask
        // fades to 75% opaque black over 0.2 seconds.
        windowRect.localScale = new Vector3(0.0f, 0.0f, 1.0f);

        // ウィンドウの大きさを変更する
        Go.to(windowRect, 0.1f, new GoTweenConfig()
            .addTweenProperty(new ScaleTweenProperty(new Vector3(1.0f, 1.0f, 1.0f), false))
            .setEaseType(GoEaseType.BackOut)
            );
        this.mask.SetActive(true);
        maskImg.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
        Go.to(maskImg, 0.2f, new GoTweenConfig()
            .addTweenProperty(new ColorTweenProperty("color", new Color(0.0f, 0.0f, 0.0f, 0.75f), false))
            );

        // SEを再生する
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0205", false, 0f);
    }
} // class YesNoDialog
