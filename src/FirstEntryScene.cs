/*
 * Runs a new player's first-run flow as a frame-polled state machine: terms agreement, name entry,
 * the tutorial data download, a short monologue, then a move to the scene that the stored tutorial
 * progress selects. SceaneStart reads tutorial progress once to pick the starting state and
 * m_nextScene. SceaneUpdate then acts on m_state each frame, while dialogs, server requests and
 * tweens finish asynchronously and move m_state forward from their callbacks. WAIT is the parking
 * state while such a callback is pending, and EXIT makes each update call ChangeScene with
 * m_nextScene. Every failed tutorial-state update in this scene routes to the title scene.
 */
using UnityEngine;
using System.Collections;
using Ionic.Zip;
using System;

public class FirstEntryScene : MainSceneBase
{
    //-----------------------------
    /** ステートIndex. */
    private enum SCENE_STATE
    {
        NONE = 0,
        /// <summary>
        /// Terms-of-service panel is showing; each update polls which button was clicked.
        /// </summary>
        AGREEMENT,
        NAME_ENTRY,         //!< 名前入力初期処理.
        NAME_ENTRY_WAIT,     //!< 名前入力Play.
        DOWNLOAD,
        DOWNLOAD_ING,
        /// <summary>
        /// Idle state: update does nothing while a dialog, request, tween or loading callback is
        /// pending, and that callback sets the next state.
        /// </summary>
        WAIT,
        /// <summary>
        /// Update calls ChangeScene with m_nextScene on every frame spent in this state.
        /// </summary>
        EXIT,
        //
        NUM
    };
    /// <summary>
    /// Current step. It is written both by SceaneUpdate and by asynchronous callbacks from dialogs,
    /// requests and tweens.
    /// </summary>
    private SCENE_STATE m_state;
    /// <summary>
    /// Destination used on EXIT. It defaults to DownLoadScene in SceaneAwake, is overwritten by the
    /// tutorial-progress checks in SceaneStart and by the download path, and FaildUpdateTutoState
    /// points it at TitleScene.
    /// </summary>
    private SCENE_INDEX m_nextScene;

    /// <summary>
    /// Runs the tutorial data download; UpdateDownload polls it for completion and progress counts.
    /// </summary>
    WWW_ResUpdate m_wwwResUpdate;
    /// <summary>
    /// One request object shared by the name request and by every tutorial-state update made in
    /// this scene.
    /// </summary>
    WWW_Array m_wwwArray;

    private GameObject m_gobjDlUI;      //!< ダウンロード画面.
    private DownLoadingInfo download;

    private Transform m_agreement;

    private Transform m_textWindow; // 利用規約

    private GameObject m_Monolog;
    private UnityEngine.UI.Text m_textMonolog;

    private GameObject m_gobjOverUI;

    /// <summary>
    /// True while DefaultLoading is preloading assets. Together with m_isMonoLog it makes the scene
    /// exit only after both the preload and the monologue's server update are done; whichever
    /// finishes last sets EXIT.
    /// </summary>
    private bool m_isLoadingTutoCache = false;
    /// <summary>
    /// True from download completion until the tutorial update that follows the monologue succeeds.
    /// </summary>
    private bool m_isMonoLog = false;

    //-----------------------------
    protected override void SceaneAwake()
    {
        // Fallback destination, used if no tutorial check in SceaneStart changes it.
        m_nextScene = SCENE_INDEX.DownLoadScene;

        m_wwwResUpdate = this.gameObject.AddComponent<WWW_ResUpdate>();
        m_wwwArray = this.gameObject.AddComponent<WWW_Array>();

        m_gobjDlUI = GameObject.Find("DownLoading");
        download = m_gobjDlUI.GetComponent<DownLoadingInfo>();

        m_agreement = GameObject.Find("Agreement").GetComponent<RectTransform>();

        m_textWindow = GameObject.Find("TextWindow").GetComponent<RectTransform>();
        m_textWindow.gameObject.SetActive(false);

        m_Monolog = GameObject.Find("Monolog");
        m_textMonolog = GameObject.Find("Monolog/Text").GetComponent<UnityEngine.UI.Text>();
        m_Monolog.SetActive(false);

        m_gobjOverUI = GameObject.Find("OverUI");

        // The download screen and agreement panel stay hidden until SceaneStart or
        // SetStateDownload shows them.
        m_gobjDlUI.SetActive(false);
        m_agreement.gameObject.SetActive(false);
    }

