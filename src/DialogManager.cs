/*
 * Loads a fixed set of dialog prefabs once in Awake and exposes one factory method per kind of
 * dialog. Each factory clones the cached prefab, attaches the clone under the caller's parent
 * object, initializes its component with the caller's text, numbers and callbacks, usually opens
 * it, and returns the component so the caller can keep driving it. Every factory relies on Awake
 * having already filled the prefab fields. YesNo and Multi also run their title and warning
 * through rich-text wrappers before passing them on. CardInformation can refuse to build anything
 * when a static flag on CardInfo is set.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// ダイアログ管理.
/// DialogManager.Instance.○○で呼び出せる
/// </summary>
public class DialogManager : SingletonMonoBehaviour<DialogManager> {
    /// <summary>
    /// Folder prefix joined to each name in GetPrefab, so "NormalDialog" becomes the Resources path
    /// "ja/LocalTex/Share/Dialog/NormalDialog".
    /// </summary>
    private static string prefabPath = "ja/LocalTex/Share/Dialog/";
    /// <summary>
    /// Each prefab field is loaded once in Awake and then cloned on every call to its factory, so
    /// the loaded asset itself is never shown or changed.
    /// </summary>
    private GameObject NormalDialogPrefab;
    private GameObject YesNoDialogPrefab;
    private GameObject GachaDialogPrefab;
    private GameObject GachaResultDialogPrefab;
    private GameObject ConfigDialogPrefab;
    private GameObject AgreementDialogPrefab;
    private GameObject CreditDialogPrefab;
    private GameObject HelpImageDialogPrefab;
    private GameObject IssueDialogPrefab;
    private GameObject InputDialogPrefab;
    private GameObject PresentDialogPrefab;
    private GameObject PresentAllReceiveDialogPrefab;
    private GameObject CardSortDialogPrefab;
    private GameObject CardInfoPrefab;
    private GameObject InfomationDialogPrefab;
    private GameObject QuestNotApDialogPrefab;
    private GameObject ItemDetailDialogPrefab;
    private GameObject PromoActDialogPrefab;
    private GameObject ScrollTextDialogPrefab;
    private GameObject MultiDialogPrefab;
    // ダイアログのメッセージで、表示できる行数
    public const int MESSAGE_LINE_COUNT = 28;
    public const int TITLE_LINE_COUNT = 20;
    public const int CAUTION_LINE_COUNT = 28;
    /// <summary>
    /// プレファブを取得する
    /// </summary>
    /// <param name="name">プレハブネーム</param>
    /// <returns>プレハブ</returns>
    GameObject GetPrefab(string name) {
        // Resources.Load returns null when no asset exists at the path, and the cast keeps it
        // null. That dialog's factory then fails at Instantiate rather than here. An asset of
        // another type makes the cast throw.
        return (GameObject)Resources.Load(prefabPath + name);
    }
    // Use this for initialization
    void Awake() {
        // ダイアログのプレハブを登録
        NormalDialogPrefab = GetPrefab("NormalDialog");
        // The resource name here is "YNDialog", not the field's name, so renaming the asset means
        // editing this string.
        YesNoDialogPrefab = GetPrefab("YNDialog");
        GachaDialogPrefab = GetPrefab("GachaDialog");
        GachaResultDialogPrefab = GetPrefab("GachaResultDialog");
        ConfigDialogPrefab = GetPrefab("ConfigDialog");
        AgreementDialogPrefab = GetPrefab("AgreementDialog");
        CreditDialogPrefab = GetPrefab("CreditDialog");
        HelpImageDialogPrefab = GetPrefab("HelpImageDialog");
        IssueDialogPrefab = GetPrefab("IssueDialog");
        InputDialogPrefab = GetPrefab("InputDialog");
        PresentDialogPrefab = GetPrefab("PresentDialog");
        PresentAllReceiveDialogPrefab = GetPrefab("PresentAllReceiveDialog");
        CardSortDialogPrefab = GetPrefab("CardSortDialog");
        // Card information is loaded from its own full path and does not use prefabPath.
        CardInfoPrefab = (GameObject)Resources.Load("com/Sprite/Card/CardInformation");
        InfomationDialogPrefab = GetPrefab("InformationDialog");
        QuestNotApDialogPrefab = GetPrefab("QuestNotApDialog");
        ItemDetailDialogPrefab = GetPrefab("ItemDetailDialog");
        PromoActDialogPrefab = GetPrefab("PromoActDialog");
        ScrollTextDialogPrefab = GetPrefab("ScrollTextDialog");
        MultiDialogPrefab = GetPrefab("MultiDialog");
    }
    /// <summary>
    /// ダイアログに親GameObjectをセットする
    /// </summary>
    /// <param name="dlg">ダイアログ</param>
    /// <param name="parent">親オブジェクト</param>
    void SetDlgPrent(GameObject dlg, GameObject parent) {
        // Passing false for worldPositionStays keeps the prefab's authored local position,
        // rotation and scale relative to the new parent. The dialog therefore lays out inside the
        // parent instead of keeping its world placement. A null parent throws here, before any
        // Init runs.
        dlg.transform.SetParent(parent.transform, false);
    }
    // Normalダイアログ
    public NormalDialog Normal(GameObject parent, string message, Action callback = null, string caution = "") {
        // The caution text goes to Init unformatted, unlike YesNo and Multi. Init also takes
        // message, caution and callback in a different order from this method's parameters.
        GameObject prefab = (GameObject)Instantiate(NormalDialogPrefab);
        SetDlgPrent(prefab, parent);
        prefab.GetComponent<NormalDialog>().Init(message, caution, callback);
        prefab.GetComponent<NormalDialog>().Open();
        return prefab.GetComponent<NormalDialog>();
    }
    // YesNoダイアログ
    public YesNoDialog YesNo(GameObject parent, string message, Action yesCallback, Action noCallback = null, string txtBtnYes = "", string txtBtnNo = "",
            string title = "", string warning = "") {
        GameObject prefab = (GameObject)Instantiate(YesNoDialogPrefab);
        SetDlgPrent(prefab, parent);
        // Title and warning are always wrapped, even when left at their empty defaults. An empty
        // warning still arrives as two line breaks followed by empty size and color tags.
        prefab.GetComponent<YesNoDialog>().Init(message, FormatTitle(title), FormatCaution(warning), yesCallback, noCallback, txtBtnYes, txtBtnNo);
        prefab.GetComponent<YesNoDialog>().Open();
        return prefab.GetComponent<YesNoDialog>();
    }
    // ガチャダイアログ
    public GachaDialog Gacha(GameObject parent, string title, string message, bool isCoinGacha, int cardNum, int needCount, Action callback) {
        GameObject prefab = (GameObject)Instantiate(GachaDialogPrefab);
        SetDlgPrent(prefab, parent);
        // The six values go to Init in the same order as the parameters. Several of them are ints,
        // so swapped arguments still compile.
        prefab.GetComponent<GachaDialog>().Init(title, message, isCoinGacha, cardNum, needCount, callback);
        prefab.GetComponent<GachaDialog>().Open();
        return prefab.GetComponent<GachaDialog>();
    }
    // チュートリアルガチャダイアログ
    public GachaDialog GachaTuto(GameObject parent, string title, string message, bool isCoinGacha, int cardNum, int needCount, Action callback) {
        // Uses the same prefab as Gacha. The only difference is that InitTuto is called instead of
        // Init.
        GameObject prefab = (GameObject)Instantiate(GachaDialogPrefab);
        SetDlgPrent(prefab, parent);
        prefab.GetComponent<GachaDialog>().InitTuto(title, message, isCoinGacha, cardNum, needCount, callback);
        prefab.GetComponent<GachaDialog>().Open();
        return prefab.GetComponent<GachaDialog>();
    }
    // ガチャ結果ダイアログ
    public GachaResultDialog GachaResult(GameObject parent, int[] cardId, Sprite sprBtn, Action retryCallbackFunc = null, Action backCallbackFunc = null, Action closeCallbackFunc = null) {
        // No Open call is made here, unlike most factories. The returned component is only
        // initialized with the card ids, button sprite and three optional callbacks.
        GameObject prefab = (GameObject)Instantiate(GachaResultDialogPrefab);
        SetDlgPrent(prefab, parent);
        prefab.GetComponent<GachaResultDialog>().Init(cardId, sprBtn, retryCallbackFunc, backCallbackFunc, closeCallbackFunc);
        return prefab.GetComponent<GachaResultDialog>();
    }
    // 設定ダイアログ
    public ConfigDialog Config(GameObject parent) {
        GameObject prefab = (GameObject)Instantiate(ConfigDialogPrefab);
        SetDlgPrent(prefab, parent);
        prefab.GetComponent<ConfigDialog>().Init();
        prefab.GetComponent<ConfigDialog>().Open();
        return prefab.GetComponent<ConfigDialog>();
    }
    // 利用規約ダイアログ
    public AgreementDialog Agreement(GameObject parent, WWW_Array www) {
        // The www object is handed to Init as is. As with GachaResult, Open is not called here.
        GameObject prefab = (GameObject)Instantiate(AgreementDialogPrefab);
        SetDlgPrent(prefab, parent);
        prefab.GetComponent<AgreementDialog>().Init(www);
        return prefab.GetComponent<AgreementDialog>();
    }
    // クレジットダイアログ
    public CreditDialog Credit(GameObject parent) {
        GameObject prefab = (GameObject)Instantiate(CreditDialogPrefab);
        SetDlgPrent(prefab, parent);
        prefab.GetComponent<CreditDialog>().Init();
        prefab.GetComponent<CreditDialog>().Open();
        return prefab.GetComponent<CreditDialog>();
    }
    // ヘルプ画像ダイアログ
    public HelpImageDialog HelpImage(GameObject parent, string message, Action callback = null) {
        GameObject prefab = (GameObject)Instantiate(HelpImageDialogPrefab);
        SetDlgPrent(prefab, parent);
        prefab.GetComponent<HelpImageDialog>().Init(message, callback);
        prefab.GetComponent<HelpImageDialog>().Open();
        return prefab.GetComponent<HelpImageDialog>();
    }
    // 引継ぎダイアログ
    public IssueDialog Issue(GameObject parent, string code) {
        GameObject prefab = (GameObject)Instantiate(IssueDialogPrefab);
        SetDlgPrent(prefab, parent);
        prefab.GetComponent<IssueDialog>().Init(code);
        prefab.GetComponent<IssueDialog>().Open();
        return prefab.GetComponent<IssueDialog>();
    }
    // 入力ダイアログ
    public InputDialog Input(GameObject parent, string message, string caution, string input, Action<string> callbackFunc = null, int inputLimit = 0) {
        GameObject prefab = (GameObject)Instantiate(InputDialogPrefab);
        SetDlgPrent(prefab, parent);
        // inputLimit defaults to 0 and is passed to InputDialog unchanged.
        prefab.GetComponent<InputDialog>().Init(message, caution, input, callbackFunc, inputLimit);
        prefab.GetComponent<InputDialog>().Open();
        return prefab.GetComponent<InputDialog>();
    }
    // 入力ダイアログ(ダイアログを閉じない)
    public InputDialog InputNoClose(GameObject parent, string message, string caution, string input, Action<string> callbackFunc = null, int inputLimit = 0) {
        GameObject prefab = (GameObject)GameObject.Instantiate(InputDialogPrefab);
        SetDlgPrent(prefab, parent);
        prefab.GetComponent<InputDialog>().Init(message, caution, input, callbackFunc, inputLimit);
        // The close button is disabled after Init and before Open, so the dialog is never shown
        // with it enabled.
        prefab.GetComponent<InputDialog>().SetCloseButtonEnable(false);
        prefab.GetComponent<InputDialog>().Open();
        return prefab.GetComponent<InputDialog>();
    }
    // プレゼントボックス管理ダイアログ
    public PresentDialog PresentBox(GameObject parent, List<T_UserPresentRecord> presentData, Action<int> receiveCallback, Action allReceiveCallback) {
        GameObject prefab = (GameObject)Instantiate(PresentDialogPrefab);
        SetDlgPrent(prefab, parent);
        // Both callbacks are assigned as fields before SetData and Open run, so they are already
        // set by the time the data is applied and the dialog is shown.
        prefab.GetComponent<PresentDialog>().receiveCallback = receiveCallback;
        prefab.GetComponent<PresentDialog>().allReceiveCallback = allReceiveCallback;
        prefab.GetComponent<PresentDialog>().SetData(presentData);
        prefab.GetComponent<PresentDialog>().Open();
        return prefab.GetComponent<PresentDialog>();
    }
    // プレゼントボックス一括受取ダイアログ
    public PresentAllReceiveDialog AllReceiveDialog(GameObject parent, int coinNum, int cardNum, int goldNum, int friendPt, int level_cap_item, int item_num, string caution, Action callbackFunc = null) {
        GameObject prefab = (GameObject)Instantiate(PresentAllReceiveDialogPrefab);
        SetDlgPrent(prefab, parent);
        // The six counts are all ints and are forwarded positionally in parameter order. Mixing
        // up, for example, coinNum and goldNum would compile and show the wrong figures.
        prefab.GetComponent<PresentAllReceiveDialog>().Init(coinNum, cardNum, goldNum, friendPt, level_cap_item, item_num, caution, callbackFunc);
        prefab.GetComponent<PresentAllReceiveDialog>().Open();
        return prefab.GetComponent<PresentAllReceiveDialog>();
    }
    // カードソートダイアログ
    public CardSortDialog CardSort(GameObject parent, Action enterCallback) {
        GameObject prefab = (GameObject)Instantiate(CardSortDialogPrefab);
        SetDlgPrent(prefab, parent);
        prefab.GetComponent<CardSortDialog>().Init(enterCallback);
        prefab.GetComponent<CardSortDialog>().Open();
        return prefab.GetComponent<CardSortDialog>();
    }
    /// <summary>
    /// カード詳細
    /// </summary>
    /// <param name="icon">CardIconObject. null 可</param>
    /// <param name="unit">GameUnitObject. nullで表示しない</param>
    public CardInfo CardInformation(GameObject parent, T_UserCardRecord userCardRec, CardIconObject icon = null, GameUnitObject unit = null) {
        // While the static CardInfo.isDisp flag is true, nothing is instantiated and null is
        // returned, so callers must check the result.
        if (CardInfo.isDisp) return null;
        GameObject prefab = (GameObject)GameObject.Instantiate(CardInfoPrefab);
        SetDlgPrent(prefab, parent);
        CardInfo card = prefab.GetComponent<CardInfo>();
        card.SetData(userCardRec, unit, icon);
        // Because the parent was set with worldPositionStays false, this z of -200 is relative to
        // the parent. It is set after SetData, and Open is not called for this object.
        prefab.transform.localPosition = new Vector3(0, 0, -200);
        return card;
    }
    // インフォメーションダイアログ
    public InformationDialog InformationDisp(GameObject parent, int category, string message, Action<SCENE_INDEX> infoDetailCallback, Action callback = null) {
        GameObject prefab = (GameObject)Instantiate(InfomationDialogPrefab);
        SetDlgPrent(prefab, parent);
        // infoDetailCallback receives a SCENE_INDEX value, while callback takes no arguments. Both
        // are passed on to Init without change.
        prefab.GetComponent<InformationDialog>().Init(category, message, infoDetailCallback, callback);
        prefab.GetComponent<InformationDialog>().Open();
        return prefab.GetComponent<InformationDialog>();
    }
    // クエストAP不足ダイアログ
    public QuestNotApDialog QuestNotApDisp(GameObject parent, string message, string buttonText, Action buttonCallback, Action callback = null) {
        GameObject prefab = (GameObject)Instantiate(QuestNotApDialogPrefab);
        SetDlgPrent(prefab, parent);
        // The extra button's label and action are passed together with the optional close
        // callback.
        prefab.GetComponent<QuestNotApDialog>().Init(message, buttonText, buttonCallback, callback);
        prefab.GetComponent<QuestNotApDialog>().Open();
        return prefab.GetComponent<QuestNotApDialog>();
    }
    // アイテム情報ダイアログ
    public ItemDetailDialog ItemDetailDisp(GameObject parent) {
        GameObject prefab = (GameObject)Instantiate(ItemDetailDialogPrefab);
        SetDlgPrent(prefab, parent);
        // Init gets no data here, so anything the dialog displays has to be supplied through the
        // returned component.
        prefab.GetComponent<ItemDetailDialog>().Init();
        prefab.GetComponent<ItemDetailDialog>().Open();
        return prefab.GetComponent<ItemDetailDialog>();
    }
    // タイトル_プロモーションダイアログ
    public PromoActDialog PromoAct(GameObject parent, string message, string buttonText, Action onActCallback, Action onClosecallback = null) {
        GameObject prefab = (GameObject)Instantiate(PromoActDialogPrefab);
        SetDlgPrent(prefab, parent);
        // onActCallback is tied to the button whose label is buttonText, and onClosecallback is
        // optional.
        prefab.GetComponent<PromoActDialog>().Init(message, buttonText, onActCallback, onClosecallback);
        prefab.GetComponent<PromoActDialog>().Open();
        return prefab.GetComponent<PromoActDialog>();
    }
    /// <summary>
    /// Wraps the title in a size-26 rich-text tag, so "Notice" becomes
    /// "&lt;size=26&gt;Notice&lt;/size&gt;".
    /// </summary>
    private string FormatTitle(string title) {
        return ("<size=26>" + title + "</size>");
    }
    /// <summary>
    /// Puts two line breaks ahead of the caution and wraps it in size-18 red color tags, so "Low
    /// AP" becomes "\n\n&lt;size=18&gt;&lt;color=#ff2828ff&gt;Low AP&lt;/color&gt;&lt;/size&gt;"
    /// and appears below whatever text precedes it.
    /// </summary>
    private string FormatCaution(string caution) {
        return "\n\n<size=18><color=#ff2828ff>" + caution + "</color></size>";
    }

    // スクロールテキストダイアログ
    public ScrollTextDialog ScrollText(GameObject parent, string message, Action callbackFunc = null) {
        GameObject prefab = (GameObject)Instantiate(ScrollTextDialogPrefab);
        SetDlgPrent(prefab, parent);
        // Only the message and an optional callback are passed, and the dialog is opened straight
        // away.
        prefab.GetComponent<ScrollTextDialog>().Init(message, callbackFunc);
        prefab.GetComponent<ScrollTextDialog>().Open();
        return prefab.GetComponent<ScrollTextDialog>();
    }
    // マルチダイアログ
    public MultiDialog Multi(GameObject parent, string message, Action aCallback, Action bCallback = null, string txtBtnA = "", string txtBtnB = "",
            string title = "", string warning = "") {
        GameObject prefab = (GameObject)Instantiate(MultiDialogPrefab);
        SetDlgPrent(prefab, parent);
        // Same flow as YesNo, but with the MultiDialog prefab. The A and B callbacks and labels
        // take the places of the yes and no ones, and title and warning get the same wrappers.
        prefab.GetComponent<MultiDialog>().Init(message, FormatTitle(title), FormatCaution(warning), aCallback, bCallback, txtBtnA, txtBtnB);
        prefab.GetComponent<MultiDialog>().Open();
        return prefab.GetComponent<MultiDialog>();
    }
}
