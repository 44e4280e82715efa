/*
 * Shows the result of receiving presents in bulk. Init sets a fixed message and an optional
 * caution text, adds one row under Window/Content for each reward kind with a positive amount, and
 * stores a callback. The close button is wired once in SubAwake; when pressed, it copies that
 * callback into the inherited collbackClose field, closes the dialog and plays a sound effect.
 * Open replaces the base animation with its own, scaling the window up from zero while the mask
 * fades in. If the close button is pressed before Init runs, collbackClose receives null.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// プレゼントフォルダ一括ダイアログ
/// </summary>
public class PresentAllReceiveDialog : DialogBase
{
    /// <summary>
    /// Prefab cloned once per reward row by SetReceiveNode; it must have children named Name and
    /// Value that hold Text components.
    /// </summary>
    public GameObject allRecieveNodePrefab;
    private Action callback;

    /// <summary> 起動時初期化 </summary>
    public override void SubAwake()
    {
        Button closeButton = this.transform.FindChild("Window").FindChild("Close").GetComponent<Button>();
        if (null != closeButton)
        {
            closeButton.onClick.AddListener(() =>
            {
                // The callback is read when the button is clicked, so whatever the last Init call
                // stored is what gets passed on.
                this.collbackClose = this.callback;
                this.Close();

                SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0202", false, 0f);
            });
        }
    }

    /// <summary>
    /// ダイアログ初期化
    /// </summary>
    /// <param name="coinNum"></param>
    /// <param name="cardNum"></param>
    /// <param name="goldNum"></param>
    /// <param name="callbackFunc"></param>
    public void Init(int coinNum, int cardNum, int goldNum, int friendPt, int level_cap_item, int item_num, string caution, Action callbackFunc = null)
    {
        // メッセージ
        Text text = base.transform.Find("Window/Content/Message").GetComponent<Text>();
        text.text = "プレゼントを受け取りました。";

        // 注意文
        if (false == string.IsNullOrEmpty(caution)) 
        {
            Text cautionArea = this.transform.Find("Window/Caution").GetComponent<Text>();
            // When caution is null or empty, the Caution text keeps whatever the prefab already
            // holds.
            cautionArea.text = caution;
        }      

        // コールバック配置
        this.callback = callbackFunc;

        Transform content = base.transform.FindChild("Window/Content");

        // 受取ノード作成
        int count = 0;
        // Rows appear in this fixed order, and a kind is skipped when its amount is zero or
        // negative. For example, coinNum 0, cardNum 3 and goldNum 500 give two rows: カード 3枚, then
        // ゴールド 500G.
        if (coinNum > 0)
        {
            SetReceiveNode(content, count, GameDefine.PECULIAR_WORD_COIN, coinNum.ToString() + "個");
            count ++;
        }

        if (cardNum > 0)
        {
            SetReceiveNode(content, count, "カード", cardNum.ToString() + "枚");
            count ++;
        }

        if (goldNum > 0)
        {
            SetReceiveNode(content, count, "ゴールド", goldNum.ToString() + "G");
            count ++;
        }

        if (friendPt > 0)
        {
            SetReceiveNode(content, count, GameDefine.PECULIAR_WORD_FRIEND_PT, friendPt.ToString() + "pt");
            count ++;
        }

        if (level_cap_item > 0)
        {
            SetReceiveNode(content, count, "限凸素材", level_cap_item.ToString() + "個");
            count ++;
        }

        if (item_num > 0)
        {
            SetReceiveNode(content, count, "アイテム", item_num.ToString() + "個");
            count ++;
        }
    }

    /// <summary>
    /// 受取ノードの設定
    /// </summary>
    /// <param name="parent">配置親</param>
    /// <param name="itemName">アイテム名</param>
    /// <param name="value">数値</param>
    private void SetReceiveNode(Transform parent, int count, string itemName, string value)
    {
        GameObject gameObj = Instantiate(this.allRecieveNodePrefab);
        // Passing false for worldPositionStays makes the row take its placement from the parent
        // instead of keeping its prefab world position; the scale is then reset to one.
        gameObj.transform.SetParent(parent, false);
        gameObj.transform.localScale = Vector3.one;

        Text nameText = gameObj.transform.FindChild("Name").GetComponent<Text>();
        nameText.text = itemName;

        Text valueText = gameObj.transform.FindChild("Value").GetComponent<Text>();
        valueText.text = value;
    }

    /// <summary>
    /// オープン演出開始
    /// </summary>
    public override void Open()
    {
        // マスクの初期設定
        Image maskImg = this.mask.GetComponent<Image>();

        // ウィンドウの初期設定
        RectTransform windowRect = this.window.GetComponent<RectTransform>();
        // Starting at zero scale on x and y lets the 0.12 second BackOut tween grow the window to
        // full size with a slight overshoot.
        windowRect.localScale = new Vector3(0.0f, 0.0f, 1.0f);

        // ウィンドウの大きさを変更する
        Go.to(windowRect, 0.12f, new GoTweenConfig()
            .addTweenProperty(new ScaleTweenProperty(new Vector3(1.0f, 1.0f, 1.0f), false))
            .setEaseType(GoEaseType.BackOut)
            );
        this.mask.SetActive(true);        
        // The mask starts fully transparent and fades to 75% opaque black over 0.2 seconds,
        // running alongside the window tween.
        maskImg.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
        Go.to(maskImg, 0.2f,new GoTweenConfig()
            .addTweenProperty( new ColorTweenProperty("color", new Color(0.0f, 0.0f, 0.0f, 0.75f), false) )
            );

        // SEを再生する
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0205", false, 0f);
    }
} // class PresentAllReceiveDialog