    //-----------------------------
    protected override IEnumerator SceaneStart()
    {
        // EXIT is the default: if no check below assigns another state, the first update changes
        // straight to m_nextScene.
        m_state = SCENE_STATE.EXIT;

        // マスター更新チェック処理.
        WWW_MasterUpdate wwwMasterUpdate = this.gameObject.AddComponent<WWW_MasterUpdate>();
        // Waits for the master update check to finish before any tutorial progress is read below.
        yield return StartCoroutine(SingletonMonoBehaviour<WWW_MasterUpdate>.Instance.CheckUpdate());

        if (GameWork.PlayerData.IsTutoExec(TUTO_STATE.AGREEMENT))
        {
            // 利用規約.
            WWW www = new WWW(GameDefine.URL_DOMAIN + "/res/Agreement01.txt");
            // The terms text is fetched from the server and written into the text window before
            // the agreement panel appears, so BtnCheck can show it later.
            yield return www;
            m_textWindow.gameObject.SetActive(true);
            m_textWindow.Find("Scroll View/Viewport/Content/Text").GetComponent<UnityEngine.UI.Text>().text = www.text;
            m_textWindow.gameObject.SetActive(false);

            m_agreement.gameObject.SetActive(true);
            // The agreement panel pops in by scaling from 0 to 1 over 0.1 s.
            m_agreement.localScale = new Vector3(0, 0, 0);
            Go.to(m_agreement, 0.1f, new GoTweenConfig().scale(new Vector3(1, 1, 1)));
            m_state = SCENE_STATE.AGREEMENT;
        }

        // The checks below run in order and are not exclusive. When more than one holds, the later
        // one's m_nextScene and quest settings win, and NAME_ENTRY, DATA_DL_TUTO and DATA_DL also
        // change m_state.
        if (GameWork.PlayerData.IsTutoExec(TUTO_STATE.NAME_ENTRY))
        {
            SetStateNameEntry();
        }
        if (GameWork.PlayerData.IsTutoExec(TUTO_STATE.DATA_DL_TUTO))
        {
            SetStateDownload();
        }
        if (GameWork.PlayerData.IsTutoExec(TUTO_STATE.PROLOG_ADV_1))
        {
            // Prologue steps go through QuestAdvScene. m_questAdvNextScene says where to go after
            // it: back here after parts 1 and 2, and on to BattleMainTuto after part 3.
            m_nextScene = SCENE_INDEX.QuestAdvScene;
            GameWork.TempWork.m_questAdvNextScene = SCENE_INDEX.FirstEntryScene;
            GameWork.TempWork.m_questAdvID = 1;
            GameWork.BattleWork.m_questType = "normal";
        }
        if (GameWork.PlayerData.IsTutoExec(TUTO_STATE.PROLOG_ADV_2))
        {
            m_nextScene = SCENE_INDEX.QuestAdvScene;
            GameWork.TempWork.m_questAdvNextScene = SCENE_INDEX.FirstEntryScene;
            GameWork.TempWork.m_questAdvID = 2;
            GameWork.BattleWork.m_questType = "normal";
        }
        if (GameWork.PlayerData.IsTutoExec(TUTO_STATE.PROLOG_ADV_3))
        {
            m_nextScene = SCENE_INDEX.QuestAdvScene;
            GameWork.TempWork.m_questAdvNextScene = SCENE_INDEX.BattleMainTuto;
            GameWork.TempWork.m_questAdvID = 3;
            GameWork.BattleWork.m_questType = "normal";
        }

        if (GameWork.PlayerData.IsTutoExec(TUTO_STATE.BATTLE_START_01))
        {
            m_nextScene = SCENE_INDEX.BattleMainTuto;
        }
        if (GameWork.PlayerData.IsTutoExec(TUTO_STATE.DECK_01))
        {
            m_nextScene = SCENE_INDEX.DeckSceneTuto;
        }
        if (GameWork.PlayerData.IsTutoExec(TUTO_STATE.QUEST_01))
        {
            m_nextScene = SCENE_INDEX.QuestScene;
        }
        if (GameWork.PlayerData.IsTutoExec(TUTO_STATE.BATTLE_11))
        {
            m_nextScene = SCENE_INDEX.BattleMain;
        }
        if (GameWork.PlayerData.IsTutoExec(TUTO_STATE.END_ADV_1))
        {
            m_nextScene = SCENE_INDEX.QuestAdvScene;
            GameWork.TempWork.m_questAdvNextScene = SCENE_INDEX.FirstEntryScene;
            GameWork.TempWork.m_questAdvID = 4;
            GameWork.BattleWork.m_questType = "normal";
        }
        if (GameWork.PlayerData.IsTutoExec(TUTO_STATE.GACHA))
        {
            m_nextScene = SCENE_INDEX.GachaScene;
        }
        if (GameWork.PlayerData.IsTutoExec(TUTO_STATE.END_ADV_2))
        {
            m_nextScene = SCENE_INDEX.QuestAdvScene;
            GameWork.TempWork.m_questAdvNextScene = SCENE_INDEX.FirstEntryScene;
            GameWork.TempWork.m_questAdvID = 5;
            GameWork.BattleWork.m_questType = "normal";
        }

        // The state stays WAIT until the player closes the notice; the callback then exits to
        // DownLoadScene.
        if (GameWork.PlayerData.IsTutoExec(TUTO_STATE.DATA_DL))
        {
            m_state = SCENE_STATE.WAIT;
            SingletonMonoBehaviour<DialogManager>.Instance.Normal(GameObject.Find("OverUI"), "これから追加のデータをダウンロードします。\n電波の届きやすいところで通信を行ってください。\n通信状況により、お時間が掛かる場合があります。", () =>
            {
                m_state = SCENE_STATE.EXIT;
                m_nextScene = SCENE_INDEX.DownLoadScene;
            });
        }

        // パターン確定している場合.
        if (m_state == SCENE_STATE.EXIT)
        {
            m_autoFadeIn = false;
        }

        yield return null;
    }

