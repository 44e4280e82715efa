using UnityEngine;

//ゲームで使う定数
public class GameDefine
{
	// -----------------------------------------------------------------
	// Define
	// -----------------------------------------------------------------

	// タイトルのバージョン
	public const string	APP_VERSION = "0.0.1" ;
	
	/// 基本FPS
	public const float	BASE_FLAME = 30.0f;
	
	/// 画面のアスペクト比
	public const float SCREEN_ASPECT_W = 16.0f;
	public const float SCREEN_ASPECT_H = 9.0f;
	public const uint  DEFAULT_SCREEN_PIX_W = 960;
	public const uint  DEFAULT_SCREEN_PIX_H = 540;

	// リソースのルートフォルダ
	public const string RESOURCE_ROOT_COM = "com/";
	public const string RESOURCE_ROOT_AST = "ast/";
	public const string RESOURCE_ROOT_CACHE = "cache/";

	// 通信タイムアウト
	public const float NET_WORK_TIMEOUT = 8.0f;
	
	// 容量制限
	public const int COUNT_CAP_PLAYER_COIN = 9999999;
	public const int COUNT_CAP_PLAYER_MEDAL = 9999999;
	public const int COUNT_CAP_PUZZLE_SCORE = 99999999;
	//ライブ参戦に必要なコイン
	public const int NEED_COIN_PLAY_LIVE = 100;
	
	// アセットバンドル拡張子
	public const string ASSET_BUNDLE_EXTENSION = ".ae";
	// ユニークコンテンツアセットバンドル拡張子
	public const string UC_ASSET_BUNDLE_EXTENSION = ".be";
	
	// 体力の回復時間(分)
	public const int HEAL_INTERVAL = 5;

	// 画像等のダウンロードを行わないオブジェクトのレイヤーID
	public const int LAYER_ID_GUI = 8;		// tex_keep
	public const int LAYER_ID_GUI_FRONT = 9;// tex_keep_front
	
	public const float FADE_TIME = 0.5f;
	
	// ゲーム共通キープレベル
	public const int RE_KEEP_LEVEL_COM_SE = 1100;
	// バトル中の共通
	public const int RE_KEEP_LEVEL_BATTLE = 1100;
	// カード強化画面
	public const int RE_KEEP_LEVEL_CARD = 1001;
	// チュートリアル画面
	public const int RE_KEEP_LEVEL_TUTO_BATTLE = 1002;

	//なぞるパズルの場合はIS_DEBUGフラグもあるので、ON/OFFをするのはReleaseの時のみ
	#if RELEASE
	public readonly static bool IS_DEBUG = false;
	public readonly static bool IS_USE_ASSET_BUNDLE = true;
	#else
	public readonly static bool IS_DEBUG = false;
	public readonly static bool IS_USE_ASSET_BUNDLE = true;
	#endif
	
	public static string ENC_KEY = "ENC_KEY_PLACEHOLDER";
	public static string ENC_IV = "ENC_IV_PLACEHOLDER";
	public static string ENC_KEY2 = "ENC_KEY_PLACEHOLDER";
	
	// -----------------------------------------------------------------
	// Static
	// -----------------------------------------------------------------

	// 実行環境
	public static	string	ENVIRONMENT		{ get; private set; }
	// ドメイン
	public static	string	URL_DOMAIN		{ get; private set; }
	// APIドメイン
	public static	string	URL_DOMAIN_API	{ get; private set; }
	// リソースドメイン
	public static	string	URL_DOMAIN_RES	{ get; private set; }
	// サポートURL
	public static	string	URL_QA			{ get; private set; }	
	public static	string	CLIENT_UPDATE_URL		{ get; set; }
	// プラットフォーム
	public static	string	PLATFORM		{ get; private set; }
	// ビルドしたUnityのバージョン
	public static	string UNITY_VER		{ get; private set; }
	// 言語ルートフォルダ
	public static	string RESOURCE_ROOT	{ get; private set; }

