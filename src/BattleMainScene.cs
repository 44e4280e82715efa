/*
 * Declares the battle scene's board constants, turn and scene state, UI handles and per-player
 * arrays, and resets the battle state when the scene wakes. SceaneAwake stops the background
 * music, initialises the effect-point manager and BattleDefine, creates one unit list per player,
 * attaches a WWW_Array component, zeroes the counters and caches, then hides, the two skill cut-in
 * text objects.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class BattleMainScene : MainSceneBase
{
    // プレイヤーのターン状態
    protected const int TURN_PLAYER_A = 0;
    /// <summary>
    /// Players are 0 and 1, which matches the two-slot per-player arrays such as m_listUnit.
    /// </summary>
    protected const int TURN_PLAYER_B = 1;

    // イベントマップのサイズ
    protected const int GAME_SQUARE_H = 7;
    protected const int GAME_SQUARE_V = 3;
    /// <summary>
    /// Rows alias the vertical count, so the map is 7 squares across by 3 rows, 21 squares in all.
    /// </summary>
    protected const int GAME_SQUARE_ROW = GAME_SQUARE_V;
    protected const float GAME_SQUARE_SIZE = 1.2f;

    // コンソールのアニメーション時間
    protected const float CONSOLE_ANIME_TIME = 0.1f;

    // カードの拡大率
    protected const float CARD_SCALE_MASU = 0.6f;
    protected const float CARD_SCALE_HAVE = 0.95f;

    // 0.01秒
    protected const float TIME_MIN = 0.01f;

    // ゲームスピード
    protected const float GAME_SPEED_NOMRAL = 1.3f;
    /// <summary>
    /// Skip speed is exactly twice normal speed (2.6 vs 1.3).
    /// </summary>
    protected const float GAME_SPEED_SKIP = 2.6f;

    /// <summary>
    /// Static, so the value is shared by every instance and survives scene reloads until
    /// SceaneAwake sets it back to false.
    /// </summary>
    protected static bool m_IsAutoMode;

    // シーン状態
    protected SCENE_STATE m_state;
    protected SCENE_STATE m_nextState;

    // ターン状態
    protected TURN_STATE m_turn;

    // 初回処理フェーズ
    protected int m_startPhase;

    protected SPECIAL_MODE m_specialMode;
    protected BattleTutorial m_tutorial;

    protected int m_turnCount;
    protected int m_turnPlayer;
    protected int m_minePlayer;
    protected int m_firstPlayer;
    protected int m_turnDir;
    protected GameUnitObject m_actUnit;

    protected Timer m_Timer;

    protected GameObjectPool m_GameObjPool;

    // 使用デッキ番号
    protected int m_useDeckID;

    // ゲームマップ
    public GameSquare[,] m_Square;

    public PlayerState[] m_PlayerState;

    protected T_UserCardRecord m_friendCard;
    private bool m_isFriend;

    protected M_QuestStageRecord m_stageRecord;

    protected int[][] m_unitModelIndex;
    protected int m_cardPrefabIndex;
    protected int m_sprIndexMasuR;
    protected int m_sprIndexMasuG;
    protected int m_sprIndexMasuB;
    protected int m_sprIndexMasuPA;
    protected int m_sprIndexMasuPB;

    protected GameObject m_gobjMainConsole;
    protected GameObject m_gobj3DUnit;
    protected GameObject m_gobj3DMap;
    protected RectTransform m_rtranHaveCard;
    protected UnityEngine.UI.ScrollRect m_scrollHaveCard;
    protected Transform m_tranHeader;
    protected Transform m_tranMainConsoleLeft;
    protected Transform m_tranMainConsoleRight;
    protected Transform m_tranMainConsoleHaveSpace;
    protected Transform m_tranMainConsoleSquare;
    protected SquareFrame m_SquareFrame;
    protected CardInfoSelect m_CardInfoSelect;
    protected BattleCutInMng m_BattleCutInMng;
    protected GameObject m_gobjSSAView;
    protected GameObject m_PopupRoot;
    protected GameObject m_gobjImageTouch;
    protected UnityEngine.UI.Text m_textSkillCutinName;
    protected UnityEngine.UI.Text m_textSkillCutinMess;
    protected GameObject m_gobjEffectMana2;
    protected BattleCamera m_battleCamera;
    protected PurchaseDialog m_purchaseDialog;

    /// <summary>
    /// Both sprite arrays use the same five-slot order, so one index picks the matching digit set
    /// in normal or warning form.
    /// </summary>
    public Sprite[] normalNumSprite;  // 通常時：生命力、デッキ枚数、マナ、最大生命力、獲得マナ
    public Sprite[] warningNumSprite; // 警告時：生命力、デッキ枚数、マナ、最大生命力、獲得マナ

    protected ImageNumber[] m_numStateLife;
    protected ImageNumber[] m_numStateMaxLife;
    protected ImageNumber[] m_numStateMana;
    protected ImageNumber[] m_numStateDeck;
    protected ImageNumber[] m_numStateDust;

    protected bool[] m_deckWarning;

    protected ImageGauge[] m_gaugeLife;

    protected ImageNumber m_numRightHave;

    protected ImageNumber m_textTurnNum;
    protected UnityEngine.UI.Text m_textPassCount;

    protected UnityEngine.UI.Image m_imgBtnAuto;
    protected UnityEngine.UI.Image m_imgBtnSkip;

    protected int m_sprIndexBtnAutoOn;
    protected int m_sprIndexBtnAutoOff;
    protected int m_sprIndexBtnSkipOn;
    protected int m_sprIndexBtnSkipOff;

    protected UnityEngine.UI.Image m_imgBtnReload;

    protected int m_sprIndexComFrameB;
    protected int m_sprIndexComFrameR;
    protected int[] m_sprIndexCutinColor;

    protected SSAControler m_ssaTurnStart;
    protected SSAControler m_ssaPass;
    protected SSAControler m_ssaWin;
    protected SSAControler m_ssaLose;
    protected SSAControler m_ssaFirstPlayer;
    protected SSAControler m_ssaManaRecover;
    protected SSAControler m_ssaSkillCutin;

    protected GameObject m_SkillUseDialogPref;

    // 移動中ユニットリスト
    protected List<GameUnitObject>[] m_listUnit;

    // 所持カードリスト
    protected List<CardIconObject> m_listHaveCard;

    // 現在のパーティクル
    protected PtclAControler m_paCtrlCurrent;

    // ターンフェーズ
    protected int m_turnPhase;

    // タップ座標
    protected int m_selectSquareX;
    protected int m_selectSquareY;

    // ドラッグ中のオブジェクト
    protected GameObject m_gobjDragObject;
    // ドラッグ中のもともとの座標
    protected Vector3 m_posDragOriginal;

    // カットインユニットID
    protected int m_CutinUnitID;

    // 勝敗プレイヤー No
    protected int m_winPlayer;

    protected WWW_Array m_www;

    protected override void SceaneAwake()
    {
        // Passes TIME_MIN, 0.01 seconds, as the stop time, so music from the previous scene ends
        // almost at once.
        SingletonMonoBehaviour<SoundManager>.Instance.StopBGM(TIME_MIN);
        SingletonMonoBehaviour<EffectPoinMng>.Instance.Init();

        // デフィニションの初期化
        BattleDefine.Init();

        // One list per player, indexed 0 and 1 like TURN_PLAYER_A and TURN_PLAYER_B. Both lists
        // must exist before any unit is added.
        m_listUnit = new List<GameUnitObject>[2];
        m_listUnit[0] = new List<GameUnitObject>();
        m_listUnit[1] = new List<GameUnitObject>();

        m_www = gameObject.AddComponent<WWW_Array>();

        // The local player always takes slot 0 on awake.
        m_minePlayer = 0;
        m_turnCount = 0;
        // Clears the static flag so an auto setting from an earlier battle does not carry into
        // this one.
        m_IsAutoMode = false;

        m_Timer = new Timer();
        // -1 means no winner yet, since valid player numbers are only 0 and 1.
        m_winPlayer = -1;

        // This static flag applies to every CardIconObject, not just the icons in this scene.
        CardIconObject.isDispLockIcon = false;

        // GameObject.Find only returns active objects, so the text must be active when the scene
        // wakes. If it is missing, GetComponent on null throws. The object is hidden right after,
        // so this cached reference is the only way to reach it again.
        m_textSkillCutinMess = GameObject.Find("TextSkillCutinMess").GetComponent<UnityEngine.UI.Text>();
        m_textSkillCutinMess.gameObject.SetActive(false);

        m_textSkillCutinName = GameObject.Find("TextSkillCutinName").GetComponent<UnityEngine.UI.Text>();
        m_textSkillCutinName.gameObject.SetActive(false);
    }
}