    //-----------------------------
    protected override void SceaneUpdate()
    {
        switch (m_state)
        {
            case SCENE_STATE.AGREEMENT:
                {
                    string clickName = SingletonMonoBehaviour<UIEventCtr>.Instance.GetClickName();

                    // Accepting saves NAME_ENTRY as the tutorial state on the server. Only after
                    // that succeeds does the panel scale out and name entry start; a failure sends
                    // the player to the title.
                    if (clickName == "BtnYes")
                    {
                        // 更新しつつ、次のシーンに飛ぶ.
                        StartCoroutine(SingletonMonoBehaviour<DB_T_UserData>.Instance.UpdateTutoState(m_wwwArray, TUTO_STATE.NAME_ENTRY
                        , () =>
                        {
                            Go.to(m_agreement, 0.1f, new GoTweenConfig().scale(new Vector3(0, 0, 0)).onComplete((goTween) =>
                            {
                                SetStateNameEntry();
                            }));
                        }
                        , FaildUpdateTutoState));
                        // Switching to WAIT at once stops further agreement clicks from being
                        // handled while the request runs.
                        m_state = SCENE_STATE.WAIT;

                        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0202", false, 0);
                    }
                    if (clickName == "BtnNo")
                    {
                        // Declining only shows a notice. Closing it calls FaildUpdateTutoState,
                        // which leaves for the title scene.
                        SingletonMonoBehaviour<DialogManager>.Instance.Normal(m_gobjOverUI, "「限界凸騎 モンスターモンピース NAKED」を\nプレイするには利用規約の同意が必要です。", FaildUpdateTutoState);
                    }
                    if (clickName == "BtnCheck")
                    {
                        // Opens the full terms text loaded in SceaneStart; Close hides it again.
                        m_textWindow.gameObject.SetActive(true);
                        SingletonMonoBehaviour<UIEventCtr>.Instance.RefLesh();

                        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0202", false, 0);
                    }
                    if (clickName == "Close")
                    {
                        m_textWindow.gameObject.SetActive(false);

                        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0203", false, 0);
                    }
                }
                break;
            // The name dialog is open. Its submit callback changes the state, so nothing is polled
            // here.
            case SCENE_STATE.NAME_ENTRY:
            
            break;

            case SCENE_STATE.NAME_ENTRY_WAIT:
                UpdateNameEntryWait();
                break;

            case SCENE_STATE.DOWNLOAD:
                UpdateDownload();
                break;

            case SCENE_STATE.WAIT:
                break;

            case SCENE_STATE.EXIT:
                ChangeScene(m_nextScene);
                break;
        }

    }


