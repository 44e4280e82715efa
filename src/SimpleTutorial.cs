/*
 * Shows a short paged tutorial overlay. Init picks a row of image names, counts its pages, sets a
 * delay in frames and starts loading sprites. Open arms a state machine in Update that fades the
 * mask and slide in after the delay, enables the next button once shown, and destroys the object
 * after Close fades out. The next button advances pages and, past the last one, invokes the
 * optional callback before Close.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SimpleTutorial : MonoBehaviour
{
    const int SIMPLE_TUTO_PAGE_MAX = 3;

    SIMPLE_TUTO m_tutoId;
    /// <summary>
    /// Phase driven by Update: 0 idle, 1 counting down the wait, 2 fading in, 3 accepting clicks, 4
    /// fading out until destroyed.
    /// </summary>
    int m_status;
    int m_pageId;
    int m_pageMax;
    /// <summary>
    /// Counted in frames rather than seconds, because Update subtracts one per frame.
    /// </summary>
    float m_wait;
    CanvasGroup m_canvasGroup;
    Image m_imgMask;
    Image m_imgMainImage;
    Text m_btnText;
    Button m_btnNextButton;

    System.Action callback;

    /// <summary>
    /// Rows are indexed by the SIMPLE_TUTO value and columns by page, and an empty entry ends a
    /// row's pages.
    /// </summary>
    string[,] imgTbl = {
        {"TutoCardCat", string.Empty, string.Empty},
        {"TutoQuest", string.Empty, string.Empty},
        {"TutoHome", string.Empty, string.Empty},
    };

    Sprite[] m_sprite = new Sprite[SIMPLE_TUTO_PAGE_MAX];

    void Awake()
    {
        //初期データの読み込み
        m_canvasGroup = transform.Find("Slide").GetComponent<CanvasGroup>();
        m_imgMask = transform.Find("Mask").GetComponent<Image>();
        m_imgMainImage = m_canvasGroup.transform.Find("Image").GetComponent<Image>();
        m_btnNextButton = m_canvasGroup.transform.Find("NextButton").GetComponent<Button>();
        m_btnText = m_btnNextButton.transform.Find("Image/Text").GetComponent<Text>();
        // Kept disabled until Update sees the slide shown, so clicks during the fade-in are
        // ignored.
        m_btnNextButton.enabled = false;

        m_canvasGroup.alpha = 0.0f;

        //ボタンイベント登録
        if (null != m_btnNextButton)
        {
            m_btnNextButton.onClick.AddListener(() =>
            {
                m_pageId++;
                // With m_pageMax 2, the second click makes m_pageId 2 and ends the tutorial
                // instead of reading past the loaded sprites.
                if (m_pageId >= m_pageMax)
                {
                    //チュートリアル終了
                    if (callback != null)
                    {
                        // Runs before Close starts the fade-out, while the overlay is still
                        // visible.
                        callback();
                    }
                    Close();
                }
                else
                {
                    //ページ送り
                    UpdatePage();
                    m_imgMainImage.sprite = m_sprite[m_pageId];
                    SoundManager.Instance.PlaySE ("0207");
                }
            });
        }

        m_status = 0;
        m_pageId = 0;
        m_wait = 0.0f;
    }

    public void Init(SIMPLE_TUTO tutoId, System.Action callbackFunc = null, float wait = 0.0f)
    {
        m_tutoId = tutoId;
        callback = callbackFunc;

        // Seconds become frames using the current frame's duration: a wait of 0.5 at a deltaTime
        // of 1/60 gives 30 frames.
        float fF = 1.0f / Time.deltaTime;

        //ウェイトを測る（基本的に60かける、それ以外は端末ラグ）
        m_wait = wait * fF;

        //データをテーブル化
        m_pageMax = 0;
        // Counts leading non-empty names only, so a row like {"TutoHome", "", ""} gives one page.
        for (int i = 0; i < SIMPLE_TUTO_PAGE_MAX; i++)
        {
            if (imgTbl[(int)m_tutoId, i].Length > 0)
            {
                m_pageMax++;
            }
            else
            {
                break;
            }
        }

        //画像ロード開始
        StartCoroutine("ImageLoad");
    }

    public IEnumerator ImageLoad()
    {
        // Page 0 also goes straight onto the main image, so it shows without a click.
        yield return StartCoroutine(SpriteMng.Instance.LoadAsync("Sprite/Tutorial/" + imgTbl[(int)m_tutoId, 0], (Sprite) => { m_imgMainImage.sprite = (Sprite); m_sprite[0] = Sprite; }));
        for (int i = 1; i < m_pageMax; i++)
        {
            yield return StartCoroutine(SpriteMng.Instance.LoadAsync("Sprite/Tutorial/" + imgTbl[(int)m_tutoId, i], (Sprite) => { m_sprite[i] = Sprite; }));
        }

        // Sets the button label after loading, once m_pageMax is final.
        UpdatePage();
    }

    public void Open()
    {
        m_status = 1;
    }

    public void Close()
    {
		SoundManager.Instance.PlaySE ("0202");
        Go.to(m_imgMask, 0.5f, new GoTweenConfig().addTweenProperty(new ColorTweenProperty("color", new Color(0.0f, 0.0f, 0.0f, 0.0f))));
        Go.to(m_canvasGroup, 0.5f, new GoTweenConfig().addTweenProperty(new FloatTweenProperty("alpha", 0.0f)));
        m_btnNextButton.enabled = false;
        m_status = 4;
    }

    void Update()
    {
        if (m_status == 1)
        {
            //ウェイト後にGoTween実行
            m_wait--;
            if (m_wait <= 0.0f)
            {
                Go.to(m_imgMask, 0.5f, new GoTweenConfig().addTweenProperty(new ColorTweenProperty("color", new Color(0.0f, 0.0f, 0.0f, 0.5f))));
                Go.to(m_canvasGroup, 0.5f, new GoTweenConfig().addTweenProperty(new FloatTweenProperty("alpha", 1.0f)));
                m_status = 2;
            }
        }
        if (m_status == 2)
        {
            if (m_imgMainImage.color.a >= 1.0f)
            {
                m_btnNextButton.enabled = true;
                m_status = 3;
            }
        }
        if (m_status == 4)
        {
            //マスク非表示になって消える（マスクが表示されてるとチュートリアルが続く挙動なので）
            if (m_imgMask.color.a <= 0.0f)
            {
                // Runs only once the mask tween started by Close reaches zero alpha.
                UnityEngine.GameObject.Destroy(gameObject);
            }
        }
    }

    //ページ変動イベント
    public void UpdatePage()
    {
        //ボタン
        if (m_pageId + 1 >= m_pageMax)
        {
            // Shown on the last page, where the next click ends the tutorial.
            m_btnText.text = "閉じる";
        }
        else
        {
            m_btnText.text = "次へ";
        }
    }
}
