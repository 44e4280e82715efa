/*
 * Holds the game's persistent state. Small data classes are grouped into SaveData, which a single
 * GameWork instance kept across scene loads reads and writes under the name "GameData". UserData
 * is saved separately under "UserData", and TempWork is part of neither. Awake loads both stored
 * sets and then initialises TempWork once. Other code reaches every part through static accessors
 * that return the live objects, so changes reach storage only when Save or SaveUser runs.
 */
using System;
using UnityEngine;

public class AppVersion {
	public string	m_versionResource;
	public string	m_versionMaster;
	public string	m_versionBattle;

	/// <summary>
	/// Construction goes through Init, so all three version strings start empty rather than null.
	/// </summary>
	public AppVersion() {
		Init();
	}

	public void Init() {
		m_versionResource = string.Empty;
		m_versionMaster = string.Empty;
		m_versionBattle = string.Empty;
	}
}

public class PurchaseWork {
	// 戻り管理中
	public bool			m_isExec;

	/// <summary>
	/// The constructor leaves m_isExec at its default false, and Init sets the same value when
	/// SaveData.Reset runs.
	/// </summary>
	public PurchaseWork() {
	}

	public void Init() {
		m_isExec = false;
	}
}

// サウンド関連セーブデータ
public class SoundData {
    public bool Mute;
    public bool m_MuteBGM;
    public bool m_MuteVoice;
    public bool m_MuteSE;
    // ボリューム
    public float m_volumeBGM = 1.0f;
    public float m_volumeVoice = 1.0f;
    public float m_volumeSE = 1.0f;

    /// <summary>
    /// Init overrides the 1.0 field initialisers, so a new SoundData starts at BGM 0.3, voice 1.0
    /// and SE 0.5 with every mute off.
    /// </summary>
    public SoundData()
	{
		Init();
	}

	public void Init()
	{
		m_volumeBGM = 0.3f;
		m_volumeVoice = 1.0f;
		m_volumeSE = 0.5f;
        Mute = false;
        m_MuteBGM = false;
        m_MuteVoice = false;
        m_MuteSE = false;
	}

	/// <summary>
	/// The volume properties pass values straight through with no clamping.
	/// </summary>
	public float volumeBGM{
		get{ return m_volumeBGM; }
		set{ m_volumeBGM = value; }
	}
	public float volumeVoice{
		get{ return m_volumeVoice; }
		set{ m_volumeVoice = value; }
	}
	public float volumeSE{
		get{ return m_volumeSE; }
		set{ m_volumeSE = value; }
	}
}

// プレイヤーデータ（仮）
public class PlayerData {
	public bool			m_tutoFlgHome;

	public int			m_tutoState;
	/// <summary>
	/// The four flags are indexed by the TUTO_FLG value cast to int, so a value outside 0 to 3
	/// throws IndexOutOfRangeException in GetTutorialFlg and SetTutorialFlg.
	/// </summary>
	public bool[]		m_tutoFlg	= new bool[4];

	public PlayerData()
	{
		Init();
	}

	public void Init()
	{
		m_tutoState = 0;
		System.Array.Clear( m_tutoFlg, 0, 4 );
		m_tutoFlgHome = false;
	}

	// 個別チュートリアルのフラグ確認
	public bool GetTutorialFlg( TUTO_FLG flgId )
	{
		return m_tutoFlg[(int)flgId];
	}

	// 個別チュートリアルのフラグ操作
	public void SetTutorialFlg( TUTO_FLG flgId, bool set )
	{
		m_tutoFlg[(int)flgId] = set;
	}

	// チュートリアル全体の進行状態を確認
	public bool IsTutoClear() {
		// A state of 255 counts as the whole tutorial finished; IsTutoExec compares against any
		// single step instead.
		return m_tutoState == 255;
	}

	// チュートリアル全体の進行状態を確認
	public bool IsTutoExec( TUTO_STATE state ) {
		return m_tutoState == (int)state;
	}

	// チュートリアル全体の進行状態に直接セット
	public void SetTutoState( int state ) {
		m_tutoState = state;
	}

	// チュートリアル全体の進行状態に直接セット
	public void SetTutoState( TUTO_STATE state ) {
		m_tutoState = (int)state;
	}

	// デバッグ用
	public void Debug_SetAllFlag()
	{
	}
}

// デバッグ用
public class DebugWork
{
	// バトルむてきフラグ
	public bool		m_battleMuteki;
	// バトルノーダメージ
	public bool		m_battleNoDame;
	// カード情報
	public bool		m_dispCardGrowType;

	public DebugWork()
	{
	}

	public void Init()
	{
		m_battleMuteki = false;
		m_battleNoDame = false;
	}

	// デバッグ用
	public void ExecDebugFunc( System.Action func)
	{
	}

	public void SetBattleMuteki(bool value)
	{
		m_battleMuteki = value;
	}
	public void SetBattleNoDame(bool value)
	{
		m_battleNoDame = value;
	}
	public void SetDispCardGrowType(bool value)
	{
		m_dispCardGrowType = value;
	}
}

// セーブ情報
public class SaveData
{
	// プレイヤーデータ
	public PlayerData		m_PlayerData	= new PlayerData();
	// サウンドデータ
	public SoundData		m_soundData	= new SoundData();
	// アプリバージョン
	public AppVersion		m_AppVersion	= new AppVersion();
	// バトルデータ
	public BattleWork		m_BattleWork	= new BattleWork();
	// キャラデータ
	public CardSelectWork	m_CardSelectWork	= new CardSelectWork();
	// キャラデータ
	public CardSortWork		m_CardSortWork	= new CardSortWork();
	// デバッグワーク
	public DebugWork		m_DebugWork	= new DebugWork();
	// 課金
	public PurchaseWork		m_PurchaseWork	= new PurchaseWork();
	// 画質
	public QualityWork		m_QualityWork	= new QualityWork();

