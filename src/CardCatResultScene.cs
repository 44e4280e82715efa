/*
 * Plays the result presentation after a card merge, reading the server result that an earlier
 * scene left in GameWork.TempWork.m_CardCatResult. SceaneStart fills the parameter window with the
 * base card's before-merge level, experience gauge, stats, abilities and skill, then loads the
 * sprite animations and sounds, fades in and starts CardCatAnimation. From then on the state field
 * and Skip drive the sequence: Skip stops the tracked coroutine, moves state to the next stage and
 * starts that stage, and ShowParam and GageUp call Skip themselves when they finish. res_baseCard
 * holds the before values and res_newCard the after values that the gauge and text counters
 * animate toward; once state reaches END, one more Skip returns to the merge scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;

public class CardCatResultScene : MainSceneBase
{

    /// <summary>
    /// Stages in the order Skip steps through them. Skip's GAUGE_UP case calls Skip again at once,
    /// so PARAM_UP is passed straight through to END.
    /// </summary>
    private enum STATE
    {
        //猫アニメーション
        CAT_ANIMATION,
        //猫結果アニメーション
        RESULT_ANIMATION,
        //猫終了
        CAT_END,
        //ゲージが溜まるアニメーション
        GAUGE_UP,
        //パラメータアップアニメーション
        PARAM_UP,
        //終了
        END,
    }



    //ベースカードのユーザーカード
    List<T_UserCardRecord> rec_UserCard = null;
    //ベースカードのマスタ
    M_CardRecord rec_BaseMaster = null;
    /// <summary>
    /// Own user record, found through DB_T_UserData's m_indexMine; its id selects the user's cards
    /// in rec_UserCard.
    /// </summary>
    T_UserDataRecord rec_UserData = null;
    //合成結果(ベースカード)
    Dictionary<string, object> res_baseCard = null;
    //合成結果
    Dictionary<string, object> res_newCard = null;
    //割増後必要経験値
    List<int> need_exps = null;

    //1=大猫、0=小猫
    int res_bigCat = 0;

    //扱うもの
    public Transform paramWindow;
    /// <summary>
    /// UI card view of the base card, filled from the matching user card record in SceaneStart.
    /// </summary>
    public CardObject baseCardObject;

    /// <summary>
    /// The stage coroutine that Skip and onBackButton stop; Skip replaces it each time it starts a
    /// new stage.
    /// </summary>
    Coroutine runCoroutine;


    #region SS5用変数

    //とりあえず、アタッチしたカメラを使います。
    public Camera SS5_Camera;
    /// <summary>
    /// Parent of every sprite animation created here, and of the BG, SSMask and EndNavi children
    /// found by name.
    /// </summary>
    public Transform SS5_ViewRoot;

    //猫アニメ用
    SS5MYController baseCard;
    /// <summary>
    /// One entry per nonzero id in the result's mix_card_id array, in array order.
    /// </summary>
    MixCardObject[] mixCards;
    /// <summary>
    /// Instance of the same mix00 animation as baseCard with a different part removed, played while
    /// the material cards fade out.
    /// </summary>
    SS5MYController catEffect;

    //抽選結果用
    SS5MYController result;
    /// <summary>
    /// result and resultEffect are two separate instances of the mix_effect00 animation;
    /// ShowCatResult plays a different clip on each, chosen by res_bigCat.
    /// </summary>
    SS5MYController resultEffect;

    // レベルアップ用
    SSAControler ssaLevelUp;
    #endregion

    //ゲージ用のやーつです
    Image gaugeImg = null;
    //EXP表示用文字列
    TextDrumRoll nextExpTxt = null;

    //パラメータ表示用
    TextDrumRoll hpTxt, atkTxt, mpTxt, intTxt;

    //該当の色を変えるための数値
    Color updateColor = new Color(0.95f, 1f, 0f);


    //完了
    GameObject endNavi = null;

    /// <summary>
    /// Starts at CAT_ANIMATION; OnSkipButton and Skip read it to decide what the next stage is.
    /// </summary>
    STATE state = STATE.CAT_ANIMATION;

    protected override void SceaneAwake()
    {

    }

    /// <summary>
    /// Runs as the scene's start coroutine: it merges any returned user data, builds the
    /// before-merge display, creates every animation object and loads every sound before the
    /// fade-in, so later stages only play what already exists.
    /// </summary>
    protected override IEnumerator SceaneStart()
    {
        M_CardRecord rec_card = null;
        string cardSpriteName = "Dummy";
        List<int> selectId = new List<int>();
        state = STATE.CAT_ANIMATION;

        // The returned user data is added to DB_T_UserData before the lookup below, so the lookup
        // sees the values after the merge.
        if (GameWork.TempWork.m_CardCatResult.ContainsKey("user_data"))
        {
            var src = (System.Collections.Generic.Dictionary<string, object>)GameWork.TempWork.m_CardCatResult["user_data"];
            SingletonMonoBehaviour<DB_T_UserData>.Instance.Add(src);
        }

        //データ取得
        do
        {
            // Polls once per frame until the own user record can be read; nothing below runs until
            // it is found.
            rec_UserData = SingletonMonoBehaviour<DB_T_UserData>.Instance.Get((int)SingletonMonoBehaviour<DB_T_UserData>.Instance.m_indexMine);
            yield return 1;
        } while (rec_UserData == null);
        rec_UserCard = SingletonMonoBehaviour<DB_T_UserCard>.Instance.GetByGroup(rec_UserData.id);








        // The whole display block depends on the result dictionary; the camera, background and
        // animation setup after it runs either way.
        if (GameWork.TempWork.m_CardCatResult != null)
        {
            if (GameWork.TempWork.m_CardCatResult.ContainsKey("base_card") && GameWork.TempWork.m_CardCatResult.ContainsKey("new_card"))
            {
                res_baseCard = (System.Collections.Generic.Dictionary<string, object>)GameWork.TempWork.m_CardCatResult["base_card"];
                res_newCard = (System.Collections.Generic.Dictionary<string, object>)GameWork.TempWork.m_CardCatResult["new_card"];
                res_bigCat = System.Convert.ToInt32(GameWork.TempWork.m_CardCatResult["big_cat"]);

                need_exps = new List<int>();
                // need_exps stays empty when the server sends no level list; GageUp then uses 0 as
                // the requirement for every level after the first.
                if (GameWork.TempWork.m_CardCatResult["need_exp_level"] != null)
                {
                    var nlist = (List<object>)GameWork.TempWork.m_CardCatResult["need_exp_level"];
                    for (int i = 0; i < nlist.Count; i++)
                    {
                        need_exps.Add(System.Convert.ToInt32(nlist[i]));
                    }
                }


                //----- よく使う情報をローカルに -----
                T_UserCardRecord _rec_UserCard = null;
                // Finds the base card among the user's cards by the id in the result, and takes
                // its master record and card view from it.
                for (int i = 0; i < rec_UserCard.Count; i++)
                {
                    if (rec_UserCard[i].id == System.Convert.ToInt32(res_baseCard["id"]))
                    {
                        _rec_UserCard = rec_UserCard[i];
                        rec_BaseMaster = SingletonMonoBehaviour<DB_M_Card>.Instance.Get(rec_UserCard[i].card_id);

                        baseCardObject.SetUserData(rec_UserCard[i]);

                        //表示
                        StartCoroutine(baseCardObject.UpdateDisp());
                    }
                }

                //レベル
                int level = System.Convert.ToInt32(res_baseCard["level"]);
                // Shows the level from the result (the before-merge level), not the level stored
                // in the local record.
                paramWindow.FindChild("Level").GetComponent<Text>().text = _rec_UserCard.GetLevelString(false, level);

                //パラメータ
                hpTxt = paramWindow.FindChild("Param/Hp").GetComponent<TextDrumRoll>();
                // Each counter starts at the before-merge value; SetParam later compares against
                // these numbers to decide what changed.
                hpTxt.m_number = System.Convert.ToInt32(res_baseCard["prm_hp"]);
                atkTxt = paramWindow.FindChild("Param/Atk").GetComponent<TextDrumRoll>();
                atkTxt.m_number = System.Convert.ToInt32(res_baseCard["prm_atk"]);
                mpTxt = paramWindow.FindChild("Param/Mp").GetComponent<TextDrumRoll>();
                mpTxt.m_number = System.Convert.ToInt32(res_baseCard["prm_mp"]);
                intTxt = paramWindow.FindChild("Param/Int").GetComponent<TextDrumRoll>();
                intTxt.m_number = System.Convert.ToInt32(res_baseCard["prm_int"]);

                //アビリティ
                var abilityIDs = new int[4];
                abilityIDs[0] = System.Convert.ToInt32(res_baseCard["ability_id_1"]);
                abilityIDs[1] = System.Convert.ToInt32(res_baseCard["ability_id_2"]);
                abilityIDs[2] = System.Convert.ToInt32(res_baseCard["ability_id_3"]);
                abilityIDs[3] = System.Convert.ToInt32(res_baseCard["ability_id_4"]);

                //スキル
                int skill_id_1 = System.Convert.ToInt32(res_baseCard["skill_id_1"]);

                // colorChange is false here, so the initial texts are written without the
                // highlight color.
                SetAbility(abilityIDs, skill_id_1, false);




                //レベルゲージセット
                int needExp = System.Convert.ToInt32(res_baseCard["need_exp"]);
                int nowExp = System.Convert.ToInt32(res_baseCard["now_exp"]);

                gaugeImg = paramWindow.FindChild("GaugeAfter").GetComponent<Image>();
                // At the master's max level the gauge is shown empty; otherwise it is the fraction
                // of this level's exp already earned, e.g. 30 of 120 gives 0.25.
                if (System.Convert.ToInt32(res_baseCard["level"]) == rec_BaseMaster.max_level)
                {
                    gaugeImg.fillAmount = 0f;
                }
                else
                {
                    gaugeImg.fillAmount = (float)nowExp / (float)needExp;
                }

                // Exp still needed for the next level, clamped at 0; with 30 of 120 this shows 90.
                int lastExp = Mathf.Max(needExp - nowExp, 0);
                nextExpTxt = paramWindow.FindChild("NextExp").GetComponent<TextDrumRoll>(); ;
                nextExpTxt.m_number = lastExp;

                //素材カード
                int[] mixIds = (int[])GameWork.TempWork.m_CardCatResult["mix_card_id"];
                // Only positive ids are kept as material cards; zero entries are empty slots.
                for (int i = 0; i < mixIds.Length; i++)
                {
                    if (mixIds[i] > 0)
                    {
                        selectId.Add(mixIds[i]);
                    }
                }
                // The result is cleared so it cannot be read again; everything later stages need
                // is already copied into fields.
                GameWork.TempWork.m_CardCatResult = null;

                rec_card = SingletonMonoBehaviour<DB_M_Card>.Instance.Get(System.Convert.ToInt32(res_baseCard["card_id"]));
                int imgType = System.Convert.ToInt32(res_baseCard["image_number"]);
                // An image number of 0 or below falls back to image 1.
                if (imgType <= 0)
                {
                    imgType = 1;
                }
                cardSpriteName = rec_card.GetImageName(imgType);

                // The level-up animation is created now, placed at a fixed spot and hidden; GageUp
                // shows and plays it on each level gained.
                var ssaLoad = SingletonMonoBehaviour<SSAnimeMng>.Instance.LoadAsync("SpriteAnime/level_up0000");
                yield return StartCoroutine(ssaLoad);

                ssaLevelUp = SingletonMonoBehaviour<SSAnimeMng>.Instance.Instantiate((int)ssaLoad.Current, SS5_ViewRoot);
                ssaLevelUp.transform.localPosition = new Vector3(220, 104, 0);
                //隠す
                ssaLevelUp.gameObject.SetActive(false);


            }
        }
        // The animation camera keeps a 960x540 aspect and stays off until CardCatAnimation turns
        // it on, so nothing shows before the fade-in.
        SS5_Camera.rect = SingletonMonoBehaviour<GUICamera>.Instance.calcAspect(960f, 540f);
        SS5_Camera.enabled = false;


        {
            //WorldSpaceに変更
            Vector3 screenSize = new Vector3(Screen.width, Screen.height, 1f);
            // Camera-relative world position of the screen's top-right corner, compared below with
            // each sprite's bounds max to get the scale.
            Vector3 worldSize = SS5_Camera.ScreenToWorldPoint(screenSize) - SS5_Camera.transform.position;

            SpriteRenderer bg = SS5_ViewRoot.Find("BG").GetComponent<SpriteRenderer>();
            Vector3 spriteSize = bg.sprite.bounds.max;
            Vector3 scale = new Vector3(worldSize.x / spriteSize.x, worldSize.y / spriteSize.y, 1f);
            // The background scales uniformly by the larger ratio so it covers the whole screen
            // even when the screen aspect differs.
            bg.transform.localScale = Vector3.one * Mathf.Max(scale.x, scale.y);

            SpriteRenderer mask = SS5_ViewRoot.Find("SSMask").GetComponent<SpriteRenderer>();
            spriteSize = mask.sprite.bounds.max;
            // The mask is scaled per axis to match the screen exactly; its color is tweened later
            // to fade the scene in and out.
            mask.transform.localScale = new Vector3(worldSize.x / spriteSize.x, worldSize.y / spriteSize.y, 1f);

            endNavi = SS5_ViewRoot.Find("EndNavi").gameObject;
            endNavi.SetActive(false);

            var ssaLoad = SingletonMonoBehaviour<SSAnimeMng>.Instance.LoadAsync("SpriteAnime/mix00");
            yield return StartCoroutine(ssaLoad);

            // This one loaded animation index is shared by the base card, every material card and
            // the cat effect.
            int animIndex = (int)ssaLoad.Current;

            //カード接近アニメーション
            {
                SSAControler ssa = SingletonMonoBehaviour<SSAnimeMng>.Instance.Instantiate(animIndex, SS5_ViewRoot);
                baseCard = ssa.gameObject.AddComponent<SS5MYController>();
                baseCard.transform.localPosition = new Vector3(0, 100);

                // Removes parts from this instance so the base card shows only part of the shared
                // animation; catEffect removes a different part.
                Destroy(baseCard.transform.Find("part_2").gameObject);
                Destroy(baseCard.transform.Find("NewCell_2").gameObject);

                //スプライトを変更する
                ssaLoad = SingletonMonoBehaviour<SpriteMng>.Instance.LoadAsync("Sprite/Card/Card" + cardSpriteName);
                yield return StartCoroutine(ssaLoad);

                // Replaces texture slot 1 of the animation with the base card's sprite; an index
                // of -1 gives the dummy card.
                baseCard.ChangeTexture(1, LoadCardSprite((int)ssaLoad.Current).texture);
                baseCard.transform.FindChild("part_3/NewCell").localScale = new Vector3(0.82f, 0.82f, 0f);
            }

            mixCards = new MixCardObject[selectId.Count];
            // Material cards are set up one at a time, each waiting for its own Init before the
            // next starts.
            for (int i = 0; i < mixCards.Length; i++)
            {
                GameObject go = new GameObject();
                go.transform.SetParent(SS5_ViewRoot);
                mixCards[i] = go.AddComponent<MixCardObject>();
                yield return StartCoroutine(mixCards[i].Init(animIndex, selectId[i]));
            }

            {
                SSAControler ssa = SingletonMonoBehaviour<SSAnimeMng>.Instance.Instantiate(animIndex, SS5_ViewRoot);
                ssa.transform.localPosition = new Vector3(0f, -220, -1);
                catEffect = ssa.gameObject.AddComponent<SS5MYController>();
                Destroy(catEffect.transform.Find("part_3").gameObject);
                Destroy(catEffect.transform.Find("NewCell_2").gameObject);
            }

            ssaLoad = SingletonMonoBehaviour<SSAnimeMng>.Instance.LoadAsync("SpriteAnime/mix_effect00");
            yield return StartCoroutine(ssaLoad);
            // 結果演出関連
            {
                SSAControler ssa = SingletonMonoBehaviour<SSAnimeMng>.Instance.Instantiate((int)ssaLoad.Current, SS5_ViewRoot);
                resultEffect = ssa.gameObject.AddComponent<SS5MYController>();
            }
            {
                SSAControler ssa = SingletonMonoBehaviour<SSAnimeMng>.Instance.Instantiate((int)ssaLoad.Current, SS5_ViewRoot);
                result = ssa.gameObject.AddComponent<SS5MYController>();
            }

            yield return StartCoroutine(SoundManager.Instance.LoadSEAsync("0352"));
        }





        // BGM and every sound effect used by later stages are loaded before the fade-in so no
        // stage waits on a load.
        yield return StartCoroutine(SoundManager.Instance.PlayBGMAsync("MD26", false));

        yield return StartCoroutine(SoundManager.Instance.LoadSEAsync("0005"));
        yield return StartCoroutine(SoundManager.Instance.LoadSEAsync("0084"));
        yield return StartCoroutine(SoundManager.Instance.LoadSEAsync("0301"));
        yield return StartCoroutine(SoundManager.Instance.LoadSEAsync("0304"));
        yield return StartCoroutine(SoundManager.Instance.LoadSEAsync("0306"));
        yield return StartCoroutine(SoundManager.Instance.LoadSEAsync("0408"));
        yield return StartCoroutine(SoundManager.Instance.LoadSEAsync("3018"));
        yield return StartCoroutine(SoundManager.Instance.LoadSEAsync("4071"));
        yield return StartCoroutine(SoundManager.Instance.LoadSEAsync("0038"));
        yield return StartCoroutine(SoundManager.Instance.LoadSEAsync("0039"));

        yield return StartCoroutine(SoundManager.Instance.LoadSEAsync("0357"));

        m_fade.FadeIn(0.5f);
        yield return new WaitForSeconds(0.5f);
        // Stored so Skip can stop the cat sequence and jump ahead.
        runCoroutine = StartCoroutine(CardCatAnimation());


    }
    protected override void SceaneUpdate()
    {

    }
    protected override void SceaneOnDestroy()
    {
		// Clears the cached deck and card tables when the scene is destroyed.
		SingletonMonoBehaviour<DB_T_UserDeck>.Instance.AllRemove();
		SingletonMonoBehaviour<DB_T_UserCard>.Instance.AllRemove();
    }

    //戻るボタン
    public void onBackButton()
    {
        // Stops the running stage and hides the end prompt and level-up effect before the scene
        // change.
        if (runCoroutine != null)
            StopCoroutine(runCoroutine);
        endNavi.gameObject.SetActive(false);
        ssaLevelUp.gameObject.SetActive(false);

        SoundManager.Instance.PlaySE("0202");

        //強化状態を初期状態に戻す
        GameWork.CardSelect.ResetMulti();
        // The selection is reset before returning, so the merge scene starts with no material
        // cards chosen.
        ChangeScene(SCENE_INDEX.CardCatScene);
    }



    #region 猫系演出
    /// <summary>
    /// Plays the merge itself: the material cards circle and speed up, the cat effect plays with
    /// timed sounds, the base card moves to the center, then ShowCatResult runs alongside while the
    /// base card settles.
    /// </summary>
    IEnumerator CardCatAnimation()
    {
        SS5_Camera.enabled = true;

        baseCard.AnimationPlay("anime_3", 0);

        // Spreads the material cards' start frames over 100 frames; with 3 cards the offset is 33,
        // so they start at frames 0, 33 and 66.
        int offsetFrame = 100 / mixCards.Length;
        for (int i = 0; i < mixCards.Length; i++)
        {
            mixCards[i].AnimationPlay(offsetFrame * i);
        }


        {
            float fadeTime = 1f;

            SpriteRenderer mask = SS5_ViewRoot.Find("SSMask").GetComponent<SpriteRenderer>();
            // Fades the mask from its current color to transparent over one second, revealing the
            // scene.
            Go.to(mask, fadeTime, new GoTweenConfig().colorProp("color", new Color(0, 0, 0, 0)));
            yield return new WaitForSeconds(fadeTime);
        }

        float speed = 1f;
        // Speed climbs from 1 to 3 at 3 per second of frame time, with each step waiting about two
        // frames, so the cards speed up gradually.
        while (speed < 3f)
        {
            yield return new WaitForSeconds(Time.deltaTime * 2f);
            speed += Time.deltaTime * 3f;
            for (int i = 0; i < mixCards.Length; i++)
            {
                mixCards[i].SetSpeed(speed);
            }
        }

        SoundManager.Instance.PlaySE("4071");
        catEffect.AnimationPlay("anime_2", 1);
        yield return new WaitForSeconds(1f);

        float opacity = 1;
        // Fades the material cards out at 1.5 per second, about two thirds of a second from full
        // opacity, then hides them.
        while (opacity > 0)
        {
            opacity -= Time.deltaTime * 1.5f;
            for (int i = 0; i < mixCards.Length; i++)
            {
                mixCards[i].SetOpacity(opacity);
            }
            yield return null;
        }

        for (int i = 0; i < mixCards.Length; i++)
        {
            mixCards[i].gameObject.SetActive(false);
        }

        {
            // Each sound plays once when elapsed time passes its threshold, and its entry is set
            // to 0 to mark it played; sounds whose time comes after catEffect's animation ends
            // never play.
            float[] timeSePlay = new float[] { 0.5f, 1.3f, 2.1f, 3f };
            string[] seName = new string[] { "0304", "0301", "0039", "0038" };
            float time = 0f;
            while (catEffect.IsAnimationPlay())
            {
                for (int i = 0; i < timeSePlay.Length; i++)
                {
                    if (timeSePlay[i] != 0 && timeSePlay[i] < time)
                    {
                        SoundManager.Instance.PlaySE(seName[i]);
                        timeSePlay[i] = 0;
                    }
                }
                time += Time.deltaTime;
                yield return null;
            }
        }




        SoundManager.Instance.PlaySE("0306");
        baseCard.AnimationPlay("anime_4", 1);



        yield return new WaitForSeconds(0.5f);

        {
            float moveTime = 1.2f;
            // Moves the base card from its start position (0, 100) to the center over 1.2 seconds;
            // the sound plays 0.5 seconds in and the wait runs the full move time after that.
            Go.to(baseCard.transform, moveTime,
                new GoTweenConfig().localPosition(new Vector3(0, 0))
                );


            yield return new WaitForSeconds(0.5f);


            SoundManager.Instance.PlaySE("0357");

            yield return new WaitForSeconds(moveTime);

        }

        // The result animation starts alongside, while this coroutine waits for the base card's
        // clip to end.
        StartCoroutine(ShowCatResult());
        state = STATE.RESULT_ANIMATION;

        while (baseCard.IsAnimationPlay())
        {
            yield return null;
        }

        // Replays the clip with the same arguments Skip's CAT_ANIMATION case uses, so both paths
        // leave the base card in the same state.
        baseCard.AnimationPlay("anime_4", 0, 75, 1f, 75, int.MaxValue);


    }
    /// <summary>
    /// Shows the merge outcome and ends with the pulsing end prompt; it does not call Skip, so the
    /// next stage starts only from the skip button.
    /// </summary>
    IEnumerator ShowCatResult()
    {
        // res_bigCat 1 picks anime_2, any other value anime_1; the effect branch below follows the
        // same choice.
        result.AnimationPlay(res_bigCat == 1 ? "anime_2" : "anime_1", 1);
        yield return new WaitForSeconds(0.8f);

        if (res_bigCat == 1)
        {
            resultEffect.SetOpacity(0f);
            // For a big cat the effect starts fully transparent and fades in at 4 per second,
            // about a quarter of a second.
            resultEffect.AnimationPlay("anime_3", -1);

            SoundManager.Instance.PlaySE("0408");

            float opacity = 0;
            while (opacity < 1)
            {
                yield return null;

                opacity += Time.deltaTime * 4;
                resultEffect.SetOpacity(opacity);
            }
        }
        else
        {
            resultEffect.AnimationPlay("anime_4", 1);
            SoundManager.Instance.PlaySE("0005");

            while (resultEffect.IsAnimationPlay())
                yield return null;

            // For a small cat the effect plays once, then is restarted with frame arguments in the
            // same way as the base card at the end of CardCatAnimation.
            resultEffect.AnimationPlay("anime_4", 0, 33, 1f, 32, int.MaxValue);
        }

        while (result.IsAnimationPlay())
        {
            yield return null;
        }

        endNavi.SetActive(true);
        SpriteRenderer endNaviRenderer = endNavi.GetComponent<SpriteRenderer>();
        // The end prompt tweens to white and back without end (infinite ping-pong iterations)
        // until it is hidden.
        Go.to(endNaviRenderer, 1f,
            new GoTweenConfig().
            colorProp("color", Color.white)
            .setEaseType(GoEaseType.SineInOut)
            .setIterations(-1, GoLoopType.PingPong));
}
    #endregion

    #region 強化系演出
    /// <summary>
    /// Runs in CAT_END: fades to black, hides the merge stage objects behind the black, fades back
    /// and turns the mask off, then Skip moves to GAUGE_UP. OnSkipButton ignores CAT_END, so this
    /// fade cannot be cut short or doubled.
    /// </summary>
    IEnumerator ShowParam()
    {
        SpriteRenderer mask = SS5_ViewRoot.Find("SSMask").GetComponent<SpriteRenderer>();

        float fadeTime = 0.5f;
        //画面を暗転
        Go.to(mask, fadeTime, new GoTweenConfig().colorProp("color", new Color(0, 0, 0, 1)));
        yield return new WaitForSeconds(fadeTime);

        //表示物非表示
        baseCard.gameObject.SetActive(false);
        result.gameObject.SetActive(false);
        resultEffect.gameObject.SetActive(false);
        SS5_ViewRoot.Find("BG").gameObject.SetActive(false);
        endNavi.gameObject.SetActive(false);

        //表示戻す
        Go.to(mask, fadeTime, new GoTweenConfig().colorProp("color", new Color(0, 0, 0, 0)));
        yield return new WaitForSeconds(fadeTime);

        mask.gameObject.SetActive(false);

        Skip();


    }

    /// <summary>
    /// Fills the gauge once per level from the before level to the after level. Example: level 5 to
    /// 7 gives maxCount 3; passes 0 and 1 fill to full and each adds a level, pass 2 fills to the
    /// new card's now/need ratio.
    /// </summary>
    IEnumerator GageUp()
    {
        Text levelText = paramWindow.FindChild("Level").GetComponent<Text>();
        //レベル復元
        {
            int level = System.Convert.ToInt32(res_baseCard["level"]);
            int targetLevel = System.Convert.ToInt32(res_newCard["level"]);

            int maxCount = targetLevel - level + 1;

            int count = 0;

            // The first pass counts down from the exp the base card still needed, the same number
            // shown at the start.
            int needExp = Mathf.Max(0, System.Convert.ToInt32(res_baseCard["need_exp"]) - System.Convert.ToInt32(res_baseCard["now_exp"]));

            bool colorUpdate = false;

            while (count < maxCount)
            {
                float fillRateTarget = 1f;
                {
                    int expTarget = 0;

                    // Only the last pass stops short of full and counts down to the new card's
                    // remaining exp; earlier passes count down to 0.
                    if (level == targetLevel)
                    {
                        int nowExp = System.Convert.ToInt32(res_newCard["now_exp"]);
                        needExp = System.Convert.ToInt32(res_newCard["need_exp"]);
                        fillRateTarget = (float)nowExp / (float)needExp;
                        expTarget = Mathf.Max(0, needExp - nowExp);
                    }
                    if (count >= need_exps.Count)
                    {
                        needExp = 0;
                    }
                    else if (count != 0)
                    {
                        // Later passes take one level's requirement as the difference of
                        // consecutive need_exps entries; past the end of the list it is 0.
                        needExp = Mathf.Max(0, need_exps[count] - need_exps[count - 1]);
                    }
                    // Counts the next-exp text down from needExp to expTarget while the gauge
                    // tweens to its target over the same 0.1 seconds.
                    nextExpTxt.SetAnime(0.1f, 0, needExp, expTarget);
                    Go.to(gaugeImg, 0.1f, new GoTweenConfig().floatProp("fillAmount", fillRateTarget));
                    yield return new WaitForSeconds(0.1f);
                }


                count++;
                if (count != maxCount)
                {
                    //レベルアップ
                    level++;

                    SoundManager.Instance.PlaySE("0352");
                    levelText.text = level.ToString();

                    // The level text gets the highlight color on the first level gained only;
                    // later levels keep it.
                    if (!colorUpdate)
                    {
                        colorUpdate = true;
                        levelText.color = updateColor;
                    }


                    // The gauge empties for the next level and the level-up animation replays from
                    // the start each time.
                    gaugeImg.fillAmount = 0f;
                    ssaLevelUp.gameObject.SetActive(true);
                    ssaLevelUp.Play();
                }

                // Stops any fill tween still on the gauge before the next pass sets its own.
                Go.killAllTweensWithTarget(gaugeImg);
            }

        }

        yield return new WaitForSeconds(1f);

        // Hands off to Skip's GAUGE_UP case, which writes the final gauge and level values.
        Skip();
    }

    /// <summary>
    /// Animates the stat counters over 0.5 seconds and writes the after-merge abilities with
    /// highlighting, then calls Skip after the same time.
    /// </summary>
    IEnumerator ParamUp()
    {
        float time = 0.5f;
        SetParam(time);

        {
            //アビリティ
            var abilityIDs = new int[4];
            abilityIDs[0] = System.Convert.ToInt32(res_newCard["ability_id_1"]);
            abilityIDs[1] = System.Convert.ToInt32(res_newCard["ability_id_2"]);
            abilityIDs[2] = System.Convert.ToInt32(res_newCard["ability_id_3"]);
            abilityIDs[3] = System.Convert.ToInt32(res_newCard["ability_id_4"]);

            //スキル
            int skill_id_1 = System.Convert.ToInt32(res_newCard["skill_id_1"]);

            SetAbility(abilityIDs, skill_id_1, true);
        }



        yield return new WaitForSeconds(time);

        Skip();
    }
    #endregion

    /// <summary>
    /// In CAT_END, ShowParam's fade advances on its own, so presses are ignored there.
    /// </summary>
    public void OnSkipButton()
    {
        if (state != STATE.CAT_END)
        {
            Skip();
        }
    }


    /// <summary>
    /// Stops the tracked stage coroutine, then applies the current state's end values and starts
    /// the next stage; stages call it as well, so it serves both as skip and as normal advance.
    /// </summary>
    void Skip()
    {
        Debug.Log("Skip : " + state);
        if (runCoroutine != null)
        {
            StopCoroutine(runCoroutine);
            runCoroutine = null;
        }

        switch (state)
        {
            // Jumps past the cat sequence: hides material cards and cat effect, puts the base card
            // at the center in its settled clip, then starts the result animation as the tracked
            // coroutine.
            case STATE.CAT_ANIMATION:
                state = STATE.RESULT_ANIMATION;
                for (int i = 0; i < mixCards.Length; i++)
                {
                    mixCards[i].gameObject.SetActive(false);
                }
                catEffect.gameObject.SetActive(false);
                baseCard.AnimationPlay("anime_4", 0, 75, 1f, 75, int.MaxValue);
                baseCard.transform.localPosition = Vector3.zero;
                Go.killAllTweensWithTarget(baseCard);

                runCoroutine = StartCoroutine(ShowCatResult());
                break;

            case STATE.RESULT_ANIMATION:
                state = STATE.CAT_END;
                runCoroutine = StartCoroutine(ShowParam());
                break;
            case STATE.CAT_END:
                state = STATE.GAUGE_UP;
                runCoroutine = StartCoroutine(GageUp());
                break;
            case STATE.GAUGE_UP:
                state = STATE.PARAM_UP;

                {
                    // Sets gauge, next-exp text and level directly to the after-merge values,
                    // whether or not GageUp reached them.
                    int needExp = System.Convert.ToInt32(res_newCard["need_exp"]);
                    int nowExp = System.Convert.ToInt32(res_newCard["now_exp"]);

                    nextExpTxt.Compleate();
                    nextExpTxt.m_number = Mathf.Max(0, needExp - nowExp);

                    Go.killAllTweensWithTarget(gaugeImg);
                    gaugeImg.fillAmount = (float)nowExp / (float)needExp;

                    Text levelText = paramWindow.FindChild("Level").GetComponent<Text>();
                    int targetLevel = System.Convert.ToInt32(res_newCard["level"]);
                    // The max-level word is shown only when the card was already at max before the
                    // merge and is still at max.
                    if (targetLevel == rec_BaseMaster.max_level && System.Convert.ToInt32(res_baseCard["level"]) == rec_BaseMaster.max_level)
                    {
                        levelText.text = GameDefine.PECULIAR_WORD_LEVEL_MAX;
                    }
                    else
                    {
                        string expectTxt = targetLevel.ToString();
                        // The level is highlighted only when the shown text actually changes.
                        if (levelText.text != expectTxt)
                        {
                            levelText.text = expectTxt;
                            levelText.color = updateColor;
                        }
                    }

                }
                // Calls itself again so the PARAM_UP case runs at once; this path goes straight to
                // END without starting a stage coroutine.
                Skip();
                break;
            case STATE.PARAM_UP:
                state = STATE.END;

                //アビリティ
                {
                    var abilityIDs = new int[4];
                    abilityIDs[0] = System.Convert.ToInt32(res_newCard["ability_id_1"]);
                    abilityIDs[1] = System.Convert.ToInt32(res_newCard["ability_id_2"]);
                    abilityIDs[2] = System.Convert.ToInt32(res_newCard["ability_id_3"]);
                    abilityIDs[3] = System.Convert.ToInt32(res_newCard["ability_id_4"]);

                    //スキル
                    int skill_id_1 = System.Convert.ToInt32(res_newCard["skill_id_1"]);

                    SetAbility(abilityIDs, skill_id_1, true);
                }
                // Without an animation time SetParam writes the final stats at once.
                SetParam();

                endNavi.gameObject.SetActive(true);
                break;
            case STATE.END:
                // From END one more skip leaves the scene.
                onBackButton();
                break;

        }
    }

    Sprite LoadCardSprite(int dataIndex)
    {

        // -1 gives the dummy card sprite; any other value is the index of a sprite already loaded
        // by SpriteMng.
        if (dataIndex == -1)
        {
            return SingletonMonoBehaviour<SpriteMng>.Instance.GetLoad("Sprite/Card/Dummy/CardDummy");
        }
        else
        {
            return SingletonMonoBehaviour<SpriteMng>.Instance.GetData(dataIndex);
        }
    }




    /// <summary>
    /// For each of HP, ATK, MP and INT, a counter that differs from the after-merge value is
    /// changed and tinted; equal ones keep their color. With animTime &gt; 0 it rolls from the
    /// shown number, e.g. 1200 to 1350 over 0.5 seconds, otherwise it is set at once.
    /// </summary>
    void SetParam(float animTime = 0f)
    {
        int res = System.Convert.ToInt32(res_newCard["prm_hp"]);
        if ((int)hpTxt.m_number != res)
        {
            if (animTime > 0)
            {
                hpTxt.SetAnime(animTime, 0, (int)hpTxt.m_number, res);
            }
            else
            {
                hpTxt.m_number = res;
            }
            hpTxt.m_textNum.color = updateColor;
        }
        res = System.Convert.ToInt32(res_newCard["prm_atk"]);
        if ((int)atkTxt.m_number != res)
        {
            if (animTime > 0)
            {
                atkTxt.SetAnime(animTime, 0, (int)atkTxt.m_number, res);
            }
            else
            {
                atkTxt.m_number = res;
            }
            atkTxt.m_textNum.color = updateColor;
        }
        res = System.Convert.ToInt32(res_newCard["prm_mp"]);
        if ((int)mpTxt.m_number != res)
        {
            if (animTime > 0)
            {
                mpTxt.SetAnime(animTime, 0, (int)mpTxt.m_number, res);
            }
            else
            {
                mpTxt.m_number = res;
            }
            mpTxt.m_textNum.color = updateColor;
        }
        res = System.Convert.ToInt32(res_newCard["prm_int"]);
        if ((int)intTxt.m_number != res)
        {
            if (animTime > 0)
            {
                intTxt.SetAnime(animTime, 0, (int)intTxt.m_number, res);
            }
            else
            {
                intTxt.m_number = res;
            }
            intTxt.m_textNum.color = updateColor;
        }
    }

    /// <summary>
    /// Fills the four ability slots and the single skill slot by object name, e.g. Param/Ability2
    /// and Param/AbilityLv2 for index 1. An id of 0 shows the placeholder name and an empty level.
    /// </summary>
    void SetAbility(int[] abilityIDs, int skillID, bool colorChange)
    {
        for (int i = 0; i < abilityIDs.Length; i++)
        {
            var objname = (i + 1).ToString();
            Text abilityLvText = paramWindow.FindChild("Param/AbilityLv" + objname).GetComponent<Text>();
            if (abilityIDs[i] != 0)
            {
                M_AbilityRecord abiRec = SingletonMonoBehaviour<DB_M_Ability>.Instance.Get(abilityIDs[i]);
                Text nameTxt = paramWindow.FindChild("Param/Ability" + (i + 1).ToString()).GetComponent<Text>();
                nameTxt.text = abiRec.name;
                // A record with no next ability is at max and shows the max word instead of its
                // level.
                bool isMax = abiRec.next_ability_id == 0;
                string expectTxt = isMax ? GameDefine.PECULIAR_WORD_LEVEL_MAX : abiRec.level.ToString();

                // Text is written only when it changes, and max-level entries are never
                // highlighted, so only real level gains get the color when colorChange is true.
                if (abilityLvText.text != expectTxt)
                {
                    abilityLvText.text = expectTxt;
                    if (!isMax && colorChange)
                        abilityLvText.color = updateColor;
                }

            }
            else
            {
                Text nameTxt = paramWindow.FindChild("Param/Ability" + (i + 1).ToString()).GetComponent<Text>();
                nameTxt.text = "なし";
                abilityLvText.text = string.Empty;
            }
        }



        Text skillLvText = paramWindow.FindChild("Param/SkillLv1").GetComponent<Text>();


        if (skillID != 0)
        {
            M_SkillRecord skillRec = SingletonMonoBehaviour<DB_M_Skill>.Instance.Get(skillID);
            Text nameTxt = paramWindow.FindChild("Param/Skill1").GetComponent<Text>();
            nameTxt.text = skillRec.name;
            // The skill uses the same rules as the abilities, with next_skill 0 meaning max level.
            bool isMax = skillRec.next_skill == 0;
            string expectTxt = isMax ? GameDefine.PECULIAR_WORD_LEVEL_MAX : skillRec.level.ToString();
            if (skillLvText.text != expectTxt)
            {
                skillLvText.text = expectTxt;
                if (!isMax && colorChange)
                    skillLvText.color = updateColor;
            }
        }
        else
        {
            Text nameTxt = paramWindow.FindChild("Param/Skill1").GetComponent<Text>();
            // No skill shows the placeholder name and an empty level.
            nameTxt.text = "なし";
            skillLvText.text = string.Empty;
        }
    }
}