    //-----------------------------
    protected override void SceaneOnDestroy()
    {
    }

    //-----------------------------
    protected override void SceaneOnGUI()
    {
    }

    //==================================================================================================================
    //----------------------------------
    private void SetStateNameEntry()
    {
        // The dialog returns at once and the state becomes NAME_ENTRY below. The submit callback,
        // which receives the entered text as code, moves the flow on later.
        SingletonMonoBehaviour<DialogManager>.Instance.InputNoClose(m_gobjOverUI, "ゲームで使用する名前を\n入力してください", "※10文字以内で入力してください。\n※名前は後から変更することもできます。", string.Empty, (code) =>
        {
            this.m_state = SCENE_STATE.NAME_ENTRY_WAIT;

            // The entered name is sent as the field "name" to user/set_name. The completion
            // callback is registered before Access starts the request.
            this.m_wwwArray.AddField("name", code);

            this.m_wwwArray.SetCallBackOnCompleate(() =>
            {
                string res = string.Empty;
                // The response carries "status" and "res". On OK, res is the name as the server
                // stored it and is copied into the local user record; otherwise res is an error
                // code.
                if (this.m_wwwArray.m_Dict["status"].ToString() == "OK")
                {
                    res = this.m_wwwArray.m_Dict["res"].ToString();
                    SingletonMonoBehaviour<DB_T_UserData>.Instance.Get(SingletonMonoBehaviour<DB_T_UserData>.Instance.m_indexMine).name = res;
                    // DATA_DL_TUTO is recorded only once the name is saved, and the download
                    // notice appears only after that update succeeds.
                    StartCoroutine(SingletonMonoBehaviour<DB_T_UserData>.Instance.UpdateTutoState(m_wwwArray, TUTO_STATE.DATA_DL_TUTO, () =>
                    {
                        SetStateDownload();
                    }, FaildUpdateTutoState));
                    this.m_state = SCENE_STATE.WAIT;
                }
                else
                {
                    int errResult = Convert.ToInt32(this.m_wwwArray.m_Dict["res"]);
                    // 10001 ends the scene via EXIT with the current m_nextScene. 20001 (a
                    // disallowed word) and 20002 (an empty name) reopen the name dialog by calling
                    // this method again.
                    switch (errResult)
                    {
                        case 10001:
                            {
                                SingletonMonoBehaviour<DialogManager>.Instance.Normal(GameObject.Find("OverUI"), "予期せぬエラーが発生しました", () =>
                                {
                                    m_state = SCENE_STATE.EXIT;
                                });
                            }
                            break;

                        case 20001:
                            {
                                SingletonMonoBehaviour<DialogManager>.Instance.Normal(GameObject.Find("OverUI"), "使用できない単語が含まれています", () =>
                                {
                                    SetStateNameEntry();
                                });
                            }
                            break;

                        case 20002:
                            {
                                SingletonMonoBehaviour<DialogManager>.Instance.Normal(GameObject.Find("OverUI"), "名前を入力してください", () =>
                                {
                                    SetStateNameEntry();
                                });

                            }
                            break;
                    }
                }
            });

            StartCoroutine(this.m_wwwArray.Access(GameDefine.URL_DOMAIN_API + "user/set_name", true));

        }, 10);

        this.m_state = SCENE_STATE.NAME_ENTRY;
    }

    //----------------------------------
    private void UpdateNameEntryWait()
    {
    }