	// リセット
	public void Reset() {
		// Only these four parts are reinitialised; AppVersion, BattleWork, CardSelectWork,
		// CardSortWork and QualityWork keep their current values.
		m_PlayerData.Init();
		m_soundData.Init();
		m_DebugWork.Init();
		m_PurchaseWork.Init();
	}
}

// ゲーム全体で使用されるワークのインスタンス
public class GameWork : SingletonMonoBehaviour<GameWork>{
	private SaveData		m_SaveData = new SaveData();
	private UserData		m_UserData = new UserData();
	private TempWork		m_TempWork = new TempWork();

	// Use this for initialization
	void Awake ()
	{
		// A second GameWork destroys only its own component and stops here, so the first instance
		// keeps the loaded data.
		if (this != Instance)
		{
			Destroy (this);
			return;
		}

		DontDestroyOnLoad (this.gameObject);
		// Both load return codes are discarded here.
		Load();

		LoadUser();

		// テンポラリワークは起動時に一度だけ初期化
		m_TempWork.Init();
	}

	// セーブ
	private SAVE_RET_CODE _Save() {
		var bin = new SaveDataCtroler<SaveData>( "GameData" );
		return bin.Save( m_SaveData );
	}

	// ロード
	private SAVE_RET_CODE _Load()
	{
		var bin = new SaveDataCtroler<SaveData>( "GameData" );
		// Passing by ref lets the controller replace m_SaveData, so objects fetched from the
		// accessors before a Load may not be the ones in use afterwards.
		return bin.Load( ref m_SaveData );
	}
	
	// セーブ
	public static SAVE_RET_CODE Save()
	{
		return Instance._Save();
	}

	// ロード
	public static SAVE_RET_CODE Load()
	{
		return Instance._Load();
	}

	// リセット
	public static SAVE_RET_CODE Reset()
	{
		// The reinitialised data is written to storage straight away.
		SaveData.Reset();
		return Instance._Save();
	}

    // セーブ
	private SAVE_RET_CODE _SaveUser() {

		// Nothing is written, and ERR_APP_CHECK is returned, while m_id is 0 or m_social_id is
		// empty.
		var bin = new SaveDataCtroler<UserData>( "UserData" );

		// サーバーからインストデータが降ってきていない場合は保存しない（初期化した時用にあったほうが安全）
		if( m_UserData.m_id == 0 ) {
			return SAVE_RET_CODE.ERR_APP_CHECK;
		}
		// サーバーからMYIDが降ってきていない場合は保存しない（初期化した時用にあったほうが安全）
		if( m_UserData.m_social_id == string.Empty ) {
			return SAVE_RET_CODE.ERR_APP_CHECK;
		}

		return bin.Save( m_UserData );
	}

	// ロード
	private SAVE_RET_CODE _LoadUser()
	{
		var bin = new SaveDataCtroler<UserData>( "UserData" );
		return bin.Load( ref m_UserData );
	}
	
	// セーブ
	public static SAVE_RET_CODE SaveUser()
	{
		return Instance._SaveUser();
	}

	// ロード
	public static SAVE_RET_CODE LoadUser()
	{
		return Instance._LoadUser();
	}

	// 開発環境をローカルに保存
	public static SAVE_RET_CODE OverrideUserEnvironment( string envi ) {
		// User data is reinitialised and then saved through _SaveUser, so the same id checks
		// decide whether anything is written.
		UserData.Init();
		return Instance._SaveUser();
	}


	/* ================================ */
	/* Static アクセサ                  */
	/* ================================ */
	public static AppVersion AppVersion{
		// Only AppVersion and SaveData have setters; replacing SaveData makes every other
		// SaveData-backed accessor read from the new object.
		get{ return Instance.m_SaveData.m_AppVersion; }
		set{ Instance.m_SaveData.m_AppVersion = value; }
	}
	
	public static PurchaseWork PurchaseWork{
		get{ return Instance.m_SaveData.m_PurchaseWork; }
	}

	public static UserData UserData{
		get{ return Instance.m_UserData; }
	}

	// プレイヤーデータ
	public static PlayerData PlayerData{
		get{ return Instance.m_SaveData.m_PlayerData; }
	}
	// サウンドデータ
	public static SoundData SoundData{
		get{ return Instance.m_SaveData.m_soundData; }
	}
	// バトルデータ
	public static BattleWork BattleWork
	{
		get{ return Instance.m_SaveData.m_BattleWork; }
	}
	// テンポラリワークデータ
	public static TempWork TempWork{
		get{ return Instance.m_TempWork; }
	}
	// キャラ選択
	public static CardSelectWork CardSelect
	{
		get{ return Instance.m_SaveData.m_CardSelectWork; }
	}
	// キャラ整理
	public static CardSortWork CardSort
	{
		get{ return Instance.m_SaveData.m_CardSortWork; }
	}
	// 画質
	public static QualityWork Quality
	{
		get{ return Instance.m_SaveData.m_QualityWork; }
	}
	// プレイヤーデータ
	public static SaveData SaveData{
		get{ return Instance.m_SaveData; }
		set{ Instance.m_SaveData = value; }
	}

	// デバッグワーク
	public static DebugWork DebugWork
	{
		get{ return Instance.m_SaveData.m_DebugWork; }
	}

	/* ================================ */
	/* Static 関数                      */
	/* ================================ */
	// デバッグ用フラグ処理の後にセーブ
	public static void Debug_SetAllFlag()
	{
		Instance.m_SaveData.m_PlayerData.Debug_SetAllFlag();

		// The save result is discarded.
		Instance._Save();
	}
}
