/*
 * Plays a card-draw presentation built from sprite animations, sound effects and tweens. Start
 * loads four animation prefabs and the sound effects; Play then runs PlayAnimation as a coroutine,
 * which fades to black, builds background, pack, card, star, effect and speed-up-icon objects
 * under SS5ViewRoot, runs the drawer and pack-opening sequence, spreads the cards and reveals each
 * one by rarity. It then hands over to EndAnimation, which fades out, destroys the objects when
 * animationBg is set and calls the completion callback. Alongside it, Update turns touch state
 * from TouchManage into a tenfold Time.timeScale while a touch is held, unless the coroutine has
 * set fastCanceler.
 */
using UnityEngine;
using System.Collections;

public class GachaAnimation : MonoBehaviour
{
    /// <summary>
    /// Parent for every object PlayAnimation creates; each is attached with SetParent(..., false),
    /// so the local scales and positions below apply relative to it.
    /// </summary>
    public Transform SS5ViewRoot;
    /// <summary>
    /// Full-screen black sprite whose alpha is animated for each fade; alpha 1 hides the scene and
    /// 0 reveals it.
    /// </summary>
    public SpriteRenderer fadeRander;
    /// <summary>
    /// Optional backdrop shown once the screen is black; EndAnimation destroys the created objects
    /// and hides it only when it is assigned.
    /// </summary>
    public GameObject animationBg = null;
    /// <summary>
    /// Prefabs filled by Start; PlayAnimation instantiates them, so Play has to run after Start has
    /// finished loading.
    /// </summary>
    private GameObject BgSS5Prefab;
    private GameObject CardSS5Prefab;
    private GameObject StarSS5Prefab;
    private GameObject FastIconSS5Prefab;

    /// <summary>
    /// Layout values in SS5ViewRoot's local space: the pack and each card start at packPosition and
    /// packScale, cards move to cardPosition and cardScale for the reveal, and spreadScale with
    /// spreadPadding lay them out in a row.
    /// </summary>
    private Vector3 animationScale = new Vector3(1.24f, 1.24f, 1f);
    private Vector3 animationPosition = new Vector3(0.0f, 0.0f, 0.0f);
    private Vector3 packPosition = new Vector3(-3.5f, 0f, 0f);
    private Vector3 packScale = new Vector3(1.24f, 1.24f, 1f);
    private Vector3 cardScale = new Vector3(1.8f, 1.8f, 1f);
    private Vector3 cardPosition = new Vector3(-3.5f, -64f, 0f);
    private Vector3 spreadScale = new Vector3(0.8f, 0.8f, 1f);
    private float spreadPadding = 80.0f;
    private Vector3 fastIconPosition = new Vector3(520.0f, 290.0f, 0f);
    /// <summary>
    /// Time.timeScale used while fast mode is on; fastStartMargin is how many seconds a touch must
    /// be held before fast mode starts.
    /// </summary>
    private float fastRate = 10.0f;
    private float fastStartMargin = 0.2f;

    /// <summary>
    /// Controllers added to the instantiated prefabs. ss5Cards and cardObjs share indices:
    /// cardObjs[i] is the empty holder that gets tweened, and ss5Cards[i] sits inside it.
    /// </summary>
    private SS5MYController ss5Bg;
    private SS5MYController ss5Star;
    private SS5MYController[] ss5Cards;
    private System.Action completeCallback;
    private GameObject[] cardObjs;
    private SS5MYController ss5Pack;
    private SS5MYController ss5Effect;
    private GameObject[] effectObj;
    private GameObject fastIconObj;

    /// <summary>
    /// Duration in seconds of every fade of fadeRander.
    /// </summary>
    const float SHADE_TIME = 0.5f;

    /// <summary>
    /// Sound-effect keys, all loaded in Start before PlaySE uses them.
    /// </summary>
    const string SE_RETURN     = "0067";
    const string SE_OPEN       = "0065";
    const string SE_OPEN_R     = "0046";
    const string SE_STEAM      = "0221";
    const string SE_CARDCATCH  = "0215";
    const string SE_PACKOPEN   = "0019";
    const string SE_CARDOPEN   = "0006";
    const string SE_CARDTURN   = "0216";
    const string SE_STAR       = "0016";
    const string SE_STAR5      = "0002";

