/*
 * Base behaviour for every scene: it prepares the app and the shared managers, runs the scene's
 * life cycle and performs scene changes. Awake configures the screen, input and frame rate,
 * creates the Singleton object with all managers when none exists, starts the loading display and
 * calls SceaneAwake. Start blocks Update through m_wait, runs SceaneStart, waits for Loading to
 * close, then slides the UI panels in with a fade. ChangeScene only records a target and starts
 * CloseUI. Once the fade stops, Update calls ChangeSceneExec, which releases every manager's
 * resources and loads the scene.
 */
using UnityEngine;
using System.Collections;

//------------------------------------
//シーンベースクラス
//------------------------------------
public class MainSceneBase : MonoBehaviour
{
    //------------------------------------
    //メンバ変数
    //------------------------------------

    protected Fade m_fade = null;
    /// <summary>
    /// SCENE_INDEX.NUM means no change is pending; any other value makes Update run ChangeSceneExec
    /// once no fade is running.
    /// </summary>
    protected SCENE_INDEX m_changeScene = SCENE_INDEX.NUM; //次のシーン
    /// <summary>
    /// When false, Update keeps processing input and SceaneUpdate while a fade is running.
    /// </summary>
    protected bool m_fadeWaitFlag = true;   //フェード完了を待つか

    /// <summary>
    /// True from the start of Start until the UI has opened; Update then skips input and
    /// SceaneUpdate but still handles pending scene changes and session errors.
    /// </summary>
    protected bool m_wait = false; //アップデート待ちフラグ
    /// <summary>
    /// このシーンに入った時にOpenをするか
    /// </summary>
    protected bool m_autoFadeIn = true;

    protected RectTransform m_tranUIRight;
    protected RectTransform m_tranUILeft;
    protected RectTransform m_tranUIHeader;
    protected RectTransform m_tranUIFooter;

    /// <summary>
    /// Resting anchored positions that OpenUI moves panels back to and CloseUI offsets from; filled
    /// in ResetUIAnimeObject.
    /// </summary>
    protected Vector2 m_vOriginRight;
    protected Vector2 m_vOriginLeft;
    protected Vector2 m_vOriginHeader;
    protected Vector2 m_vOriginFooter;

