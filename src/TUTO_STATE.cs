/// <summary>
/// Steps run in order from zero, so a later state means more of the tutorial has been passed.
/// </summary>
public enum TUTO_STATE
{
	AGREEMENT = 0,	//はじめから規約
	NAME_ENTRY,		//名前設定
	DATA_DL_TUTO,	//データDL
	PROLOG_ADV_1,	//プロローグAdv開始
	PROLOG_ADV_2,	//プロローグAdvイーリス登場
	PROLOG_ADV_3,	//プロローグAdv終了
	BATTLE_START_01,//バトル開始
	BATTLE_TURN_01_01,//初回攻撃前セリフ
	BATTLE_TURN_01_02,//初回攻撃後セリフ
	BATTLE_TURN_02_01,//2ターン目開始時の会話
	BATTLE_TURN_02_02,//2ターン目 枯渇効果砲発射時の会話
	BATTLE_TURN_02_03,//  枯渇効果砲発射後の会話
	BATTLE_TURN_03_01,//3ターン目  技のコンボカット説明
	BATTLE_TURN_03_02,//3ターン目 砲攻撃後、顔カット説明
	BATTLE_TURN_04_01,//4ターン目開始 必殺技説明
	BATTLE_TURN_05_01,//5ターン目開始 ライブボーナス説明
	BATTLE_TURN_06_01,//6ターン目開始 ライブ出撃枠推奨説明
	BATTLE_TURN_07_01,//7ターン目開始 召喚と戦闘終了
	BATTLE_TURN_07_02,//カット絵説明
	BATTLE_TURN_08_01,//8ターン目 ジーちゃん降臨
	BATTLE_END_01,	//バトル終了
	DECK_01,		//デッキ編成開始
	DECK_02,		//デッキ名前変更
	DECK_03,		//デッキ終了
	QUEST_01,		//クエスト出撃
	QUEST_02,
	BATTLE_11,		//バトル攻撃シーン
	BATTLE_12,
	BATTLE_RESULT_01,//結果画面アニメー10枚のカードが突撃してくる。
	BATTLE_RESULT_02,//超☆効果砲エネルギーボーナス説明
	BATTLE_RESULT_03,//未所持カードがあります↓カルチェに行く。
	END_ADV_1,		// チュートリアルエンディングシーン
	GACHA,			//ガチャ
	END_ADV_2,		// チュートリアルエンディングシーン2
	/// <summary>
	/// DATA_DL and ALL_CLEAR sit far above the step range so that new steps can be inserted without
	/// clashing.
	/// </summary>
	DATA_DL = 0xFE,	//データDL(ゲーム初期時)
	ALL_CLEAR = 0xFF,	// チュートリアル終了
	/// <summary>
	/// NUM is 256, one past the top sentinel, and is not the count of real steps.
	/// </summary>
	NUM = 0x100,	//総数
};
