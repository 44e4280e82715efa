/*
 * Drives one cut-in slot: a masked image or a card object that slides in and fades. Each method
 * loads or prepares its visual and then inserts timed tweens into a `GoTweenFlow` owned by the
 * caller; it does not play the flow. `m_isLoading` stays true until the sprite load callback runs,
 * so the caller should wait on `IsLoading` before playing. `Start` finds the "CutImage" child and
 * the `Mask` and `Image` on this object, and every method depends on them.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class BattleCutIn : MonoBehaviour
{
    Image m_imgCutIn = null;
    Mask m_mask = null;
    Image m_imgMask = null;
    /// <summary>
    /// True from a load call until its sprite callback runs, whether or not a sprite was found.
    /// </summary>
    bool m_isLoading = false;

    CardObject m_cardObj = null;

    void Awake()
    {
        m_isLoading = false;
    }

    // Use this for initialization
    void Start()
    {
        m_imgCutIn = transform.Find("CutImage").GetComponent<Image>();
        m_imgCutIn.enabled = false;

        m_cardObj = null;
        m_mask = gameObject.GetComponent<Mask>();
        m_imgMask = gameObject.GetComponent<Image>();
        m_imgMask.enabled = false;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public bool IsLoading()
    {
        return m_isLoading;
    }

    public void LoadCutImage(int id, int onCompType)
    {
        m_isLoading = true;

        StartCoroutine(SpriteMng.Instance.LoadAsync("Sprite/Cutin/Cutin"+id, (Sprite) =>
        {
            if (Sprite != null)
            {
                m_imgCutIn.sprite = Sprite;
                m_imgCutIn.SetNativeSize();

                m_mask.enabled = true;
                m_imgMask.enabled = true;
            }
            // Cleared even when the sprite is missing, so a failed load does not stall the
            // caller's wait.
            m_isLoading = false;
        }));
    }

    public void ExecCardSet(GoTweenFlow goTween, T_UserCardRecord userCard)
    {
        M_CardRecord masterData = DB_M_Card.Instance.Get(userCard.card_id);
        m_imgCutIn.enabled = true;
        // In `ExecCardSet` the tweens are inserted inside the load callback, so the flow stays
        // empty until loading ends.
        m_isLoading = true;
        StartCoroutine(SpriteMng.Instance.LoadAsync("Sprite/Cutin/CutIn" + masterData.image_name, (Sprite) =>
        {
            if (Sprite != null)
            {
                m_imgCutIn.sprite = Sprite;
                m_imgCutIn.SetNativeSize();
            }

            m_isLoading = false;
            // The image starts 800 units above the centre at 0.15 scale and slides to the centre
            // in 0.5s.
            m_imgCutIn.transform.localPosition = new Vector3(0, 800, 0);
            m_imgCutIn.transform.localScale = new Vector3(0.15f, 0.15f, 0.15f);
            m_imgCutIn.color = new Color(1, 1, 1, 5);

            m_mask.enabled = false;

            GoTween tweenMove = new GoTween(m_imgCutIn.transform, 0.5f, new GoTweenConfig().localPosition(new Vector3(0, 0, 0)));
            tweenMove.easeType = GoEaseType.ExpoOut;
            GoTween tweenAlphaIn = new GoTween(m_imgCutIn, 0.1f, new GoTweenConfig().colorProp("color", new Color(1, 1, 1, 1)));
            tweenAlphaIn.easeType = GoEaseType.ExpoOut;
            GoTween tweenAlphaOut = new GoTween(m_imgCutIn, 0.5f, new GoTweenConfig().colorProp("color", new Color(1, 1, 1, 0)));
            tweenAlphaOut.easeType = GoEaseType.ExpoOut;

            Vector3 vec = m_imgMask.transform.localPosition;
            vec.y = 0;
            m_imgMask.transform.localPosition = vec;
            m_imgMask.enabled = false;

            // In the flow, the slide and the 0.1s fade-in start at time 0, and the 0.5s fade-out
            // starts at time 1.
            goTween.insert(0, tweenMove);
            goTween.insert(0, tweenAlphaIn);
            goTween.insert(1, tweenAlphaOut);
        }));
    }

    public IEnumerator ExecCardObjectSet(GoTweenFlow goTween, T_UserCardRecord userCard)
    {
        // Cardオブジェクトの生成
        if (m_cardObj == null)
        {
            // The card object is created once and reused on later calls; it is parented here with
            // its button hidden.
            m_cardObj = Instantiate(GameObjMng.Instance.GetLoad("Sprite/Card/Card")).GetComponent<CardObject>();
            m_cardObj.transform.parent = transform;
            m_cardObj.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            m_cardObj.transform.Find("Button").gameObject.SetActive(false);
        }
        m_cardObj.transform.localPosition = new Vector3(0, 800f, 0);
        m_cardObj.gameObject.SetActive(true);
        m_cardObj.SetUserData(userCard);
        // Waits for the card display to finish before tweens are added, so the slide starts from a
        // fully drawn card.
        yield return StartCoroutine(m_cardObj.UpdateDisp());

        m_mask.enabled = false;

        GoTween tweenMove = new GoTween(m_cardObj.transform, 0.5f, new GoTweenConfig().localPosition(new Vector3(0, 0, 0)));
        tweenMove.easeType = GoEaseType.ExpoOut;

        Vector3 vec = m_imgMask.transform.localPosition;
        vec.y = 0;
        m_imgMask.transform.localPosition = vec;
        m_imgMask.enabled = false;

        goTween.insert(0, tweenMove);
        // The empty 1s tween at time 1 keeps the flow running until about 2s, so the card stays on
        // screen before it is hidden.
        goTween.insert(1, new GoTween(m_cardObj.transform, 1f, new GoTweenConfig()));
        // Sets the flow's completion handler, which hides the card when the whole flow ends.
        goTween.setOnCompleteHandler((AbstractGoTween) => { m_cardObj.gameObject.SetActive(false); });
    }

    public void ExecAttackUnit(GoTweenFlow goTween, GameUnitObject unit, ref float delay)
    {
        float rate = 0.3f;				// カットインの画像のサイズ
        float offsetX = 1632 * rate;	// 画像の横幅
        float offsetY = 2285 * rate;	// 画像の高さ
        float InitPosX = 0f;			// 初期位置
        float InitPosY = 0f;

        // With rate 0.3, offsetX is 489.6 and offsetY is 685.5, which gives base (-57, -173.25).
        float basePosX = -(1006.0f * rate - offsetX / 2.0f);	// 基準位置
        float basePosY = 565.0f * rate - offsetY / 2.0f;
        float distance = 200.0f;		// 右上にずらす幅

        // For these constants both tests are true, so the start point is (-257, -373.25), 200
        // below and left of the base.
        if (offsetX / 2 > basePosX)
        {
            InitPosX = basePosX - distance;	// 初期位置を少し右にずらす
        }
        else
        {
            InitPosX = basePosX + distance;
        }
        if (offsetY / 2 > basePosY)
        {
            InitPosY = basePosY - distance;	// 初期位置を少し上にずらす
        }
        else
        {
            InitPosY = basePosY + distance;
        }

        // The unit direction from start to base, (0.707, 0.707) here, which the image keeps
        // following after it reaches the base.
        Vector3 normalizedBaseVec = new Vector3(basePosX - InitPosX, basePosY - InitPosY, 0.0f);
        normalizedBaseVec.Normalize();


        // カットイン
        m_isLoading = true;
        StartCoroutine(SpriteMng.Instance.LoadAsync("Sprite/Cutin/Cutin00010", (Sprite) =>
        {
            if (Sprite != null)
            {
                m_imgCutIn.sprite = Sprite;
                m_imgCutIn.SetNativeSize();

                m_mask.enabled = true;
                m_imgMask.enabled = true;
                m_imgCutIn.enabled = true;
            }
            m_isLoading = false;
        }));
        m_imgCutIn.transform.localPosition = new Vector3(InitPosX, InitPosY, 0);
        m_imgCutIn.transform.localScale = new Vector3(rate, rate, rate);
        m_imgCutIn.color = new Color(1, 1, 1, 0);

        // The incoming value is discarded, so every cut-in's tweens are placed from the flow's
        // time 0. On return `delay` is 0.3.
        delay = 0;

        // マスクが画面外なら移動
        Vector3 moveMask;
        moveMask = m_imgMask.transform.localPosition;
        moveMask.y = 0;
        GoTween tweenMaskIn = new GoTween(m_imgMask.transform, 0.1f, new GoTweenConfig().localPosition(moveMask));
        // The mask is jumped to y 400 now. The in-tween was already given the y 0 target from
        // before this jump.
        moveMask.y = 400.0f;
        m_imgMask.transform.localPosition = moveMask;

        Vector3 moveVec_F = new Vector3(basePosX, basePosY, 0.0f);
        GoTween tweenMoveF = new GoTween(m_imgCutIn.transform, 0.1f, new GoTweenConfig().localPosition(moveVec_F));
        tweenMoveF.easeType = GoEaseType.QuintOut;
        GoTween alpnaFade = new GoTween(m_imgCutIn, 0.05f, new GoTweenConfig().colorProp("color", new Color(1, 1, 1, 1)));
        alpnaFade.easeType = GoEaseType.ExpoOut;

        // 1秒行っている間にちょっと進む
        Vector3 moveVec_M = moveVec_F + normalizedBaseVec * 5;
        GoTween tweenMoveM = new GoTween(m_imgCutIn.transform, 1.0f, new GoTweenConfig().localPosition(moveVec_M));
        tweenMoveM.easeType = GoEaseType.Linear;

        // 目標に向かって移動
        Vector3 moveVec_E = moveVec_M + normalizedBaseVec * 500;
        GoTween tweenMoveE = new GoTween(m_imgCutIn.transform, 0.15f, new GoTweenConfig().localPosition(moveVec_E));
        tweenMoveE.easeType = GoEaseType.QuintOut;
        GoTween alpnaFade2 = new GoTween(m_imgCutIn, 0.10f, new GoTweenConfig().colorProp("color", new Color(1, 1, 1, 0)));
        alpnaFade2.easeType = GoEaseType.Linear;

        // マスクが初期位置に戻るアニメ
        moveMask = m_imgMask.transform.localPosition;
        // The mask's exit target is 400 above the y 400 just set, that is y 800.
        moveMask.y += 400.0f;
        GoTween tweenMaskOut = new GoTween(m_imgMask.transform, 0.1f, new GoTweenConfig().localPosition(moveMask));

        // Timeline: mask in 0–0.1; fade-in 0–0.05; snap to base 0–0.1; drift 5 units over 0.1–1.1;
        // dash 500 units over 1.1–1.25 with fade-out 1.1–1.2; mask out from 1.25.
        goTween.insert(0, tweenMaskIn);
        goTween.insert(delay, tweenMoveF);
        goTween.insert(0, alpnaFade);
        goTween.insert(delay + tweenMoveF.duration, tweenMoveM);
        goTween.insert(delay + tweenMoveF.duration + tweenMoveM.duration, tweenMoveE);
        goTween.insert(delay + tweenMoveF.duration + tweenMoveM.duration, alpnaFade2);
        goTween.insert(delay + tweenMoveF.duration + tweenMoveM.duration + tweenMoveE.duration, tweenMaskOut);

        delay += 0.3f;
    }
}