    //----------------------------------
    private void SetStateDownload()
    {
        // WAIT keeps update idle until the player closes the notice.
        m_state = SCENE_STATE.WAIT;
        SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM("MD24");
        SingletonMonoBehaviour<DialogManager>.Instance.Normal(GameObject.Find("OverUI"), "これよりデータのダウンロードを行います。\n電波の届きやすいところで通信を行ってください。\n通信状況により、お時間が掛かる場合があります。", () =>
        {
            // The file-loading thread is stopped during the download and restarted in
            // UpdateDownload once the download completes.
            SingletonMonoBehaviour<FileLoadThread>.Instance.ThreadStop();
            m_state = SCENE_STATE.DOWNLOAD;
            m_gobjDlUI.SetActive(true);
            download.Init();
            // BGM is turned down here and brought back with FadeVolumeBGM(1.0f, 0.5f) after the
            // download.
            SingletonMonoBehaviour<SoundManager>.Instance.FadeVolumeBGM(0.2f, 0.5f);
            // The coroutine runs on its own; in state DOWNLOAD, UpdateDownload polls IsDLComp each
            // frame.
            StartCoroutine(m_wwwResUpdate.DownLoadTutorial());
        });
    }

    //----------------------------------
    private void UpdateDownload()
    {
        // On completion, the monologue waits behind a dialog while the asset preload starts
        // immediately. The scene exits once both have finished.
        if (m_wwwResUpdate.IsDLComp() == true)
        {
            m_gobjDlUI.SetActive(false);
            SingletonMonoBehaviour<SoundManager>.Instance.StopBGM(0.01f);
            SingletonMonoBehaviour<SoundManager>.Instance.FadeVolumeBGM(1.0f, 0.5f);

            SingletonMonoBehaviour<DialogManager>.Instance.Normal(GameObject.Find("OverUI"), "ダウンロードが完了しました。", () =>
            {
                m_Monolog.SetActive(true);
                // The first line starts transparent so that the chain's first tween fades it in.
                m_textMonolog.color = Color.clear;
                m_textMonolog.text = "人間とモンスター娘が共存する世界「ヤファニール」";

                // Timeline: 3 s hidden, 0.5 s fade in, 3 s shown and 0.5 s fade out. Each later
                // line then takes 0.7 + 0.5 + 3 + 0.5 = 4.7 s, so the four lines span 7 + 3 × 4.7
                // = 21.1 s before the server update.
                GoTweenChain chain = new GoTweenChain();
                float showTime  = 3.0f;
                float fadeTime  = 0.7f;
                chain.appendDelay(showTime);
                chain.append(new GoTween(m_textMonolog, 0.5f, new GoTweenConfig().colorProp("color", Color.white)));
                chain.appendDelay(showTime);
                // The text is swapped in the fade-out's completion callback, while the line is
                // fully transparent, so the change is not seen.
                chain.append(new GoTween(m_textMonolog, 0.5f, new GoTweenConfig().colorProp("color", Color.clear), (tween) =>
                {
                    m_textMonolog.text = "創造神の策略により崩壊しかけた世界は、";
                }));
                chain.appendDelay(fadeTime);
                chain.append(new GoTween(m_textMonolog, 0.5f, new GoTweenConfig().colorProp("color", Color.white)));
                chain.appendDelay(showTime);
                chain.append(new GoTween(m_textMonolog, 0.5f, new GoTweenConfig().colorProp("color", Color.clear), (tween) =>
                {
                    m_textMonolog.text = "自らが創造した人間とモンスター娘の手により守られた";
                }));
                chain.appendDelay(fadeTime);
                chain.append(new GoTween(m_textMonolog, 0.5f, new GoTweenConfig().colorProp("color", Color.white)));
                chain.appendDelay(showTime);
                chain.append(new GoTween(m_textMonolog, 0.5f, new GoTweenConfig().colorProp("color", Color.clear), (tween) =>
                {
                    m_textMonolog.text = "しかし、世界に残された傷痕は深かった……";
                }));
                chain.appendDelay(fadeTime);
                chain.append(new GoTween(m_textMonolog, 0.5f, new GoTweenConfig().colorProp("color", Color.white)));
                chain.appendDelay(showTime);
                // After the last line fades, PROLOG_ADV_1 is saved. EXIT is set here only if
                // DefaultLoading has already finished; otherwise DefaultLoading sets it.
                chain.append(new GoTween(m_textMonolog, 0.5f, new GoTweenConfig().colorProp("color", Color.clear), (tween) =>
                {
                    //通信
                    StartCoroutine(SingletonMonoBehaviour<DB_T_UserData>.Instance.UpdateTutoState(m_wwwArray, TUTO_STATE.PROLOG_ADV_1, () =>
                    {
                        m_isMonoLog = false;
                        // ロード
                        if (!m_isLoadingTutoCache)
                        {
                            m_state = SCENE_STATE.EXIT;
                        }
                    }, FaildUpdateTutoState));
                }));

                chain.play();
            });

            // This is set before DefaultLoading starts. If the preload finishes first, it leaves
            // the exit to the monologue callback.
            m_isMonoLog = true;
            // Destination after the monologue: prologue part 1 in QuestAdvScene, which returns
            // here afterwards.
            m_nextScene = SCENE_INDEX.QuestAdvScene;
            GameWork.TempWork.m_questAdvNextScene = SCENE_INDEX.FirstEntryScene;
            GameWork.TempWork.m_questAdvID = 1;
            GameWork.BattleWork.m_questType = "normal";
            // スレッド再生成
            SingletonMonoBehaviour<FileLoadThread>.Instance.ThreadStart();

            StartCoroutine(DefaultLoading());
            // WAIT holds until the dialog, monologue and preload callbacks decide the exit.
            m_state = SCENE_STATE.WAIT;
        }
        else
        {
            // The gauge fraction is loaded/max; for example, 30 of 120 gives 0.25. It is skipped
            // while max is 0, so no division by zero produces a non-finite value.
            if(m_wwwResUpdate.GetDownloadMax() > 0) {
                // ダウンロード量からゲージ量を計算.
                float gagePer = (float)m_wwwResUpdate.GetLoadedCount() / (float)m_wwwResUpdate.GetDownloadMax();
                download.UpdateGauge(gagePer);
            }
           
        }
    }