    //------------------------------------
    //初期化・開放
    //-----------------------------------
    //起動時
    void Awake()
    {
        //時間を初期化
        Time.timeScale = 1.0f;
        //暗転しないよに
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        //screenを自動回転に指定
        Screen.orientation = ScreenOrientation.AutoRotation;

        // Only the two landscape orientations are allowed for auto-rotation.
        Screen.autorotateToPortrait = false;
        Screen.autorotateToLandscapeLeft = true;
        Screen.autorotateToLandscapeRight = true;
        Screen.autorotateToPortraitUpsideDown = false;

        //マルチタッチを禁止
        Input.multiTouchEnabled = false;

        //Singletonオブジェクトが配置されているかチェック
        GameObject singleton = GameObject.Find( "Singleton" );
        // This block runs only when no object named Singleton exists; otherwise the managers
        // already on that object are used as they are.
        if( singleton == null ){
            GameDefine.StratUp(string.Empty);

            //アタッチしてないので、自分で生成         
            singleton = new GameObject();
            singleton.name = "Singleton";
            //シングルトンMonoBihaviorを相続したクラスをAddComponent

            //画面遷移遷移検知クラス
            singleton.AddComponent<WatchApplication>();
            //ファイル読み込みスレッド
            singleton.AddComponent<FileLoadThread>();
            //テクスチャパック管理
            singleton.AddComponent<TextureMng>();
            //ボタン管理管理
            singleton.AddComponent<ButtonMng>();
            //ゲーム全体で管理する
            singleton.AddComponent<GameWork>();
            //OBJ管理
            singleton.AddComponent<GameObjMng>();
            //スプライト管理
            singleton.AddComponent<SpriteMng>();
            //ローディングクラスを追加
            singleton.AddComponent<Loading>();
            //SEを管理
            singleton.AddComponent<SoundManager>();
            //UIイベント管理クラスを追加
            singleton.AddComponent<UIEventCtr>();
            //Jsonファイルの管理クラス
            singleton.AddComponent<TextAssetMng>();
            //ダイアログ管理クラスを追加
            singleton.AddComponent<DialogManager>();
            //タッチエフェクトクラスを追加
            singleton.AddComponent<TouchEffect>();

            //データベース関係
            singleton.AddComponent<DB_M_Card>();
            singleton.AddComponent<DB_M_CardLibrary>();
            singleton.AddComponent<DB_T_UserCard>();
            singleton.AddComponent<DB_T_UserDeck>();
            singleton.AddComponent<DB_M_AtkArea>();
            singleton.AddComponent<DB_T_UserData>();
            singleton.AddComponent<DB_M_BadState>();
            singleton.AddComponent<DB_M_QuestAdv>();
            singleton.AddComponent<DB_M_QuestAdvCategory>();

            singleton.AddComponent<DB_M_HomeCharacter>();
            
            // Called after DB_M_AtkArea has been added, since it writes into that component, and
            // before UserDataAccessor is added.
            MakeDebugData();

            singleton.AddComponent<UserDataAccessor>();

            singleton.AddComponent<DebugGUI>();

            //標準SE1-10以下
            SingletonMonoBehaviour<SoundManager>.Instance.LoadSE("0001",1100);
            // These loads rely on SoundManager having been added earlier in this block.
            SingletonMonoBehaviour<SoundManager>.Instance.LoadSE("0202",1100);
            SingletonMonoBehaviour<SoundManager>.Instance.LoadSE("0203",1100);
            SingletonMonoBehaviour<SoundManager>.Instance.LoadSE("0204",1100);
            SingletonMonoBehaviour<SoundManager>.Instance.LoadSE("0205",1100);
            SingletonMonoBehaviour<SoundManager>.Instance.LoadSE("0207",1100);

            //ローディングアニメーション
            SingletonMonoBehaviour<GameObjMng>.Instance.Load("LocalTex/Load/Loading",100);
        }

        //常時カルドお気に入りのインタラクティブ制御の初期化
        CardInfo.isAllCtrFavDisenable = false;
        // Static card flags and callbacks persist across scene loads, so each scene's Awake resets
        // them here.
        CardInfo.onChangeFaveOn = null;
        CardInfo.onChangeFaveOff = null;
        CardIconObject.isDispLockIcon = true;

        Debug.Log("Application.targetFrameRate:" + Application.targetFrameRate);
        //ゲーム全シーンのフレームレートを決定
        if (GameWork.Quality.fpsType == true)
        {
            // GameWork.Quality.fpsType selects 60 fps when true and 30 otherwise, for every scene.
            Application.targetFrameRate = 60;
        }
        else
        {
            Application.targetFrameRate = 30;
        }
        Debug.Log("Application.targetFrameRate:" + Application.targetFrameRate);

        // Fade is added to this scene's object and starts with a FadeOut of zero duration and zero
        // delay; OpenUI later calls FadeIn.
        m_fade = gameObject.AddComponent<Fade>();
        m_fade.FadeOut(0.0f, 0.0f);

        //ローディング開始
        SingletonMonoBehaviour<Loading>.Instance.LoadChips();
        // OpenDisp runs as a coroutine on this behaviour and keeps running across frames alongside
        // Start.
        StartCoroutine(SingletonMonoBehaviour<Loading>.Instance.OpenDisp());

        Debug.Log("SceaneAwake Start");
        //派生先関数呼び出し
        SceaneAwake();
        Debug.Log("SceaneAwake End");
    }