    /// <summary>
    /// Each LoadAsync coroutine ends with an int handle as its Current value, which GetData turns
    /// into the prefab. The loads run one after another, and the flags are reset only after every
    /// load has finished.
    /// </summary>
    IEnumerator Start()
    {
        IEnumerator corutine = null;

        corutine = SingletonMonoBehaviour<GameObjMng>.Instance.LoadAsync("SpriteAnime/gca_0000");
        yield return StartCoroutine(corutine);
        BgSS5Prefab = SingletonMonoBehaviour<GameObjMng>.Instance.GetData((int)corutine.Current);
        
        corutine = SingletonMonoBehaviour<GameObjMng>.Instance.LoadAsync("SpriteAnime/gacha0000");
        yield return StartCoroutine(corutine);
        CardSS5Prefab = SingletonMonoBehaviour<GameObjMng>.Instance.GetData((int)corutine.Current);

        corutine = SingletonMonoBehaviour<GameObjMng>.Instance.LoadAsync("SpriteAnime/gca_star00");
        yield return StartCoroutine(corutine);
        StarSS5Prefab = SingletonMonoBehaviour<GameObjMng>.Instance.GetData((int)corutine.Current);

        corutine = SingletonMonoBehaviour<GameObjMng>.Instance.LoadAsync("SpriteAnime/first_forward00");
        yield return StartCoroutine(corutine);
        FastIconSS5Prefab = SingletonMonoBehaviour<GameObjMng>.Instance.GetData((int)corutine.Current);

        yield return StartCoroutine(SingletonMonoBehaviour<SoundManager>.Instance.LoadSEAsync(SE_RETURN));
        yield return StartCoroutine(SingletonMonoBehaviour<SoundManager>.Instance.LoadSEAsync(SE_OPEN));
        yield return StartCoroutine(SingletonMonoBehaviour<SoundManager>.Instance.LoadSEAsync(SE_OPEN_R));
        yield return StartCoroutine(SingletonMonoBehaviour<SoundManager>.Instance.LoadSEAsync(SE_STEAM));
        yield return StartCoroutine(SingletonMonoBehaviour<SoundManager>.Instance.LoadSEAsync(SE_CARDCATCH));
        yield return StartCoroutine(SingletonMonoBehaviour<SoundManager>.Instance.LoadSEAsync(SE_PACKOPEN));
        yield return StartCoroutine(SingletonMonoBehaviour<SoundManager>.Instance.LoadSEAsync(SE_CARDOPEN));
        yield return StartCoroutine(SingletonMonoBehaviour<SoundManager>.Instance.LoadSEAsync(SE_CARDTURN));
        yield return StartCoroutine(SingletonMonoBehaviour<SoundManager>.Instance.LoadSEAsync(SE_STAR));
        yield return StartCoroutine(SingletonMonoBehaviour<SoundManager>.Instance.LoadSEAsync(SE_STAR5));

        isFast = false;
        isAnimationPlay = false;
    }

    /// <summary>
    /// Runs the fast-mode switch each frame beside the PlayAnimation coroutine. Because
    /// WaitForSeconds and the deltaTime-driven fades follow Time.timeScale, fast mode shortens
    /// every timed step tenfold.
    /// </summary>
    void Update()
    {
        TouchManage();
        if(isAnimationPlay && !fastCanceler && !isFast)
        {
            // Fast mode starts once a touch has been held for at least fastStartMargin.
            // fastIconObj is created before isAnimationPlay becomes true, so it exists whenever
            // this runs.
            if(isTouchRepeat && touchRepeatCount >= fastStartMargin)
            {
                fastIconObj.SetActive(true);
                Time.timeScale = fastRate;
                isFast = true;
            }
        }
        if(isFast)
        {
            // Fast mode ends when the touch is released, when fastCanceler is set or when the show
            // ends, restoring timeScale 1.
            if (!GetTouchRepeat() || fastCanceler || !isAnimationPlay)
            {
                fastIconObj.SetActive (false);
                Time.timeScale = 1;
                isFast = false;
            }
        }
    }

    /// <summary>
    /// Handle of the running PlayAnimation, kept so Skip can stop it.
    /// </summary>
    private Coroutine playCoroutine;

    /// <summary>
    /// ガチャアニメ再生処理
    /// </summary>
    /// <param name="spritePack">カードパックのスプライト</param>
    /// <param name="cardDatas">カードデータ</param>
    /// <param name="isRareBg">背景を青にするかどうか</param>
    /// <param name="onComplete">終了時に呼び出されるコールバック</param>
    public void Play(Sprite spritePack, GachaAnimationCardData[] cardDatas, int topRareCardId, bool isRareBg = false, System.Action onStart = null, System.Action onComplete = null)
    {
        // The callback is kept in a field rather than passed on, because EndAnimation calls it,
        // whether it is reached at the end of PlayAnimation or from Skip.
        completeCallback = onComplete;
        playCoroutine = StartCoroutine(PlayAnimation(spritePack, cardDatas, topRareCardId, isRareBg, onStart));
    }