    /// <summary>
    /// Shared failure path: any failed tutorial-state update here, and closing the decline notice,
    /// leave for the title scene.
    /// </summary>
    private void FaildUpdateTutoState() {
        this.m_state = SCENE_STATE.EXIT;
        this.m_nextScene = SCENE_INDEX.TitleScene;
    }


        //----------------------------------
    private IEnumerator DefaultLoading()
    {
        // Marks the preload as running; the monologue callback checks this flag before exiting.
        m_isLoadingTutoCache = true;
        SingletonMonoBehaviour<LoadingIcon>.Instance.Open();
        for (int i = 0; i < 8; ++i)
        {
            // {0:D3} zero-pads the number, so i = 0 gives ch001_000 and i = 7 gives ch008_000.
            // Each character also loads its _r variant.
            string tag = string.Format("Model/Char/ch{0:D3}_000", i + 1);
            // Each load is awaited in turn, so assets load one after another.
            yield return StartCoroutine(SingletonMonoBehaviour<GameObjMng>.Instance.LoadAsync(tag, null, 1100));
            tag = string.Format("Model/Char/ch{0:D3}_000_r", i + 1);
            yield return StartCoroutine(SingletonMonoBehaviour<GameObjMng>.Instance.LoadAsync(tag, null, 1100));
        }

        // エフェクト指定もの.
        yield return StartCoroutine(SingletonMonoBehaviour<SSAnimeMng>.Instance.LoadAsync("SpriteAnime/" + "effect0000", null, 1100)); 
        yield return StartCoroutine(SingletonMonoBehaviour<SSAnimeMng>.Instance.LoadAsync("SpriteAnime/" + "effect0001", null, 1100));
        yield return StartCoroutine(SingletonMonoBehaviour<SSAnimeMng>.Instance.LoadAsync("SpriteAnime/" + "effect0002", null, 1100)); 
        yield return StartCoroutine(SingletonMonoBehaviour<SSAnimeMng>.Instance.LoadAsync("SpriteAnime/" + "effect0003", null, 1100));
        yield return StartCoroutine(SingletonMonoBehaviour<SSAnimeMng>.Instance.LoadAsync("SpriteAnime/" + "effect0004", null, 1100));  
        yield return StartCoroutine(SingletonMonoBehaviour<SSAnimeMng>.Instance.LoadAsync("SpriteAnime/" + "effect0005", null, 1100)); 
        yield return StartCoroutine(SingletonMonoBehaviour<SSAnimeMng>.Instance.LoadAsync("SpriteAnime/" + "effect0007", null, 1100)); 

        // マップ＆ガレージ.
        {
            string tag = string.Format("Model/Map/{0}", "01_002");
            yield return StartCoroutine(SingletonMonoBehaviour<GameObjMng>.Instance.LoadAsync(tag, null, 1002));

            tag = string.Format("Model/Base/{0}", "01_001");
            yield return StartCoroutine(SingletonMonoBehaviour<GameObjMng>.Instance.LoadAsync(tag, null, 1002));
            tag = string.Format("Model/Base/{0}", "01_002");
            yield return StartCoroutine(SingletonMonoBehaviour<GameObjMng>.Instance.LoadAsync(tag, null, 1002));
        }

        // バトル.
        yield return StartCoroutine(SingletonMonoBehaviour<SoundManager>.Instance.LoadSEAsync( "0003", 1002));
        yield return StartCoroutine(SingletonMonoBehaviour<SoundManager>.Instance.LoadSEAsync( "0001", 1002));
        yield return StartCoroutine(SingletonMonoBehaviour<SoundManager>.Instance.LoadSEAsync( "0002", 1002));
        yield return StartCoroutine(SingletonMonoBehaviour<SoundManager>.Instance.LoadSEAsync( "0005", 1002));
        yield return StartCoroutine(SingletonMonoBehaviour<SoundManager>.Instance.LoadSEAsync( "0045", 1002));
        yield return StartCoroutine(SingletonMonoBehaviour<SoundManager>.Instance.LoadSEAsync( "0007", 1002));
        yield return StartCoroutine(SingletonMonoBehaviour<SoundManager>.Instance.LoadSEAsync( "0015", 1002));
        yield return StartCoroutine(SingletonMonoBehaviour<SoundManager>.Instance.LoadSEAsync( "0004", 1002));
        yield return StartCoroutine(SingletonMonoBehaviour<SoundManager>.Instance.LoadSEAsync( "0011", 1002));
        yield return StartCoroutine(SingletonMonoBehaviour<SoundManager>.Instance.LoadSEAsync( "0017", 1002));
        yield return StartCoroutine(SingletonMonoBehaviour<SoundManager>.Instance.LoadSEAsync( "0038", 1002));
        yield return StartCoroutine(SingletonMonoBehaviour<SoundManager>.Instance.LoadSEAsync( "0044", 1002));
        // プロトタイプで追加したSE.
        yield return StartCoroutine(SingletonMonoBehaviour<SoundManager>.Instance.LoadSEAsync( "0212", 1002));
        yield return StartCoroutine(SingletonMonoBehaviour<SoundManager>.Instance.LoadSEAsync( "0209", 1002));
        yield return StartCoroutine(SingletonMonoBehaviour<SoundManager>.Instance.LoadSEAsync( "0211", 1002));

        yield return StartCoroutine(SingletonMonoBehaviour<PtclAControlerMng>.Instance.LoadAsync(BattleDefine.PTCL_ANIME_UNIT_SYOUKAN, null, 1002));
        yield return StartCoroutine(SingletonMonoBehaviour<PtclAControlerMng>.Instance.LoadAsync(BattleDefine.PTCL_ANIME_BASE_DAMAGE_L, null, 1002));

        // プロトタイプで追加したパーティクル.
        yield return StartCoroutine(SingletonMonoBehaviour<PtclAControlerMng>.Instance.LoadAsync(BattleDefine.PTCL_ANIME_UNIT_DAMAGE, null, 1002));
        yield return StartCoroutine(SingletonMonoBehaviour<PtclAControlerMng>.Instance.LoadAsync(BattleDefine.PTCL_ANIME_UNIT_DEAD, null, 1002));
        yield return StartCoroutine(SingletonMonoBehaviour<PtclAControlerMng>.Instance.LoadAsync(BattleDefine.PTCL_ANIME_UNIT_GO_DUST, null, 1002));

        SingletonMonoBehaviour<LoadingIcon>.Instance.Close();
        m_isLoadingTutoCache = false;

        // モノローグ表示後に遷移するからここで再度呼ぶ.
        if (!m_isMonoLog)
        {
            // Exits only if the monologue's tutorial update is already done; otherwise that
            // callback sets EXIT.
            m_state = SCENE_STATE.EXIT;
        }
    }
}