    //シーン開始時
	IEnumerator Start () 
    {
        // Blocks Update until the whole start sequence below has finished.
        SetUpdateWait(true);

        //ユーザーデータの同期
        if (Application.loadedLevelName == SCENE_INDEX.TitleScene.ToString())
        {
            // User data is synchronised only in the title scene, while the loading display still
            // covers the screen.
            yield return StartCoroutine(SingletonMonoBehaviour<UserDataAccessor>.Instance.SyncUserData());     // ローディング中に同期する
        }

        //UI戻す
        ResetUIAnimeObject();

        //イベントシステムのサイズ調整
        GameObject gobjEVeSys = GameObject.Find("EventSystem");
        {
            UnityEngine.EventSystems.EventSystem eveSys = gobjEVeSys.GetComponent<UnityEngine.EventSystems.EventSystem>();
            if (eveSys != null)
            {
                // The drag threshold scales with screen width through integer division; for
                // example, a width of 1920 gives 24 pixels, and any width below 80 gives 0.
                eveSys.pixelDragThreshold = Screen.width / 80;
            }
        }

        Debug.Log("SceaneStart Start");
        {
            float tiemLoadStart = Time.time;
            //派生先関数呼び出し
            yield return StartCoroutine(SceaneStart());
            
            Debug.Log("SceaneStart Time:"+(Time.time-tiemLoadStart));
        }
        //UIイベントのリフレッシュ
        SingletonMonoBehaviour<UIEventCtr>.Instance.RefLesh();

        //ローディング修了待ち
        yield return StartCoroutine(SingletonMonoBehaviour<Loading>.Instance.Close());

        // Runs only after Loading.Close has finished, so the panel slide-in and the FadeIn happen
        // with the loading display gone.
        OpenUI(m_autoFadeIn);
        SetUpdateWait(false);
    }

    //毎フレーム呼び出し
    void Update () 
    {
        //チェンジシーン実行中は動かさない
        if (m_fade.IsUpdate()) {
            // With m_fadeWaitFlag false, a running fade does not stop normal updates, but a
            // pending scene change still waits until the fade ends.
            if(m_fadeWaitFlag) {
                return;
            }
        }
        else if (m_changeScene != SCENE_INDEX.NUM) {
            // Reached only when no fade is running, so the CloseUI fade started by ChangeScene
            // finishes before resources are released.
            ChangeSceneExec();
            return;
        }

        //ネットワークの切断イベントが起
        if (SingletonMonoBehaviour<WatchSessionError>.Instance.isSessionError) { 
            // This check comes before the m_wait test, so a session error requests the title scene
            // even during Start.
            ChangeScene(SCENE_INDEX.TitleScene, true);
        }

        //待ち中
        if (m_wait) {
            return;
        }

        //入力情報を更新
        GameInput.Update();
        // Input is checked before SceaneUpdate, so derived scenes can read this frame's click
        // through ButtonMng.GetClickIndex.
        SingletonMonoBehaviour<ButtonMng>.Instance.UpdateInputCheck();

        //派生先関数呼び出し
        SceaneUpdate();

        // Buttons respond only while the fade is not masking the screen.
        SingletonMonoBehaviour<ButtonMng>.Instance.SetAllCheckEnable(!m_fade.IsMask());
    }

    //OnGUI
    void OnGUI()
    {
        // A depth of -100 draws this GUI above GUI layers with higher depth values.
        GUI.depth = -100;
        GUI.matrix = Matrix4x4.identity;

        Matrix4x4 fixRate = new Matrix4x4();
        Matrix4x4 working = Matrix4x4.identity;
        // Offset and scale come from GUICamera; multiplying by the identity matrix working leaves
        // fixRate unchanged.
        fixRate.SetTRS(
            new Vector3(SingletonMonoBehaviour<GUICamera>.Instance.m_ScreenOffsetX, SingletonMonoBehaviour<GUICamera>.Instance.m_ScreenOffsetY,0),
            Quaternion.Euler(0, 0, 0), new Vector3(
                SingletonMonoBehaviour<GUICamera>.Instance.m_ScreenScale.x,
                SingletonMonoBehaviour<GUICamera>.Instance.m_ScreenScale.y, 1)
            );

        // Apply fix
        GUI.matrix = fixRate * working;

        //派生先関数呼び出し
        SceaneOnGUI();

        // Reset so that OnGUI code run after this is not drawn through the scene's scale.
        GUI.matrix = Matrix4x4.identity;

    }

	
    //シーン切り替え
	protected void ChangeScene(SCENE_INDEX index = SCENE_INDEX.DebugScene,bool isFade = true) 
    {
        // CloseUI runs only when a fade is wanted and the screen is not already masked; otherwise
        // Update switches scenes as soon as no fade is running.
        if( m_fade.IsMask() == false && isFade == true ) {
            CloseUI();
        }

        //チェンジシーンに移行させる
		m_changeScene = index;
	}

