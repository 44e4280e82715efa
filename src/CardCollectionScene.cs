/*
 * Shows the player's card collection as pages of CardListController.CARD_NUM slots, filtered by
 * tribe, and lets a card's level reward be claimed with a full-screen animation. SceaneStart
 * downloads the owned cards into collectionData, and GetTargetTribe lines them up against the
 * master card list to build targetCollection. The paging, click and info methods all index
 * targetCollection by absolute position. The list view and the CollectionCardInfo panel call back
 * into this scene, which slices targetCollection and pushes pages back to them. A claim goes
 * through the server, rewrites collectionData, rebuilds targetCollection and then plays
 * LevelRewardAnimation on the SS5 camera.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CardCollectionScene : MainSceneBase
{
    public class Test : MonoBehaviour
    {
        public float x = 0;
        public float y = 0;
    }

    /// <summary>
    /// Highlight sprites for the tribe buttons, indexed by tribe; OnTribeButton puts
    /// frontSprite[tribe] on the selected button.
    /// </summary>
    public Sprite[] frontSprite;
    public Camera SS5Camera;
    public Transform SS5ViewRoot;
    public CardListController cardListView;

    /// <summary>
    /// Shared by both server calls; m_Dict is read straight after each awaited Access.
    /// </summary>
    private WWW_Array www;
    /// <summary>
    /// Owned-card rows from the server; the click, info and frame logic treat a level_reward of 1
    /// as a claimable reward and 2 as a claimed one.
    /// </summary>
    private List<CollectionData> collectionData;
    /// <summary>
    /// collectionData reordered to the master card list and optionally filtered by tribe, with one
    /// entry per master record, so an unowned card still keeps a slot.
    /// </summary>
    private List<CollectionData> targetCollection;
    private CollectionCardInfo cardInfo;
    private Text pageNumText;
    private Button[] tribeButtons;

    /// <summary>
    /// Normal sprite of the currently highlighted tribe button, kept so it can be put back when
    /// another tribe is chosen.
    /// </summary>
    private Sprite backSprite;
    /// <summary>
    /// Index of the highlighted tribe button; 0 shows every tribe because GetTargetTribe filters
    /// only for values above 0.
    /// </summary>
    private int selectTribe;

    protected override void SceaneAwake()
    {
        www = gameObject.AddComponent<WWW_Array>();
        selectTribe = 0;
        // The reward camera stays off until LevelRewardAnimation turns it on.
        SS5Camera.enabled = false;

        // The info panel is created under BackScreen here and hidden in SceaneStart until a card
        // is opened.
        GameObject cardInfoPrefab = Instantiate(Resources.Load("ja/LocalTex/Card/CollectionCardInfo") as GameObject);
        cardInfoPrefab.transform.SetParent(GameObject.Find("BackScreen").transform, false);
        cardInfo = cardInfoPrefab.GetComponent<CollectionCardInfo>();
    }

    protected override IEnumerator SceaneStart()
    {
        //SS5ビューの調整
        SS5Camera.rect = GameObject.Find("Main Camera").GetComponent<Camera>().rect;
        SS5Camera.gameObject.SetActive(false);

        pageNumText = GameObject.Find("PageNum").GetComponent<Text>();
        // The collection has to arrive first, because the list, the tribe buttons and the page
        // text are all built from collectionData.
        yield return StartCoroutine(www.Access(GameDefine.URL_DOMAIN_API + "card/get_collection/", true));

        collectionData = new List<CollectionData>();
        // Each item of the collection array is a JSON object whose three fields are converted to
        // ints.
        IList colDataList = (IList)www.m_Dict["collection"];
        foreach (object item in colDataList)
        {
            Dictionary<string, object> collection = (Dictionary<string, object>)item;

            CollectionData addData;
            addData = new CollectionData();
            addData.card_id = System.Convert.ToInt32(collection["card_id"]);
            addData.level_reward = System.Convert.ToInt32(collection["level_reward"]);
            addData.levelcap_step = System.Convert.ToInt32(collection["levelcap_step"]);
            collectionData.Add(addData);
        }
        // With no argument the tribe is -1, so no filter is applied.
        targetCollection = GetTargetTribe();

        Transform tribeRoot = GameObject.Find("SortBtns").transform;
        // Buttons Tribe0 to Tribe9 are looked up under SortBtns; button 0 starts highlighted to
        // match selectTribe 0.
        tribeButtons = new Button[10];
        for (int i = 0; i < tribeButtons.Length; ++i)
        {
            tribeButtons[i] = tribeRoot.Find("Tribe" + i).GetComponent<Button>();
        }
        backSprite = tribeButtons[0].image.sprite;
        tribeButtons[0].image.sprite = frontSprite[0];
        tribeButtons[0].image.SetNativeSize();

        cardListView.CardClickCallback = OnCardClick;
        cardListView.ListSwitchCallback = ListPageSwitch;
        // The first page is entries 0 to CARD_NUM - 1 of the unfiltered list.
        yield return StartCoroutine(cardListView.SetCardData(targetCollection.GetRange(0, CardListController.CARD_NUM)));

        cardInfo.PageSwitchCallback = InfoPageSwitch;
        cardInfo.InfoCloseCallback = InfoClose;
        cardInfo.gameObject.SetActive(false);

        SpriteRenderer mask = SS5ViewRoot.Find("Mask").GetComponent<SpriteRenderer>();
        Vector3 screenSize = new Vector3(Screen.width, Screen.height, 1.0f);
        // worldSize is the world-space offset from the camera position to the screen's top-right
        // corner at depth 1.
        Vector3 worldSize = SS5Camera.ScreenToWorldPoint(screenSize) - SS5Camera.transform.position;
        Vector3 spriteSize = mask.sprite.bounds.max;
        // Dividing by the sprite's bounds max stretches Mask so its max corner reaches that screen
        // corner; BG is scaled the same way below.
        mask.transform.localScale = new Vector3(worldSize.x / spriteSize.x, worldSize.y / spriteSize.y, 1);
        SpriteRenderer bg = SS5ViewRoot.Find("BG").GetComponent<SpriteRenderer>();
        spriteSize = bg.sprite.bounds.max;
        bg.transform.localScale = new Vector3(worldSize.x / spriteSize.x, worldSize.y / spriteSize.y, 1);

        // The sound is only loaded here; it is not played.
        StartCoroutine(SingletonMonoBehaviour<SoundManager>.Instance.LoadSEAsync("se_2010"));

        GetHeader().SetBackButtonScene(SCENE_INDEX.CardScene);
    }

    public void OnTribeButton(int tribe)
    {
        // Choosing another tribe swaps the highlights and rebuilds the list, while tapping the
        // highlighted tribe just returns to its first page.
        if (selectTribe != tribe)
        {
            tribe = Mathf.Max(0, tribe);
            // The old button's normal sprite is restored before backSprite is overwritten with the
            // new button's, so backSprite stays paired with the highlighted button.
            tribeButtons[selectTribe].image.sprite = backSprite;
            tribeButtons[selectTribe].image.SetNativeSize();

            backSprite = tribeButtons[tribe].image.sprite;
            tribeButtons[tribe].image.sprite = frontSprite[tribe];
            tribeButtons[tribe].image.SetNativeSize();
            selectTribe = tribe;

            targetCollection = GetTargetTribe(tribe);
            // The first page holds up to CARD_NUM entries; a tribe with 4 cards shows 4.
            List<CollectionData> get = targetCollection.GetRange(0, Mathf.Min(CardListController.CARD_NUM, targetCollection.Count));
            StartCoroutine(cardListView.SetCardData(get));
        }
        else
        {
            ListPageSwitch(0);
        }
        UpdatePageNum(1);
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0207");
    }

    /// <summary>
    /// Builds the list shown for a tribe; a tribe of 0 or less means all master cards.
    /// </summary>
    private List<CollectionData> GetTargetTribe(int tribe = -1)
    {
        List<M_CardRecord> masterList = SingletonMonoBehaviour<DB_M_Card>.Instance.GetLiblalyAll();
        // フィルター
        if (tribe > 0)
        {
            masterList = masterList.Where((M_CardRecord data) =>
            {
                return data.tribe_id == tribe;
            }).ToList();
        }

        // リストの繋ぎ合わせ
        List<CollectionData> set = new List<CollectionData>(masterList.Count);
        for (int i = 0; i < masterList.Count; ++i )
        {
            // Each master record is matched to the collection entry whose card_id equals its
            // base_card_id; FirstOrDefault gives the type's default when there is none, so set[i]
            // always lines up with masterList[i].
            set.Add(collectionData.FirstOrDefault((CollectionData data) => { return data.card_id == masterList[i].base_card_id; }));
        }
        return set;
    }

    private void OnCardClick(int index)
    {
        // index is absolute in targetCollection; a level_reward of 1 claims the reward instead of
        // opening the info panel.
        if (targetCollection[index].level_reward == 1)
        {
            StartCoroutine(GetLevelReward(targetCollection[index].card_id, index));
        }
        else
        {
            StartCoroutine(OpenInfo(index));
        }
    }
    private void InfoClose(int cardNum)
    {
        // Integer division rounds down to the first entry of the card's page: card 23 gives 23 /
        // 10 * 10 = 20.
        int menuCardIndex = cardNum / CardListController.CARD_NUM * CardListController.CARD_NUM;
        ListPageSwitch(menuCardIndex);
    }

    /// <summary>
    /// pageIndex is the index of the page's first entry, not a page number; values past either end
    /// wrap around.
    /// </summary>
    private void ListPageSwitch(int pageIndex)
    {
        int switchIndex = pageIndex;
        if (switchIndex < 0)
        {
            // Going back from the first page jumps to the start of the last page: with 23 entries,
            // 23 - 23 % 10 = 20.
            switchIndex = targetCollection.Count - targetCollection.Count % CardListController.CARD_NUM;
        }
        else if (switchIndex >= targetCollection.Count)
        {
            switchIndex = 0;
        }

        int getRange = CardListController.CARD_NUM;
        // The last page is clipped: from entry 20 of 23, only 3 entries are taken.
        if (getRange + switchIndex >= targetCollection.Count)
        {
            getRange = targetCollection.Count - switchIndex;
        }

        List<CollectionData> get = targetCollection.GetRange(switchIndex, getRange);
        StartCoroutine(cardListView.SetCardData(get, switchIndex));
        // The page number is 1-based: entry 20 is page 3.
        UpdatePageNum(switchIndex / CardListController.CARD_NUM + 1);
    }

    /// <summary>
    /// Moves the info panel to pageIndex, stepping past entries with card_id 0 in the direction
    /// given by next.
    /// </summary>
    private void InfoPageSwitch(bool next, int pageIndex)
    {
        pageIndex = MathSup.Repeat(pageIndex, targetCollection.Count);
        int count = targetCollection.Count;
        // count caps the walk at Count steps, so a list with no owned card stops instead of
        // looping forever.
        while (targetCollection[pageIndex].card_id == 0)
        {
            pageIndex += next ? +1 : -1;
            pageIndex = MathSup.Repeat(pageIndex, targetCollection.Count);
            count--;
            if (count == 0)
            {
                break;
            }
        }

        // Landing on a claimable card claims it straight away instead of showing it.
        if (targetCollection[pageIndex].level_reward == 1)
        {
            StartCoroutine(GetLevelReward(targetCollection[pageIndex].card_id, pageIndex));
        }
        else
        {
            cardInfo.SetData(targetCollection[pageIndex], pageIndex, targetCollection[pageIndex].level_reward == 2, targetCollection[pageIndex].levelcap_step); 
        }
    }

    /// <summary>
    /// On success the player data is replaced with the server result and the card is marked as
    /// claimed (2). The fresh entry keeps the card's levelcap_step.
    /// </summary>
    private IEnumerator GetLevelReward(int cardID, int pageIndex)
    {
        // The claimed card's id is appended to the reward endpoint path.
        yield return StartCoroutine(www.Access(GameDefine.URL_DOMAIN_API + "card/receive_reward/" + cardID, true));
        //ここでJSON取得とdb更新を行う

        if (System.Convert.ToString(www.m_Dict["status"]) == "OK")
        {
            //新しいカードデータを取得
            SingletonMonoBehaviour<DB_T_UserData>.Instance.AllRemove();
            SingletonMonoBehaviour<DB_T_UserData>.Instance.Add(www.m_Dict["res"] as Dictionary<string, object>);

            // The loop does not stop at the first match, so every row with this card_id is
            // replaced.
            for (int i = 0; i < collectionData.Count; ++i)
            {
                if (collectionData[i].card_id == cardID)
                {
                    CollectionData colData;
                    colData = new CollectionData();
                    colData.card_id = cardID;
                    colData.level_reward = 2;
                    colData.levelcap_step = collectionData[i].levelcap_step;
                    collectionData[i] = colData;
                }
            }
            // targetCollection was built from the old entries, so it is rebuilt with the current
            // tribe for the list and the info panel to see the claimed state.
            targetCollection = GetTargetTribe(selectTribe);
            UpdatePageNum(pageIndex / CardListController.CARD_NUM + 1);

            yield return StartCoroutine(LevelRewardAnimation(cardID, pageIndex));
            SingletonMonoBehaviour<DB_T_UserData>.Instance.Add(www.m_Dict["res"] as Dictionary<string, object>);
        }
        else
        {
            // On failure the server's res is only logged, and the card's info panel opens as it
            // would for an ordinary click.
            Debug.Log(System.Convert.ToString(www.m_Dict["res"]));
            StartCoroutine(OpenInfo(pageIndex));
        }
    }

    /// <summary>
    /// Plays the reward scene on the SS5 camera and waits for a tap before handing back to the info
    /// panel.
    /// </summary>
    private IEnumerator LevelRewardAnimation(int cardID, int pageIndex)
    {
        yield return StartCoroutine(SingletonMonoBehaviour<SoundManager>.Instance.LoadSEAsync("1003"));
        // BGM drops to 0.2 over 1.5 seconds, and the wait below matches that fade.
        SingletonMonoBehaviour<SoundManager>.Instance.FadeVolumeBGM(0.2f, 1.5f);
        yield return new WaitForSeconds(1.5f);
        //表示を戻しておく
        yield return StartCoroutine(cardInfo.RewardShow(pageIndex));

        SS5Camera.gameObject.SetActive(true);
        SS5Camera.enabled = true;
        string spriteName = SingletonMonoBehaviour<DB_M_Card>.Instance.Get(cardID).GetImageName();
        // The value LoadAsync last yielded, read from Current once it finishes, is used as a
        // sprite handle; -1 falls back to the dummy card image.
        IEnumerator coroutine = SingletonMonoBehaviour<SpriteMng>.Instance.LoadAsync("Sprite/Card/Card" + spriteName);
        yield return StartCoroutine(coroutine);

        SpriteRenderer cardRender = SS5ViewRoot.Find("CardImage").GetComponent<SpriteRenderer>();
        if ((int)coroutine.Current != -1)
        {
            cardRender.sprite = SingletonMonoBehaviour<SpriteMng>.Instance.GetData((int)coroutine.Current);
        }
        else
        {
            cardRender.sprite = SingletonMonoBehaviour<SpriteMng>.Instance.GetLoad("Sprite/Card/Dummy/CardDummy");
        }

        SpriteRenderer mask = SS5ViewRoot.Find("Mask").GetComponent<SpriteRenderer>();
        // Mask starts white and fades to clear over one second, revealing the card.
        mask.color = Color.white;
        Go.to(mask, 1.0f, new GoTweenConfig().colorProp("color", Color.clear));

        coroutine = SingletonMonoBehaviour<SSAnimeMng>.Instance.LoadAsync("SpriteAnime/picture_book_max");
        yield return StartCoroutine(coroutine);
        // Both effects are instances of the same loaded picture_book_max animation, told apart by
        // name and by the window's 63-unit downward offset.
        SSAControler bgEffect = SingletonMonoBehaviour<SSAnimeMng>.Instance.Instantiate((int)coroutine.Current, SS5ViewRoot);
        bgEffect.gameObject.name = "BGEffect";
        bgEffect.transform.SetParent(SS5ViewRoot, false);
        SS5MYController bgEffectCtrl = bgEffect.gameObject.AddComponent<SS5MYController>();

        SSAControler window = SingletonMonoBehaviour<SSAnimeMng>.Instance.Instantiate((int)coroutine.Current, SS5ViewRoot);
        window.gameObject.name = "Window";
        window.transform.SetParent(SS5ViewRoot, false);
        window.transform.localPosition = Vector3.down * 63.0f;
        SS5MYController effectCtrl = window.gameObject.AddComponent<SS5MYController>();

        yield return new WaitForSeconds(1.0f);

        bgEffectCtrl.AnimationPlay("anime_2");
        effectCtrl.AnimationPlay("anime_1", 1);

        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("1003");

        // The message appears only after the window animation reports that it has stopped.
        while (effectCtrl.IsAnimationPlay())
        {
            yield return null;
        }

        TextMesh text = SS5ViewRoot.Find("Message").GetComponent<TextMesh>();
        // The text stays clear while it is filled and moved to sortingOrder 10, then turns white.
        text.color = Color.clear;
        text.GetComponent<Renderer>().sortingOrder = 10;
        M_CardLibraryRecord library = SingletonMonoBehaviour<DB_M_CardLibrary>.Instance.Get(cardID);
        string message = TextConvert.AddLinefeed(library.message, 25);
        text.text = message;
        text.color = Color.white;

        // Waits for any input before fading the mask back to white.
        while (!GameInput.GetOnDown())
        {
            yield return null;
        }

        Go.to(mask, 1.0f, new GoTweenConfig().colorProp("color", Color.white));

        yield return new WaitForSeconds(1.0f);

        // The effects are destroyed while the mask is white, which hides the swap.
        Destroy(bgEffectCtrl.gameObject);
        Destroy(window.gameObject);
        text.text = string.Empty;

        // RewardEnd is started without waiting; one frame later the SS5 camera is hidden.
        StartCoroutine(cardInfo.RewardEnd(cardID, true, targetCollection[pageIndex].levelcap_step));
        yield return null;

        SS5Camera.gameObject.SetActive(false);

        // BGM returns to full volume over 3 seconds, and the coroutine ends only after that fade.
        SingletonMonoBehaviour<SoundManager>.Instance.FadeVolumeBGM(1.0f, 3.0f);
        yield return new WaitForSeconds(3.0f);
    }

    private void UpdatePageNum(int pageNum)
    {
        // pageCount is Count / CARD_NUM + 1, so 23 entries give 3 pages.
        int pageCount = targetCollection.Count / CardListController.CARD_NUM + 1;
        pageNumText.text = pageNum + "/" + pageCount;
    }

    /// <summary>
    /// The screen fades out for 0.5 seconds so the panel opens out of sight, then fades back in.
    /// </summary>
    private IEnumerator OpenInfo(int cardIndex)
    {
        m_fade.FadeOut(0.5f, 0);
        yield return new WaitForSeconds(0.5f);

        cardInfo.gameObject.SetActive(true);
        // The third argument marks the reward as already claimed (level_reward 2).
        cardInfo.Open(targetCollection[cardIndex].card_id, cardIndex, targetCollection[cardIndex].level_reward == 2, targetCollection[cardIndex].levelcap_step);

        m_fade.FadeIn(0.5f, 0);
        yield return new WaitForSeconds(0.5f);
    }
}