    /// <summary>
    /// Gate for Skip; PlayAnimation and EndAnimation both clear it.
    /// </summary>
    private bool skip = false;

    /// <summary>
    /// When the gate is set, kills all running Go tweens, stops PlayAnimation wherever it is
    /// waiting and runs EndAnimation, which fades out, cleans up and calls the completion callback;
    /// otherwise it returns at once.
    /// </summary>
    public void Skip()
    {
        if (this.skip == false)
        {
            return;
        }

        Go.AllKill();

        this.StopCoroutine(this.playCoroutine);
        this.StartCoroutine(this.EndAnimation());
    }

    /// <summary>
    /// Runs the whole show in order: fade to black, build objects, background zoom and knock,
    /// drawer, pack slide, card spread and per-card reveal, then EndAnimation. The length of
    /// cardDatas sets how many cards are built, and cardDatas is indexed together with ss5Cards and
    /// cardObjs.
    /// </summary>
    public IEnumerator PlayAnimation(Sprite spritePack, GachaAnimationCardData[] cardDatas, int topRareCardId, bool isRareBg, System.Action onStart = null)
    {
        // Reuses the Fade component if present and adds one otherwise, so fade.FadeIn below has a
        // target.
        var fade = gameObject.GetComponent<Fade>();
        if(fade == null)
        {
            fade = gameObject.AddComponent<Fade>();
        }
        
        var isGetHighRare = false;
        this.skip = false;
        // isPlay is set here and cleared only by FadeIn, so it stays true through the black screen
        // EndAnimation leaves.
        this.isPlay = true;

        int cardNum = cardDatas.Length;
        // スプライトアニメを準備
        SingletonMonoBehaviour<SoundManager>.Instance.StopBGM(0.3f);
        {
            // Fades fadeRander from clear to black over SHADE_TIME: EaseNone(time, 0, 1, 0.5)
            // grows linearly, e.g. 0.5 at time 0.25. The assignment after the loop pins alpha at
            // exactly 1, since the loop stops at the first time past 0.5.
            fadeRander.color = new Color(0, 0, 0, 0);
            float time = 0;
            while(SHADE_TIME >= time)
            {
                fadeRander.color = new Color(0, 0, 0, GoEaseLinear.EaseNone(time, 0, 1, SHADE_TIME));
                time += Time.deltaTime;
                yield return null;
            }
            fadeRander.color = new Color(0, 0, 0, 1);
    		// The backdrop and onStart come only after the screen is fully black, so the swap is
    		// hidden.
    		if(animationBg != null) animationBg.SetActive(true);
            if (onStart != null)
            {
                onStart();
            }
            {
                // 背景プレハブ生成
                GameObject obj = (GameObject)Instantiate(BgSS5Prefab);
                // All objects are built while the screen is black; the pack is kept hidden until
                // its textures are set.
                obj.transform.SetParent(SS5ViewRoot, false);
                obj.transform.localScale = animationScale;
                obj.transform.localPosition = animationPosition;
                ss5Bg = obj.AddComponent<SS5MYController>();

                // パック生成
                obj = (GameObject)Instantiate(CardSS5Prefab);
                obj.transform.SetParent(SS5ViewRoot, false);
                obj.transform.localScale = packScale;
                obj.transform.localPosition = packPosition;
                ss5Pack = obj.AddComponent<SS5MYController>();
                obj.SetActive(false);

                // エフェクト生成
                obj = (GameObject)Instantiate(StarSS5Prefab);
                obj.transform.SetParent(SS5ViewRoot, false);
                obj.transform.localScale = cardScale;
                obj.transform.localPosition = cardPosition;
                ss5Effect = obj.AddComponent<SS5MYController>();

                // カード生成
                ss5Cards = new SS5MYController[cardNum];
                cardObjs = new GameObject[cardNum];
                for (int i = 0; i < cardNum; i++)
                {
                    // Each card gets an empty holder named card_1, card_2 and so on (i = 0 gives
                    // card_1), with the card controller inside at pack position and scale. The
                    // spread tween moves the holder; the reveal later moves the controller.
                    cardObjs[i] = new GameObject("card_" +  (i+1));
                    cardObjs[i].transform.SetParent(SS5ViewRoot, false);
                    obj = (GameObject)Instantiate(CardSS5Prefab);
                    obj.transform.SetParent(cardObjs[i].transform, false);
                    obj.transform.localScale = packScale;
                    obj.transform.localPosition = packPosition;
                    ss5Cards[i] = obj.AddComponent<SS5MYController>();
                }
                obj = (GameObject)Instantiate(StarSS5Prefab);
                obj.transform.SetParent(SS5ViewRoot, false);
                obj.transform.localScale = cardScale;
                obj.transform.localPosition = cardPosition;
                ss5Star = obj.AddComponent<SS5MYController>();

                // スピードアップボタン生成
                obj = (GameObject)Instantiate(FastIconSS5Prefab);
                obj.transform.SetParent(SS5ViewRoot, false);
                obj.transform.localPosition = fastIconPosition;
                fastIconObj = obj;
                // The speed-up icon starts hidden; Update shows it only while fast mode is on.
                fastIconObj.SetActive(false);

                // Waits one frame after instantiation before the new controllers are driven.
                yield return null;

                for (int i = 0; i < cardNum; i++)
                {
                    ss5Cards[i].AnimationStop();
                }
                // Star and effect are parked, paused on star1_in, until a card is revealed. The
                // background zoom is likewise loaded paused, so it starts only after the fade-in.
                ss5Star.AnimationPlay("star1_in", 1, -1, 0.0f, int.MaxValue, int.MaxValue);
                ss5Star.AnimationPause(true);
                ss5Effect.AnimationPlay("star1_in", 1, -1, 0.0f, int.MaxValue, int.MaxValue);
                ss5Effect.AnimationPause(true);
                // 再生
                if (isRareBg)
                {
                    // isRareBg picks the _r variant of every background animation, and the _p
                    // variant otherwise.
                    ss5Bg.AnimationPlay("zoom_r", 1, -1, 0.0f, int.MaxValue, int.MaxValue);
                }
                else
                {
                    ss5Bg.AnimationPlay("zoom_p", 1, -1, 0.0f, int.MaxValue, int.MaxValue);
                }

                ss5Bg.AnimationPause(true);

				// ロード画面を閉じる
				SingletonMonoBehaviour<LoadingIcon>.Instance.Close(false);
				
                // The Fade component's fade-in and the fadeRander fade run over the same
                // SHADE_TIME; EaseNone(time, 1, -1, 0.5) takes alpha from 1 to 0, e.g. 0.5 at time
                // 0.25.
                if (fade.enabled)
                {
                    fade.FadeIn(SHADE_TIME);
                }
                time = 0;
                while(SHADE_TIME >= time)
                {
                    fadeRander.color = new Color(0, 0, 0, GoEaseLinear.EaseNone(time, 1, -1, SHADE_TIME));
                    time += Time.deltaTime;
                    yield return null;
                }
                fadeRander.color = new Color(0, 0, 0, 0);

                // From here Update may enter fast mode.
                isAnimationPlay = true;
                ss5Bg.AnimationPause(false);
                while(ss5Bg.IsAnimationPlay())
                {
                    yield return null;
                }
                if(isRareBg)
                {
                    // The rarity scan runs only for the rare background, so with isRareBg false a
                    // rarity-5 card never gets knock_r_02. Any card at rarity 5 or more selects
                    // it.
                    for (int i = 0; i < cardDatas.Length; i++)
                    {
                        if(cardDatas[i].rarity >= 5)
                        {
                            isGetHighRare = true;
                        }
                    }
                    if(isGetHighRare)
                    {
                        // Thirteen SE_RETURN sounds at shrinking gaps (0.55 s and 0.3 s, then four
                        // of 0.1 s, then seven of 0.06 s) come before SE_OPEN, which lands 1.77 s
                        // after the animation starts at normal speed.
                        ss5Bg.AnimationPlay("knock_r_02", 1, -1, 0.0f, int.MaxValue, int.MaxValue); 

                        yield return new WaitForSeconds(0.1f);
                        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SE_RETURN, false, 0.0f);
                        yield return new WaitForSeconds(0.55f);
                        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SE_RETURN, false, 0.0f);
                        yield return new WaitForSeconds(0.3f);

                        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SE_RETURN, false, 0.0f);
                        yield return new WaitForSeconds(0.1f);
                        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SE_RETURN, false, 0.0f);
                        yield return new WaitForSeconds(0.1f);
                        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SE_RETURN, false, 0.0f);
                        yield return new WaitForSeconds(0.1f);
                        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SE_RETURN, false, 0.0f);
                        yield return new WaitForSeconds(0.1f);

                        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SE_RETURN, false, 0.0f);
                        yield return new WaitForSeconds(0.06f);
                        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SE_RETURN, false, 0.0f);
                        yield return new WaitForSeconds(0.06f);
                        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SE_RETURN, false, 0.0f);
                        yield return new WaitForSeconds(0.06f);
                        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SE_RETURN, false, 0.0f);
                        yield return new WaitForSeconds(0.06f);

                        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SE_RETURN, false, 0.0f);
                        yield return new WaitForSeconds(0.06f);
                        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SE_RETURN, false, 0.0f);
                        yield return new WaitForSeconds(0.06f);
                        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SE_RETURN, false, 0.0f);
                        yield return new WaitForSeconds(0.06f);

                        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SE_OPEN, false, 0.0f);
                    }
                    else
                    {
                        // Two SE_RETURN sounds, then SE_OPEN 0.95 s after the animation starts
                        // (0.1 + 0.55 + 0.3).
                        ss5Bg.AnimationPlay("knock_r_01", 1, -1, 0.0f, int.MaxValue, int.MaxValue);

                        yield return new WaitForSeconds(0.1f);
                        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SE_RETURN, false, 0.0f);
                        yield return new WaitForSeconds(0.55f);
                        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SE_RETURN, false, 0.0f);
                        yield return new WaitForSeconds(0.3f);
                        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SE_OPEN, false, 0.0f);
                    }
                }
                else
                {
                    ss5Bg.AnimationPlay("knock_p_01", 1, -1, 0.0f, int.MaxValue, int.MaxValue);
                    yield return new WaitForSeconds(0.1f);
                    SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SE_OPEN, false, 0.0f);
                }

                // Every branch waits here for the knock animation to end before the drawer plays.
                while(ss5Bg.IsAnimationPlay())
                {
                    yield return null;
                }

                // 引き出し演出を再生
                {
                    // Random.Range with int bounds excludes the upper bound, so rand is 0, 1 or 2,
                    // each picking one of three drawer variants with equal chance.
                    int rand = UnityEngine.Random.Range(0, 3);
                    if (isRareBg)
                    {
                        if (rand == 0)
                        {
                            ss5Bg.AnimationPlay("drawer_01_r", 1, -1, 0.0f, int.MaxValue, int.MaxValue);
                        }
                        else if (rand == 1)
                        {
                            ss5Bg.AnimationPlay("drawer_02_r", 1, -1, 0.0f, int.MaxValue, int.MaxValue);
                        }
                        else
                        {
                            ss5Bg.AnimationPlay("drawer_03_r", 1, -1, 0.0f, int.MaxValue, int.MaxValue);
                        }
                    }
                    else
                    {
                        if (rand == 0)
                        {
                            ss5Bg.AnimationPlay("drawer_01_p", 1, -1, 0.0f, int.MaxValue, int.MaxValue);
                        }
                        else if (rand == 1)
                        {
                            ss5Bg.AnimationPlay("drawer_02_p", 1, -1, 0.0f, int.MaxValue, int.MaxValue);
                        }
                        else
                        {
                            ss5Bg.AnimationPlay("drawer_03_p", 1, -1, 0.0f, int.MaxValue, int.MaxValue);
                        }
                    }
                    while (ss5Bg.IsAnimationPlay())
                    {
                        yield return null;
                    }
                }
                // 引き出しひらく
                if (isRareBg)
                {
                    // Both branches play SE_OPEN_R 0.3 s in and SE_STEAM 0.4 s later, then wait
                    // for the opening to end.
                    ss5Bg.AnimationPlay("open_r", 1, -1, 0.0f, int.MaxValue, int.MaxValue);
                    yield return new WaitForSeconds(0.3f);
                    SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SE_OPEN_R, false, 0.0f);
                }
                else
                {
                    ss5Bg.AnimationPlay("open_p", 1, -1, 0.0f, int.MaxValue, int.MaxValue);
                    yield return new WaitForSeconds(0.3f);
                    SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SE_OPEN_R, false, 0.0f);
                }
                yield return new WaitForSeconds(0.4f);
                SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SE_STEAM, false, 0.0f);
                while(ss5Bg.IsAnimationPlay())
                {
                    yield return null;
                }

                // Texture slot 0 of the pack takes the pack sprite; on each card, slot 3 takes
                // frontSprite and slot 1 takes backSprite. A null sprite leaves that slot as the
                // prefab has it.
                ss5Pack.ChangeTexture(0, spritePack);

                for (int i = 0; i < cardDatas.Length; i++)
                {
                    if(cardDatas[i].frontSprite != null)
                    {
                        ss5Cards[i].ChangeTexture(3, cardDatas[i].frontSprite);
                    }
                    if(cardDatas[i].backSprite != null)
                    {
                        ss5Cards[i].ChangeTexture(1, cardDatas[i].backSprite);
                    }
                }

                ss5Pack.gameObject.SetActive(true);

                for (int i = 0; i < cardNum; i++)
                {
                    ss5Cards[i].gameObject.SetActive(true);
                    // animationScale has the same values as packScale, so this keeps the size the
                    // cards were built with.
                    ss5Cards[i].transform.localScale = animationScale;
                }

                yield return null;
                // The pack starts anime_2 while each card is loaded on anime_3_2 and paused until
                // the spread is done.
                ss5Pack.AnimationPlay("anime_2", -1, -1, 0.0f, int.MaxValue, int.MaxValue);
                for (int i = 0; i < cardNum; i++)
                {
                    ss5Cards[i].AnimationPlay("anime_3_2", 1, -1, 0.0f, int.MaxValue, int.MaxValue);
                    ss5Cards[i].AnimationPause(true);
                }
                ss5Bg.SetPartsDisp("part_3_1", true, true);

                // Blocks fast mode during the slide, so a finger held to drag the pack cannot
                // speed things up; Update also ends fast mode here if it was on.
                fastCanceler = true;

                // パックを横にスライドして開封
                {
                    // Only rightward finger movement counts. It is summed into totalSlide, clamped
                    // at SLIDE_MAX and mapped onto frames 0 to 19 of anime_3_1; a 75-pixel drag
                    // gives (int)(19 × 75 / 150) = 9. Leftward movement is ignored, so the frame
                    // never goes back.
                    const float SLIDE_MAX = 150.0f;
                    const float SLIDE_THRESHOLD = 75.0f;
                    const int PUSH_FRAME = 19;
                    float totalSlide = 0.0f;

                    // Waits until no finger is down, so a touch still held from before cannot
                    // count as the slide.
                    while (Input.touchCount > 0)
                    {
                        yield return null;
                    }

                    do
                    {
                        yield return null;
                        // The inner loop runs for the whole touch, so the threshold check at the
                        // bottom is made only after the finger lifts. The pack opens on release
                        // once totalSlide has reached 75; after a shorter drag the pack stays at
                        // its frame and the loop waits for another touch.
                        if (Input.touchCount != 0)
                        {
                            while (Input.touchCount > 0)
                            {
                                if (Input.GetTouch(0).deltaPosition.x > 0.0f)
                                {
                                    totalSlide += Input.GetTouch(0).deltaPosition.x;
                                    if (totalSlide > SLIDE_MAX)
                                    {
                                        totalSlide = SLIDE_MAX;
                                    }
                                }
                                int frame = (int)(PUSH_FRAME * totalSlide / SLIDE_MAX);
                                // Jumps to the frame for the current slide, lets it show for one
                                // frame, then pauses there, so the pack animation follows the
                                // finger.
                                ss5Pack.AnimationPlay("anime_3_1", 1, frame, 0.0f, int.MaxValue, int.MaxValue);
                                yield return null;
                                ss5Pack.AnimationPause(true);
                            }
                        }
                    } while (totalSlide < SLIDE_THRESHOLD);
                }

                // Unpausing lets anime_3_1 play on from the chosen frame to its end; fast mode is
                // allowed again while it plays.
                ss5Pack.AnimationPause(false);

                fastCanceler = false;
                while(ss5Pack.IsAnimationPlay())
                {
                    yield return null;
                }

                // カード取り出し
                {
                    float SPREAD_TIME = 0.5f;
                    float SPREAD_DELAY = 0.1f;
                    for (int i = 0; i < cardNum; i++)
                    {
                        // Each holder moves to the spread row over SPREAD_TIME, at x =
                        // packPosition.x + i × 80 − 40 × (cardNum − 1), which centres the row on
                        // the pack. With three cards the offsets are −80, 0 and +80, giving x
                        // values of −83.5, −3.5 and 76.5; a single card stays at −3.5.
                        GoTween tween = new GoTween (cardObjs [i].transform, SPREAD_TIME, 
                            new GoTweenConfig ()
                                .setEaseType (GoEaseType.CubicOut)
                                .scale (spreadScale,false)
                                .localPosition (new Vector3 (packPosition.x + (i * spreadPadding - spreadPadding / 2 * (cardNum - 1)), packPosition.y, packPosition.z), false),
                            (go) => {
                            });

                        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SE_CARDCATCH, false, 0.0f);

                        // Each tween runs in its own chain, started 0.1 s after the previous one,
                        // so the cards fan out in turn.
                        new GoTweenChain ()
                            .append (tween)
                            .play ();
                        yield return new WaitForSeconds(SPREAD_DELAY);
                    }

                    // Waits for the last tween plus 0.5 s before the cards open; Go.AllKill in
                    // Skip stops these tweens.
                    yield return new WaitForSeconds(SPREAD_TIME + 0.5f);
                }

                for (int i = 0; i < cardNum; i++)
                {
                    // Resumes each card's paused anime_3_2, 0.05 s apart, each with SE_PACKOPEN.
                    ss5Cards[i].AnimationPause(false);
                    SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SE_PACKOPEN, false, 0.0f);
                    yield return new WaitForSeconds(0.05f);
                }

                yield return new WaitForSeconds(2.0f);

                // Reveals one card at a time. The card controller moves to cardPosition and
                // cardScale and its holder drops the spread transform, so this card shows at
                // reveal size wherever the spread put it.
                for (int i = 0; i < cardNum; i++)
                {
                    ss5Cards[i].transform.localPosition = cardPosition;
                    ss5Cards[i].transform.localScale = cardScale;
                    cardObjs[i].transform.localScale = new Vector3(1, 1, 1);
                    cardObjs[i].transform.localPosition = new Vector3(0, 0, 0);

                    // anime_4 and then anime_5 each run to their end, with their sounds, before
                    // the stars appear.
                    ss5Cards[i].AnimationPlay("anime_4", 1, -1, 0.0f, int.MaxValue, int.MaxValue);
                    SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SE_CARDOPEN, false, 0.0f);
                    while(ss5Cards[i].IsAnimationPlay())
                    {
                        yield return null;
                    }

                    ss5Cards[i].AnimationPlay("anime_5", 1, -1, 0.0f, int.MaxValue, int.MaxValue);
                    SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SE_CARDTURN, false, 0.0f);
                    while(ss5Cards[i].IsAnimationPlay())
                    {
                        yield return null;
                    }

                    string tmpstr;
                    // Rarities 1 to 5 map to star1 to star5; any other value, such as 0 or 6,
                    // falls to default and uses star1.
                    switch (cardDatas[i].rarity)
                    {
                        case 1:
                        default:
                            tmpstr = "star1";
                            break;
                        case 2:
                            tmpstr = "star2";
                            break;
                        case 3:
                            tmpstr = "star3";
                            break;
                        case 4:
                            tmpstr = "star4";
                            break;
                        case 5:
                            tmpstr = "star5";
                            break;
                    }

                    ss5Star.AnimationPlay(tmpstr + "_in", 1, -1, 0.0f, int.MaxValue, int.MaxValue);
					
                    // 星演出再生
                    if (cardDatas[i].rarity < 5)
                    {
                        // Below rarity 5 the star animation plays with SE_STAR at once. At 5 or
                        // more, the effect starts 0.44 s later with SE_STAR5 and back_effect, so a
                        // rarity of 6 pairs the star1 animation with the rarity-5 effect.
                        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SE_STAR, false, 0.0f);
                    }
                    else
                    {
                        yield return new WaitForSeconds(0.44f);

                        ss5Effect.AnimationPause(false);
                        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SE_STAR5, false, 0.0f);
                        ss5Effect.AnimationPlay("back_effect", 10000, -1, 0.0f, int.MaxValue, int.MaxValue);
                    }
                    // Waits only for the star animation; back_effect keeps running into the next
                    // step.
                    while (ss5Star.IsAnimationPlay())
                    {
						yield return null;
					}

                    // Outside fast mode the show holds until a fresh press (GetTouch is true only
                    // on the frame a touch begins), with fastCanceler set so a held finger cannot
                    // start fast mode here. In fast mode the card advances without a tap.
                    if (isFast == false)
                    {
                        fastCanceler = true;
                        while (!GetTouch())
                        {
                            yield return null;
                        }
                    }
                    
                    fastCanceler = false;

                    // Puts the effect back in its paused star1_in pose, ready for the next card of
                    // rarity 5 or more.
                    if (cardDatas[i].rarity >= 5)
                    {
                        ss5Effect.AnimationPlay("star1_in", 1, -1, 0.0f, int.MaxValue, int.MaxValue);
                        ss5Effect.AnimationPause(true);
                    }
                    // Every card but the last plays its star exit and anime_6 before the next card
                    // is revealed; the last one stays on screen until EndAnimation fades to black.
                    if (i < cardNum - 1)
                    {
                        ss5Star.AnimationPlay(tmpstr + "_out", 1, -1, 0.0f, int.MaxValue, int.MaxValue);
                        ss5Cards[i].AnimationPlay("anime_6", 1, -1, 0.0f, int.MaxValue, int.MaxValue);
                        while (ss5Star.IsAnimationPlay() || ss5Cards[i].IsAnimationPlay())
                        {
                            yield return null;
                        }
                    }
                }
            }
        }
        // Clearing this lets Update end fast mode and restore a Time.timeScale of 1 on its next
        // run.
        isAnimationPlay = false;

        yield return StartCoroutine(EndAnimation());
    }

    /// <summary>
    /// ガチャ演出の終了処理
    /// </summary>
    /// <returns></returns>
    private IEnumerator EndAnimation()
    {
        // Reached at the end of PlayAnimation or from Skip; it fades to black the same way as the
        // opening fade.
        skip = false;
        fadeRander.color = new Color(0, 0, 0, 0);
        float time = 0;
        while(SHADE_TIME >= time)
        {
            fadeRander.color = new Color(0, 0, 0, GoEaseLinear.EaseNone(time, 0, 1, SHADE_TIME));
            time += Time.deltaTime;
            yield return null;
        }
		fadeRander.color = new Color(0, 0, 0, 1);
		// Objects are destroyed and the backdrop hidden only when animationBg is assigned.
		// Destroying ss5Cards[i] and cardObjs[i] in one loop relies on both arrays having the same
		// length.
		if(animationBg != null) 
		{
			Destroy (ss5Pack.gameObject);
			Destroy (ss5Bg.gameObject);
			Destroy (ss5Star.gameObject);
			Destroy (ss5Effect.gameObject);
			for (int i = 0; i < ss5Cards.Length; i++) 
			{
				Destroy (ss5Cards [i].gameObject);
				Destroy (cardObjs [i]);
			}
			animationBg.SetActive (false);
		}

       	// The callback runs once and is then cleared, so a later EndAnimation cannot call it
       	// again. The screen is still black at this point, and the 0.2 s wait comes only after a
       	// callback has run.
       	if (completeCallback != null)
       	{
           	completeCallback();
           	completeCallback = null;

			yield return new WaitForSeconds(0.2f);
        }
    }

    /// <summary>
    /// Lifts the black screen that EndAnimation leaves: alpha goes from 1 to 0 over SHADE_TIME,
    /// after which isPlay is cleared.
    /// </summary>
    public IEnumerator FadeIn()
    {
        float time = 0;
            while(SHADE_TIME >= time)
            {
                fadeRander.color = new Color(0, 0, 0, GoEaseLinear.EaseNone(time, 1, -1, SHADE_TIME));
                time += Time.deltaTime;
                yield return null;
            }
            fadeRander.color = new Color(0, 0, 0, 0);
            isPlay = false;
    }

    public bool isPlay;

    /// <summary>
    /// Touch state shared by Update and PlayAnimation, refreshed by TouchManage at the start of
    /// each Update.
    /// </summary>
    private bool lastTouch = false;
    private bool isTouch = false;
    private bool isTouchRepeat = false;
    private float touchRepeatCount = 0;
    /// <summary>
    /// isFast means fast mode is on. fastCanceler is set by PlayAnimation while it waits for the
    /// slide or a tap, and it both blocks and ends fast mode. isAnimationPlay is true from after
    /// the fade-in until the last card is shown.
    /// </summary>
    private bool isFast = false;
    private bool fastCanceler = false;
    private bool isAnimationPlay = false;

    /// <summary>
    /// Compares this frame's touch count with the last: isTouch is true only on the first frame of
    /// a touch, and isTouchRepeat on every later frame it stays down. touchRepeatCount sums
    /// deltaTime while the touch is held and resets to 0 on release; at 60 frames per second a hold
    /// reaches fastStartMargin 0.2 after about 12 repeat frames.
    /// </summary>
    private void TouchManage()
    {
        isTouch = !lastTouch && Input.touchCount > 0 ? true : false;
        isTouchRepeat = lastTouch && Input.touchCount > 0 ? true : false;
        lastTouch = Input.touchCount > 0 ? true : false;
        
        if(isTouchRepeat)
        {
            touchRepeatCount += Time.deltaTime;
        }
        else
        {
            touchRepeatCount = 0;
        }
    }

    /// <summary>
    /// These return the flags as TouchManage last set them; coroutines resumed by yield return null
    /// run after Update, so inside PlayAnimation they reflect this frame's touch state.
    /// </summary>
    private bool GetTouch()
    {
        return isTouch;
    }
    private bool GetTouchRepeat()
    {
        return isTouchRepeat;
    }
}
