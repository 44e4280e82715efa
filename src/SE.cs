/*
 * Gives sound-effect keys names, grouped by screen: basic interface, battle, battle result, growth
 * and gacha. Some keys appear under more than one name, so those names play the same sound:
 * "0001", "0002", "0006" and "0012" each occur more than once. Most keys are four digits, but
 * TYPE_SET and the monitor entries use a different form.
 */
using UnityEngine;

public class SE {

	// 基本
	public const string NONE		= "";
	public const string CURSOR	= "0001";
	public const string OK		= "0202";
	public const string CANCEL	= "0203";
	public const string MENU_OPEN		= "0204";
	public const string MINI_OPEN		= "0205";
	public const string CHANGE_A		= "0207";
	public const string TITLE_BELL		= "0301";
	
	/// <summary>
	/// NUM_CHANGE, UNIT_SET and GACHA_CARD_DROP all hold "0006", so changing this key changes all
	/// three sounds.
	/// </summary>
	public const string NUM_CHANGE	= "0006";
	public const string CARD_GRASP	= "0209";
	public const string CARD_SET	= "0211";

	public const string ERROR	= "0212";
	
	public const string TYPE_SET	= "se_2010";

	public const string MONITOR_EX	= "monitor_ex";
	public const string MONITOR_RED	= "monitor_red";

	// バトル関連
	public const string CARD_DRAW		= "0001";	//カードを引いた音→カードです
	public const string BASE_ATTACK	= "0002";	//ベース攻撃→弓です

	public const string ATTACK	= "0003";	//ユニット攻撃→刺殺

	public const string UNIT_WALK	= "0004";	//ユニットの移動音→カード移動

	public const string UNIT_DEAD	= "0005";	//ユニットが死ぬ音

	public const string UNIT_SET	= "0006";	//ユニットがセットされた

	public const string UNIT_SUMMON	= "0007";	//招集
	public const string UNIT_SUMMON2	= "0015";	//招集

	public const string MANA = "0011";	//マナチャージ

	/// <summary>
	/// SKILL and RANK_UP_IN share "0012", so the skill sound is also the rank-up hint.
	/// </summary>
	public const string SKILL	= "0012";	//ランクが上がる・必殺が溜まる　メテオ

	public const string RECOVER	= "0013";	//回復呪文実行

	public const string TURN_START = "0017"; // ターン変更時

	public const string BATTLE_START = "0252"; // バトル開始時

	public const string COIN_TOSS = "0036"; // コイン投げの時

	public const string PASS = "0038"; // パスボタンを押した時

	public const string BASE_BREAK = "0044"; // ベース破壊時

	public const string UNIT_DEAD2 = "0045"; // ユニット死亡時（ユニットが死ぬ音2）


	// バトルリザルト
	public const string RANK_UP_IN = "0012";	//ランクが上がる予兆
	public const string RANK_UP	= "0305";	//ランクが上がる

	// ひよこの成長
	public const string LEVEL_UP	= "0352";	//成長


	// ガチャ
	public const string GACHA_DOOR_KNOCK	= "0067";	//とびらノック
	public const string GACHA_DOOR_OPEN		= "0065";	//とびらオープン
	public const string GACHA_DRAWER_OPEN	= "0046";	//引き出しオープン
	public const string GACHA_PACK_POP		= "0221";	//パック出現

	public const string GACHA_CARD_SPREAD		= "0215";	//カードをひろげる
	public const string GACHA_CARD_JUMP			= "0019";	//めくれる
	public const string GACHA_CARD_DROP			= "0006";	//着地
	public const string GACHA_CARD_ROLL			= "0216";	//カードがまわる

	public const string GACHA_STAR_POP			= "0016";	//星降る
	/// <summary>
	/// GACHA_RARE_EFFECT reuses BASE_ATTACK's key "0002", so both play the same sound.
	/// </summary>
	public const string GACHA_RARE_EFFECT		= "0002";	//光る評価
}