	//シーン切り替え実行
	protected void ChangeSceneExec() 
    {
        //文字列変換
		string sceneName = m_changeScene.ToString();

        //パここで情報のクリア
        Go.AllKill();
        
        //シーン破棄時読んでほしい
        SceaneOnDestroy();

        //リソースの開放
        //シーンが切り替わる時は再読み込みが必要なのでレベルに-1を指定して全消ししてます。
        SingletonMonoBehaviour<SpriteMng>.Instance.AllReleaseLevel(-1);
        // By this point Go.AllKill and SceaneOnDestroy have run, so no tween or derived-scene
        // cleanup touches the resources released here.
        SingletonMonoBehaviour<SpriteMng>.Instance.SetRootDir(string.Empty);
        //オブジェクト管理の情報をクリア
        SingletonMonoBehaviour<GameObjMng>.Instance.AllReleaseLevel(-1);
        SingletonMonoBehaviour<GameObjMng>.Instance.SetRootDir(string.Empty);
        //ボタン管理の情報をクリア
        SingletonMonoBehaviour<ButtonMng>.Instance.AllReleaseLevel(-1);
        SingletonMonoBehaviour<ButtonMng>.Instance.SetRootDir(string.Empty);

        //テキストアセット
        SingletonMonoBehaviour<TextAssetMng>.Instance.AllReleaseLevel(-1);
        SingletonMonoBehaviour<TextAssetMng>.Instance.SetRootDir(string.Empty);

        //ソフトシェーダーアニメ
        SingletonMonoBehaviour<SSAnimeMng>.Instance.AllReleaseLevel(-1);
        SingletonMonoBehaviour<SSAnimeMng>.Instance.SetRootDir(string.Empty);

        //パーティクル
        SingletonMonoBehaviour<PtclAControlerMng>.Instance.AllReleaseLevel(-1);
        SingletonMonoBehaviour<PtclAControlerMng>.Instance.SetRootDir(string.Empty);
        
        //テクスチャ情報のクリア
        SingletonMonoBehaviour<TextureMng>.Instance.AllReleaseLevel(-1);
        SingletonMonoBehaviour<TextureMng>.Instance.SetRootDir(string.Empty);

        //サウンド情報のクリア
        SingletonMonoBehaviour<SoundManager>.Instance.ReleaseSE(SingletonMonoBehaviour<SoundManager.SEListMng>.Instance.m_baseLevel);
        // Voice release completes the manager cleanup before Resources.UnloadUnusedAssets, which
        // can only unload assets that nothing references anymore.
        SingletonMonoBehaviour<SoundManager>.Instance.ReleaseVoice();

        //呼ばれてないAssetの削除
        Resources.UnloadUnusedAssets();

        //ローディングクラスも閉じる
        SingletonMonoBehaviour<LoadingIcon>.Instance.Close(true);

        Debug.Log("ChangeScene:" + sceneName);
        //シーン切替
        UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName);
	}

	//シーン切り替え
	public void CallCnageScene(string index) 
    {
        try
        {
			// Enum.Parse throws for a name SCENE_INDEX does not define, which leads to the catch;
			// for example, "TitleScene" parses and goes through the normal faded change.
			SCENE_INDEX sceneIndex = (SCENE_INDEX)System.Enum.Parse(typeof(SCENE_INDEX), index);
			ChangeScene(sceneIndex);
        }
        catch (System.Exception)
        {	
            // On failure the error scene is loaded at once, without CloseUI or the manager
            // releases done in ChangeSceneExec.
            GameWork.TempWork.m_errMsg = "リンクエラー！";
			UnityEngine.SceneManagement.SceneManager.LoadScene(SCENE_INDEX.ErrorScene.ToString());
        }
    }

    //シーン切り替え
    public void CallCnageScene(SCENE_INDEX index)
    {
        ChangeScene(index);
    }

    //オブジェクト破棄時
    protected void OnDestroy()
    {
    }

    //スクリーン座標をワールド座標に変換
    public Vector3 ScreenToWorldPoint(Vector3 screenPos)
    {
        return SingletonMonoBehaviour<GUICamera>.Instance.ScreenToWorldPoint(screenPos);
    }

    //ワールド座標をスクリーン座標に変換
    public Vector3 WorldToScreenPoint(Vector3 worldPos)
    {
        return SingletonMonoBehaviour<GUICamera>.Instance.WorldToScreenPoint(worldPos);
    }

    //エフェクトプレハブ再生
    public GameObject PlaySpriteEffect(int index , Vector3 pos)
    {
        GameObject prefab = SingletonMonoBehaviour<GameObjMng>.Instance.GetData(index);
        // index refers to a GameObjMng slot; pos is a screen position, converted to world space
        // through GUICamera.
        GameObject obj = (GameObject)Instantiate(prefab, ScreenToWorldPoint(pos), Quaternion.identity);
        return obj;
    }

    //アニメーターを再生・ポーズ
    public void AllPauseAnimator(bool isPause,GameObject target)
    {
        Component[] aAnime = target.GetComponentsInChildren<Animator>();
        Component[] aAnimation = target.GetComponentsInChildren<Animation>();

        // Resuming always sets speed 1, not whatever speed the animators had before the pause.
        float speed = 1;
        if (isPause)
        {
            speed = 0;
        }

        foreach (Animator data in aAnime)
        {
            data.speed = speed;
        }

        foreach (Animation data in aAnimation)
        {
            // Legacy Animation components are paused by setting the speed of each of their states.
            foreach (AnimationState anime in data)
            {
                anime.speed = speed;
            }
        }

    } 

    //アップデート待ちセット
    public void SetUpdateWait(bool flag)
    {
        m_wait = flag;
    }

    /// <summary>
    /// Registers fixed attack-area records in DB_M_AtkArea; called only from Awake when the
    /// Singleton object is created.
    /// </summary>
    public void MakeDebugData()
    {

        //攻撃範囲データ作成
        SingletonMonoBehaviour<DB_M_AtkArea>.Instance.Add(new M_AtkAreaRecord(1, "自分", "0_0", 1));
        SingletonMonoBehaviour<DB_M_AtkArea>.Instance.Add(new M_AtkAreaRecord(2, "１", "1_0", 1));
        SingletonMonoBehaviour<DB_M_AtkArea>.Instance.Add(new M_AtkAreaRecord(3, "２", "1_0,2_0", 1));
        SingletonMonoBehaviour<DB_M_AtkArea>.Instance.Add(new M_AtkAreaRecord(4, "３", "1_0,2_0,3_0", 1));
        SingletonMonoBehaviour<DB_M_AtkArea>.Instance.Add(new M_AtkAreaRecord(5, "４", "1_0,2_0,3_0,4_0", 1));
        SingletonMonoBehaviour<DB_M_AtkArea>.Instance.Add(new M_AtkAreaRecord(6, "５", "1_0,2_0,3_0,4_0,5_0", 1));
        SingletonMonoBehaviour<DB_M_AtkArea>.Instance.Add(new M_AtkAreaRecord(7, "６", "1_0,2_0,3_0,4_0,5_0,6_0", 1));
        SingletonMonoBehaviour<DB_M_AtkArea>.Instance.Add(new M_AtkAreaRecord(8, "７", "1_0,2_0,3_0,4_0,5_0,6_0,7_0", 1));
        SingletonMonoBehaviour<DB_M_AtkArea>.Instance.Add(new M_AtkAreaRecord(9, "十字", "1_0,0_1,0_-1,-1_0", 99));
        SingletonMonoBehaviour<DB_M_AtkArea>.Instance.Add(new M_AtkAreaRecord(10, "×字", "1_1,-1_-1,-1_1,1_-1", 99));
        SingletonMonoBehaviour<DB_M_AtkArea>.Instance.Add(new M_AtkAreaRecord(11, "周囲", "1_0,1_1,0_1,-1_1,-1_0,-1_-1,0_-1,1_-1", 99));
        SingletonMonoBehaviour<DB_M_AtkArea>.Instance.Add(new M_AtkAreaRecord(15, "直線", "1_0,2_0,3_0,4_0,5_0,6_0,7_0", 99));
        SingletonMonoBehaviour<DB_M_AtkArea>.Instance.Add(new M_AtkAreaRecord(19, "前列", "1_0,1_-1,1_1,1_-2,1_2", 99));
        SingletonMonoBehaviour<DB_M_AtkArea>.Instance.Add(new M_AtkAreaRecord(20, "直線３", "1_0,2_0,3_0", 99));
        SingletonMonoBehaviour<DB_M_AtkArea>.Instance.Add(new M_AtkAreaRecord(21, "同じ列", "0_0,0_1,0_2,0_-1,0_-2", 99));
    }

    private M_CardRecord CrateM_CardRecord(int id, string name, int action_type_id, int tribe_id, int aura_id, int cost, int atk_range_id, int prm_atk, int prm_mp, int prm_int, int prm_hp, int ability_id_1, int ability_id_2, int ability_id_3, int ability_id_4, int ability_id_5, string image_name,int skill_id_1)
    {
        return new M_CardRecord()
        {
            id = id,
            name = name,
            action_type_id = action_type_id,
            tribe_id = tribe_id,
            aura_id = aura_id,
            cost = cost,
            atk_range_id = atk_range_id,
            prm_atk = prm_atk,
            prm_hp = prm_hp,
            prm_mp = prm_mp,
            prm_int = prm_int,
            image_name = image_name
        };
    }

    private T_UserCardRecord CreateT_UserCardRecord(int id, int userID, int cardID)
    {
        T_UserCardRecord record = new T_UserCardRecord();
        // The card master must already contain cardID, since its fields are read without a check;
        // the user card's hp, atk, mp and int start from the master values.
        M_CardRecord cardData = SingletonMonoBehaviour<DB_M_Card>.Instance.Get(cardID);

        record.id = id;
        record.user_data_id = userID;
        record.card_id = cardID;
        record.prm_hp = cardData.prm_hp;
        record.prm_atk = cardData.prm_atk;
        record.prm_mp = cardData.prm_mp;
        record.prm_int = cardData.prm_int;

        return record;
    }

    private M_SkillRecord CreateM_SkillRecord(int id, string name, string description, int exec_timing, int cost, int range_type_id, int effect_type_id, int effect_rate, int effect_param_1, int effect_param_2, int effect_param_3)
    {
        return new M_SkillRecord()
        {
            id = id,
            name = name,
            description = description,
            exec_timing = exec_timing,
            cost = cost,
            range_type_id = range_type_id,
            effect_type_id = effect_type_id,
            effect_rate = effect_rate,
            effect_param_1 = effect_param_1,
            effect_param_2 = effect_param_2,
            effect_param_3 = effect_param_3
        };
    }

    //UIAnimationObjectの取得
    public void ResetUIAnimeObject()
    {
        GameObject obj = GameObject.Find("UIRoot/Right");
        // A panel that is not found leaves its transform field unchanged, and OpenUI, CloseUI and
        // GetHeader skip null transforms.
        if(obj != null)
        {
            //見つかった
            m_tranUIRight = obj.GetComponent<RectTransform>();
            // The right and left panels rest at (0,0); header and footer keep the anchored
            // position they had when found.
            m_vOriginRight = new Vector2(0, 0);
        }

        obj = GameObject.Find("UIRoot/Left");
        if (obj != null)
        {
            //見つかった
            m_tranUILeft = obj.GetComponent<RectTransform>();
            m_vOriginLeft = m_tranUILeft.anchoredPosition;
            m_vOriginLeft = new Vector2(0, 0);
        }

        obj = GameObject.Find("OverUI/Header");
        if (obj != null)
        {
            //見つかった
            m_tranUIHeader = obj.GetComponent<RectTransform>();
            m_vOriginHeader = m_tranUIHeader.anchoredPosition;
        }

        obj = GameObject.Find("OverUI/Footer");
        if (obj != null)
        {
            //見つかった
            m_tranUIFooter = obj.GetComponent<RectTransform>();
            m_vOriginFooter = m_tranUIFooter.anchoredPosition;
        }
    }

    public void OpenUI(bool isFade = true, bool isEnableR = true, bool isEnableL = true, bool isEnableV = true)
    {
        Vector2 vOrigin;
        float fTimeH = 0.5f;
        float fTimeV = fTimeH;
        if(isEnableR && m_tranUIRight != null)
        {
            vOrigin = m_vOriginRight;
            // Each panel first gets a tween to its resting position and is then moved out by its
            // offset; for example, a right panel resting at (0,0) is placed at (960,0) and eases
            // back over 0.5 s.
            Go.to(m_tranUIRight, fTimeH, new GoTweenConfig()
                .setEaseType(GoEaseType.QuartOut)
                .anchoredPosition(vOrigin, false));

            vOrigin.x += 960.0f;
            m_tranUIRight.anchoredPosition = vOrigin;
        }
        if (isEnableL && m_tranUILeft != null)
        {
            vOrigin = m_vOriginLeft;
            Go.to(m_tranUILeft, fTimeH, new GoTweenConfig()
                .setEaseType(GoEaseType.QuartOut)
                .anchoredPosition(vOrigin, false));

            vOrigin.x += -960.0f;
            m_tranUILeft.anchoredPosition = vOrigin;
        }

        if(isEnableV)
        {
            if (m_tranUIHeader != null)
            {
                vOrigin = m_vOriginHeader;
                // Header and footer start after a 0.5 s delay, so they move in once the side
                // panels have arrived; the header comes from 70 units above, the footer from 100
                // below.
                Go.to(m_tranUIHeader, fTimeV, new GoTweenConfig()
                    .setEaseType(GoEaseType.QuartOut)
                    .anchoredPosition(vOrigin, false)
                    .setDelay(fTimeH));

                vOrigin.y += 70.0f;
                m_tranUIHeader.anchoredPosition = vOrigin;
            }
            if (m_tranUIFooter != null)
            {
                vOrigin = m_vOriginFooter;
                Go.to(m_tranUIFooter, fTimeV, new GoTweenConfig()
                    .setEaseType(GoEaseType.QuartOut)
                    .anchoredPosition(vOrigin, false)
                    .setDelay(fTimeH));

                vOrigin.y += -100.0f;
                m_tranUIFooter.anchoredPosition = vOrigin;
            }
        }

        if (isFade)
        {
            // FadeIn runs at the same time as the side panel slide.
            m_fade.FadeIn(0.5f, 0.0f);
        }
    }
    public GoTweenFlow CloseUI(bool isFade = true, bool isEnableR = true, bool isEnableL = true, bool isEnableV = true, float delay = 0.0f)
    {
        // All tweens go into one flow, which is started here and returned so a caller can wait for
        // or control the closing.
        GoTweenFlow flow = new GoTweenFlow();
        GoTween tween;
        Vector2 vOrigin;
        float fTimeH = 0.3f;
        float fTimeV = 0.3f;

        if (isEnableR && m_tranUIRight != null)
        {
            vOrigin = m_vOriginRight;
            vOrigin.x += 960.0f;
            tween = new GoTween(m_tranUIRight, fTimeH, new GoTweenConfig()
                .setEaseType(GoEaseType.QuartIn)
                .anchoredPosition(vOrigin, false));
            flow.insert(delay, tween);
        }
        if (isEnableL && m_tranUILeft != null)
        {
            vOrigin = m_vOriginLeft;
            vOrigin.x += -960.0f;
            tween = new GoTween(m_tranUILeft, fTimeH, new GoTweenConfig()
                .setEaseType(GoEaseType.QuartIn)
                .anchoredPosition(vOrigin, false));
            flow.insert(delay, tween);
        }

        if (isEnableR||isEnableL)
        {
            // The vertical panels and the fade start after the side slide whenever a side is
            // enabled, even if its panel was not found; for example, delay 0 with both sides
            // enabled gives sides from 0 to 0.3 s, header and footer from 0.3 to 0.6 s, and a fade
            // from 0.3 s lasting 0.5 s.
            delay += fTimeH;
        }

        if (isEnableV)
        {
            if (m_tranUIHeader != null)
            {
                vOrigin = m_vOriginHeader;
                vOrigin.y += 70.0f;
                tween = new GoTween(m_tranUIHeader, fTimeV, new GoTweenConfig()
                    .setEaseType(GoEaseType.QuartIn)
                    .anchoredPosition(vOrigin, false));
                flow.insert(delay, tween);
            }
            if (m_tranUIFooter != null)
            {
                vOrigin = m_vOriginFooter;
                vOrigin.y += -100.0f;
                tween = new GoTween(m_tranUIFooter, fTimeV, new GoTweenConfig()
                    .setEaseType(GoEaseType.QuartIn)
                    .anchoredPosition(vOrigin, false));
                flow.insert(delay, tween);
            }
        }

        if (isFade)
        {
            m_fade.FadeOut(0.5f, delay);
        }

        flow.play();

        return flow;
    }

    protected System.DateTime UnixTimestamp2Datetime(long timestamp) {
        System.DateTime objDateTime = new System.DateTime(1970, 1, 1, 0, 0, 0);
        System.TimeSpan objDifference = System.DateTime.Now - System.DateTime.UtcNow;
        // Adds the seconds to the Unix epoch, then adds the machine's current local offset from
        // UTC; for example, timestamp 3600 on a machine at UTC+9 gives the epoch plus 10 hours.
        System.DateTime objConvertedTime = objDateTime.AddSeconds(timestamp) + objDifference;
        return objConvertedTime;
    }

    protected Header GetHeader()
    {
        if(m_tranUIHeader != null)
        {
            return m_tranUIHeader.GetComponent<Header>();
        }
        return null;
    }

    /// <summary>
    /// このシーンへ遷移して来た時の初期化処理
    /// </summary>
    protected virtual void SceaneAwake() { }
    /// <summary>
    /// このシーンが表示し終わった後の初期化/表示処理
    /// </summary>
    protected virtual IEnumerator SceaneStart() { yield break; }
    /// <summary>
    /// 毎フレーム呼ばれる
    /// </summary>
    protected virtual void SceaneUpdate() { }
    /// <summary>
    /// Called from OnGUI while the scaled GUI matrix is applied.
    /// </summary>
    protected virtual void SceaneOnGUI() { }
    /// <summary>
    /// このシーンが終了した時に呼ばれる
    /// </summary>
    protected virtual void SceaneOnDestroy() { }

    public void onNativeCreate(string uriParam)
    {
        Debug.Log("call onCreate:" + uriParam);
        if (uriParam != string.Empty)
        {
            // The text after the first "//" is split on '/', and the first segment selects the
            // action; for example, text ending in "//preregist/ABC" stores ABC as the
            // preregistration code.
            int indexPar = uriParam.IndexOf("//");
            if (indexPar == -1)
            {
                Debug.LogWarning("onCreate:Index Not Found");
                return;
            }
            else
            {
                indexPar = indexPar + 2;
                string subStr = uriParam.Substring(indexPar);
                string[] urlParams = subStr.Split('/');
                switch (urlParams[0])
                {
                    case "preregist":
                        {
                            if (urlParams.Length >= 2)
                            {
                                GameWork.TempWork.m_preregistCode = urlParams[1];
                            }
                            else
                            {
                                Debug.LogWarning("onCreate: preregist Param Not Found");
                            }
                        }
                        break;
                    default:
                        Debug.LogWarning("onCreate:Param \""+urlParams[0]+"\" is undefined");
                        break;
                }
            }
        }
    }
}
