/*
 * Runs one gacha panel with a coin side and a point side. Awake finds the child buttons by fixed
 * hierarchy paths and wires their clicks. SetData stores a GachaPanelData, greys out slots whose
 * ID is -1, loads the banner sprites and sets the multi balloon text. Each purchase click passes
 * the matching gacha ID from the stored data to the callback. The info button sends a comma-joined
 * ID string to infoCallback. SetData must have run before any click, because every handler reads
 * gachaData directly.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GachaNode : MonoBehaviour
{
    /// <summary>
    /// Gets the gacha ID of the pressed button. Only the three-argument SetData sets it, so if only
    /// the one-argument overload is used, purchase clicks do nothing.
    /// </summary>
    System.Action<int> callback = null;
    System.Action<string> infoCallback = null;

    /// <summary>
    /// Holds the data from the latest SetData call. The click handlers and Info read their IDs from
    /// here.
    /// </summary>
    public GachaPanelData gachaData = null;

    /// <summary>
    /// These balloons are hidden in Awake. They are shown only when SetCoinOnceText or
    /// SetCoinMultiText gets non-empty text.
    /// </summary>
    GameObject onceBallon = null;
    GameObject multiBallon = null;

    Button btnCoinOnce = null;
    Button btnCoinMulti = null;

    Button btnPointOnce = null;
    Button btnPointMulti = null;
    Button btnPointFree = null;

    Button btnInfo = null;
    // Use this for initialization
    public void Awake()
    {
        //コイン置場
        Transform wk = transform.Find("CoinGachaPanel");
        btnCoinOnce = wk.Find("Once").GetComponent<Button>();
        btnCoinOnce.onClick.AddListener(CoinOnce);
        btnCoinMulti = wk.Find("Multiple").GetComponent<Button>();
        btnCoinMulti.onClick.AddListener(CoinMulti);

        //きせき置場
        wk = transform.Find("PointGachaPanel");
        btnPointOnce = wk.Find("Once").GetComponent<Button>();
        btnPointOnce.onClick.AddListener(PointOnce);
        btnPointMulti = wk.Find("Multiple").GetComponent<Button>();
        btnPointMulti.onClick.AddListener(PointMulti);
        btnPointFree = wk.Find("Free").GetComponent<Button>();
        // The Free button shares the PointOnce handler, so a free draw sends pointOnceID. It
        // starts hidden until SetPointButton(true) swaps it in.
        btnPointFree.onClick.AddListener(PointOnce);
        btnPointFree.gameObject.SetActive(false);
       
        //コインガチャ吹き出しのメッセージを初期化
        onceBallon = btnCoinOnce.transform.Find("Image/OnceMessage").gameObject;
        onceBallon.SetActive(false);
        multiBallon = btnCoinMulti.transform.Find("Image/MultiMessage").gameObject;
        multiBallon.SetActive(false);

        btnInfo = transform.Find("InfoButton").GetComponent<Button>();

        // The info button works only once CheckTutoClear is true. Awake runs once, so a button
        // hidden here stays hidden for this object's life.
        if (DB_T_UserData.Instance.GetMine().CheckTutoClear())
        {
            btnInfo.onClick.AddListener(Info);
        }
        else
        {
            btnInfo.gameObject.SetActive(false);
        }
    }

    public void SetFriendPoint(int friendPt)
    {
        transform.Find("PointGachaPanel/FriendPoint/NumText").GetComponent<Text>().text = friendPt.ToString();
    }

    public IEnumerator SetData(System.Action<int> callback, GachaPanelData gachaData, System.Action<string> infoCallback)
    {
        this.callback = callback;
        this.infoCallback = infoCallback;
        // The callbacks are stored before delegating. Because of the yield, the caller's coroutine
        // resumes only after both banners have loaded.
        yield return StartCoroutine(SetData(gachaData));
    }

    public IEnumerator SetData(GachaPanelData gachaData)
    {
        //-1の場合はボタンを無効化
        this.gachaData = gachaData;
        // -1 means the slot has no gacha. Setting enabled to false stops clicks, and the gray tint
        // shows the slot is unavailable.
        if (gachaData.coinOnceID == -1)
        {
            btnCoinOnce.enabled = false;
            btnCoinOnce.image.color = Color.gray;
        }
        if (gachaData.coinMultiGachaID == -1)
        {
            btnCoinMulti.enabled = false;
            btnCoinMulti.image.color = Color.gray;
        }
        if (gachaData.pointOnceID == -1)
        {
            btnPointOnce.enabled = false;
            btnPointOnce.image.color = Color.gray;
        }
        if (gachaData.pointMultiID == -1)
        {
            btnPointMulti.enabled = false;
            btnPointMulti.image.color = Color.gray;
        }

        // The coin banner loads first, then the point banner, and each yield waits for its load.
        // In the callback, title and button sprites come from packs keyed by panelType padded to
        // two digits, so panelType 3 gives "coin_title_03".
        yield return StartCoroutine(
            SingletonMonoBehaviour<SpriteMng>.Instance.LoadCacheAsync(
                "Sprite/banner/Gacha/" + gachaData.coinBanner["image_name"],
                0,
                spr =>
                {
                    Sprite title = SingletonMonoBehaviour<SpriteMng>.Instance.GetLoadPack("LocalTex/Gacha/gacha01", "coin_title_" + string.Format("{0:D2}", gachaData.panelType));
                    Sprite once = SingletonMonoBehaviour<SpriteMng>.Instance.GetLoadPack("LocalTex/Gacha/gacha02", "coin_once_" + string.Format("{0:D2}", gachaData.panelType));
                    Sprite multi = SingletonMonoBehaviour<SpriteMng>.Instance.GetLoadPack("LocalTex/Gacha/gacha02", "coin_multi_" + string.Format("{0:D2}", gachaData.panelType));
                    SetCoinPanelSprite(spr, title, once, multi);
                }
                )
            );     
        yield return StartCoroutine(
            SingletonMonoBehaviour<SpriteMng>.Instance.LoadCacheAsync(
                "Sprite/banner/Gacha/" + gachaData.pointBanner["image_name"],
                0,
                spr =>
                {
                    // The point panel gets only its banner sprite; no title or button images are
                    // swapped.
                    Image img = transform.Find("PointGachaPanel/Panel").GetComponent<Image>();
                    img.sprite = spr;
                }
                )
            );

        // coinMessage drives only the multi balloon; the once balloon is left as it is.
        SetCoinMultiText(gachaData.coinMessage);
    }

    public void SetPointButton(bool isFree)
    {
        ///フリー・ワンチャンをオン/オフ
        btnPointFree.gameObject.SetActive(isFree);
        btnPointOnce.gameObject.SetActive(!isFree);
        btnPointMulti.gameObject.SetActive(!isFree);
    }

    public void SetCoinPanelSprite(Sprite panelSprite, Sprite titleSprite = null, Sprite onceButton = null, Sprite multiButton = null)
    {
        Image img = transform.Find("CoinGachaPanel/Panel").GetComponent<Image>();
        img.sprite = panelSprite;
        // A null optional sprite leaves that image as it was. The title is resized to the sprite's
        // native pixel size.
        if (titleSprite != null)
        {
            img = transform.Find("CoinGachaPanel/TitleImage").GetComponent<Image>();
            img.sprite = titleSprite;
            img.SetNativeSize();
        }
        if (onceButton != null)
        {
            img = transform.Find("CoinGachaPanel/Once/Image").GetComponent<Image>();
            img.sprite = onceButton;
        }
        if (multiButton != null)
        {
            img = transform.Find("CoinGachaPanel/Multiple/Image").GetComponent<Image>();
            img.sprite = multiButton;
        }
    }

    /// <summary>
    /// 10連ガチャ　吹き出し文字変更
    /// </summary>
    public void SetCoinMultiText(string message)
    {
        // Null or empty text hides the balloon if it is shown. Otherwise the width becomes the
        // text's preferred width plus 20, so text 140 wide gives 160, and the height is kept.
        if (!string.IsNullOrEmpty(message))
        {
            multiBallon.SetActive(true);
            Text text = multiBallon.transform.Find("Text").GetComponent<Text>();
            text.text = message;
            RectTransform rect = multiBallon.GetComponent<RectTransform>();
            float width = text.preferredWidth + 20; //前後10の余白
            rect.sizeDelta = new Vector2(width, rect.sizeDelta.y);
        }
        else if(multiBallon.activeSelf)
        {
            multiBallon.SetActive(false);
        }
    }

    /// <summary>
    /// 1回ガチャ　吹き出し文字変更
    /// </summary>
    public void SetCoinOnceText(string message)
    {
        // Same sizing rule as SetCoinMultiText, applied to the once balloon.
        if (!string.IsNullOrEmpty(message))
        {
            onceBallon.SetActive(true);
            Text text = onceBallon.transform.Find("Text").GetComponent<Text>();
            text.text = message;
            RectTransform rect = onceBallon.GetComponent<RectTransform>();
            float width = text.preferredWidth + 20; //前後10の余白
            rect.sizeDelta = new Vector2(width, rect.sizeDelta.y);
        }
        else if (onceBallon.activeSelf)
        {
            onceBallon.SetActive(false);
        }
    }

    void CoinOnce()
    {
        // When no callback is set, the click is ignored.
        if (callback != null)
        {
            callback.Invoke(gachaData.coinOnceID);
        }
    }

    void CoinMulti()
    {
        if (callback != null)
        {
            callback.Invoke(gachaData.coinMultiGachaID);
        }
    }

    void PointOnce()
    {
        if (callback != null)
        {
            callback.Invoke(gachaData.pointOnceID);
        }
    }

    void PointMulti()
    {
        if (callback != null)
        {
            callback.Invoke(gachaData.pointMultiID);
        }
    }

    void Info()
    {
        // The order is coin multi, coin once, point once; pointMultiID is left out. IDs 12, 11 and
        // 30 give "12,11,30".
        string info = gachaData.coinMultiGachaID.ToString() + "," + gachaData.coinOnceID.ToString() + "," + gachaData.pointOnceID.ToString();
        Debug.Log("Gacha Info : " + info);
        if (infoCallback != null)
        {
            infoCallback.Invoke(info);
        }
    }
}
