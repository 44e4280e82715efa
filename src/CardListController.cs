/*
 * Shows one page of up to CARD_NUM collection cards in a two-row grid and passes clicks and arrow
 * paging to the owning scene through callbacks. Awake creates the fixed card and frame objects
 * once. SetCardData then swaps in a new page list with the index of its first entry, and
 * UpdateDisp fills each slot before letting each shown card refresh its own image in turn. pageNum
 * holds that first-entry index, so each slot's button reports pageNum plus its slot position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CardListController : SwitchInfomation
{
    /// <summary>
    /// Cards per page; the grid lays them out in rows of five.
    /// </summary>
    public const int CARD_NUM = 10;
    public Button rightArrow;
    public Button leftArrow;
    public Sprite emptyImg;
    public Sprite loadingImg;

    /// <summary>
    /// Receives the absolute index of the clicked card.
    /// </summary>
    public System.Action<int> CardClickCallback;
    /// <summary>
    /// Receives the first-entry index of the requested page, which may lie outside the list.
    /// </summary>
    public System.Action<int> ListSwitchCallback;

    private List<CollectionData> cardList;
    private CardObject[] cards;
    private GameObject[] frames;

    protected override void Awake()
    {
        base.Awake();
        GameObject cardPrefab = SingletonMonoBehaviour<GameObjMng>.Instance.GetLoad("Sprite/Card/Card");
        Transform cardRoot = transform;
        GameObject framePrefab = SingletonMonoBehaviour<GameObjMng>.Instance.GetLoad("Sprite/Card/LevelFrame");
        Transform frameRoot = GameObject.Find("Frames").transform;

        cards = new CardObject[CARD_NUM];
        frames = new GameObject[CARD_NUM];
        for (int i = 0; i < CARD_NUM; ++i)
        {
            GameObject card = GameObject.Instantiate<GameObject>(cardPrefab);
            card.transform.SetParent(cardRoot, false);
            // Slot i sits in column i % 5 and row i / 5, so slot 7 is at (0, -68), and its frame
            // is placed 20 units lower.
            card.transform.localPosition = new Vector3(i % 5 * 150 - 300, i / 5 * -188 + 120);
            card.transform.localScale = Vector3.one * 0.45f;
            cards[i] = card.GetComponent<CardObject>();

            card = GameObject.Instantiate<GameObject>(framePrefab);
            card.transform.SetParent(frameRoot, false);
            card.transform.localPosition = new Vector3(i % 5 * 150 - 300, i / 5 * -188 + 100);
            frames[i] = card;
        }

        var rcf = rightArrow.transform;
        var lcf = leftArrow.transform;
        // Both arrows bounce between their start and these positions forever (-1 iterations,
        // ping-pong).
        Go.to(rcf, 0.5f, new GoTweenConfig()
        .localPosition(new Vector2(426.4f, -55.0f))
        .setIterations(-1, GoLoopType.PingPong)
        .setEaseType(GoEaseType.SineIn));
        Go.to(lcf, 0.5f, new GoTweenConfig()
        .localPosition(new Vector2(-444.6f, -55f))
        .setIterations(-1, GoLoopType.PingPong)
        .setEaseType(GoEaseType.SineIn));
    }

    private void Start()
    {
        for (int i = 0; i < CARD_NUM; ++i)
        {
            // Hooked up in Start, after Awake has created the cards; long press is switched off.
            cards[i].btn.clickCallback = OnCardClick;
            cards[i].btn.longPressCallback = null;
        }
    }

    public IEnumerator SetCardData(List<CollectionData> cardList, int pageNum = 0)
    {
        this.cardList = cardList;
        // pageNum is the index of this list's first entry in the caller's full list, not a page
        // number.
        this.pageNum = pageNum;
        yield return StartCoroutine(UpdateDisp());
    }

    public void OnCardClick(int btnIndex)
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0202");
        if (CardClickCallback != null) { CardClickCallback(btnIndex); }
    }

    public override void PageSwitch(bool next)
    {
        if (ListSwitchCallback != null)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0207");
            // The step is one page of entries; the receiver has to wrap values below 0 or past the
            // end.
            pageNum += next ? CARD_NUM : -CARD_NUM;
            ListSwitchCallback(pageNum);
        }
    }

    private void OnInfoClose(int pageIndex)
    {
        if (pageNum != pageIndex / CARD_NUM)
        {
            pageNum = pageNum / CARD_NUM;
            StartCoroutine(UpdateDisp());
        }
    }

    private IEnumerator UpdateDisp()
    {
        for (int i = 0; i < cards.Length; ++i)
        {
            if (i < cardList.Count)
            {
                if (!cards[i].gameObject.activeSelf)
                {
                    cards[i].gameObject.SetActive(true);
                }

                // Slots with card_id 0 stay visible as empty cards with no button.
                if (cardList[i].card_id > 0)
                {
                    cards[i].btn.param = pageNum + i;
                    cards[i].btn.gameObject.SetActive(true);
                    // The loading image shows until the card's own UpdateDisp runs in the second
                    // pass.
                    cards[i].SetImage(loadingImg);
                    M_CardRecord masterData = SingletonMonoBehaviour<DB_M_Card>.Instance.Get(cardList[i].card_id);
                    cards[i].SetMasterData(masterData);
                    // The level frame marks a claimed reward (level_reward 2).
                    frames[i].gameObject.SetActive(cardList[i].level_reward == 2);
                }
                else
                {
                    cards[i].btn.gameObject.SetActive(false);
                    cards[i].SetMasterData(null);
                    cards[i].SetImage(emptyImg);
                    if (frames[i].gameObject.activeSelf) { frames[i].gameObject.SetActive(false); }
                }
            }
            else
            {
                // Slots past the end of a short last page are hidden.
                cards[i].SetMasterData(null);
                cards[i].gameObject.SetActive(false);
                if(frames[i].gameObject.activeSelf) { frames[i].gameObject.SetActive(false); }
            }
        }
        // Cards refresh one after another, with each finishing before the next starts.
        for (int i = 0; i < cards.Length; ++i)
        {
            if (cards[i].m_masterData != null)
            {
                yield return StartCoroutine(cards[i].UpdateDisp());
            }
        }
    }
}