	// ゲームデータ保存先
	public readonly static string STRAGE_ROOT_ASSETS = Application.persistentDataPath + "/dat/";
	// リソースの格納ルートフォルダから置くフォルダの名前
	public readonly static string[] RESOUSE_COM_FOLDER = { 
		"Prefab",
		"3D",
		"Sound",
		"Texture",
		"Model",
		"Sprite",
		"SpriteAnime",
		"3DEffect",
		"AdvScript",
	};
	
	public readonly static string	PECULIAR_WORD_VITAL = "AP";
	public readonly static string	PECULIAR_WORD_COIN  = "霊石";
	public readonly static string	PECULIAR_WORD_LEVEL = "レベル";
	public readonly static string	PECULIAR_WORD_FRIEND_PT  = "フレンドポイント";
	public readonly static string	PECULIAR_WORD_MEDAL  = "モンスターポイント";
	public readonly static string	PECULIAR_WORD_LEVEL_MAX = "<color=#fff04c>限界</color>";
	public readonly static string	PECULIAR_WORD_LEVEL_CAP_MAX = "<color=#FF2828FF>限界</color>";
	public readonly static string	PECULIAR_WORD_COLOSSEUM_PT  = "コロシアムポイント";
	public readonly static string	PECULIAR_WORD_EVENT_PT  = "イベントポイント";
	// -----------------------------------------------------------------
	// Method
	// -----------------------------------------------------------------
	
	/// <summary>
	/// Starts up.
	/// </summary>
	/// <param name='env'>Env.</param>
	public static void StratUp(string env){
		ENVIRONMENT		= "production";
		
		if(env == string.Empty){
			env = ENVIRONMENT;
		}
		
		switch( env ){
		case "local":
			URL_DOMAIN_API	= "http://localhost/api/";
			URL_DOMAIN_RES	= "http://localhost/res/";
			URL_DOMAIN			= "http://localhost/"		;
			URL_QA			= "http://www.support.example/support/us.html";
			break;
		case "development":
			URL_DOMAIN_API	= "http://203.0.113.10:8000/api/";
			URL_DOMAIN_RES	= "http://203.0.113.10:8000/res/";
			URL_DOMAIN			= "http://203.0.113.10:8000/"	;
			URL_QA			= "http://www.support.example/support/us.html";
			break;
		case "production":
			URL_DOMAIN_API	= "https://api.game.example/api/";
			URL_DOMAIN_RES	= "http://cache.game.example/res/";
			URL_DOMAIN			= "https://api.game.example/"	;
			URL_QA			= "https://www.support.example/support/us.html";
			break;
		case "debug":
			URL_DOMAIN_API	= "http://dev.game.example:9000/api/";
			URL_DOMAIN_RES	= "http://dev.game.example:9000/res/";
			URL_DOMAIN			= "http://dev.game.example:9000/";
			URL_QA			= "http://www.support.example/support/us.html";			
			break;
		case "staging":
			URL_DOMAIN_API	= "http://203.0.113.10:9200/api/";
			URL_DOMAIN_RES	= "http://203.0.113.10:9200/res/";
			URL_DOMAIN			= "http://203.0.113.10:9200/";
			URL_QA			= "http://www.support.example/support/us.html";
			break;
		}
			
		CLIENT_UPDATE_URL	= string.Empty;

		UNITY_VER			= Application.unityVersion;
		
		//crc変更対応
		PLATFORM			= "and";
		URL_DOMAIN_RES		= URL_DOMAIN_RES + PLATFORM + "/" + UNITY_VER + "/";
		
		switch( Application.systemLanguage )
		{
		case SystemLanguage.Japanese: RESOURCE_ROOT = "ja/"; break;
		case SystemLanguage.English: RESOURCE_ROOT = "en/"; break;
		case SystemLanguage.French: RESOURCE_ROOT = "fr/"; break;
		case SystemLanguage.German: RESOURCE_ROOT = "ge/"; break;
		case SystemLanguage.Italian: RESOURCE_ROOT = "it/"; break;
		case SystemLanguage.Spanish: RESOURCE_ROOT = "sp/"; break;
		default:  RESOURCE_ROOT = "en/"; break;	// 日本語と選択した言語以外が選択された場合のデフォルトは英語
		}
	}

}
