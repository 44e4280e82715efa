/// <summary>
/// Gives each game scene a background-music key as a compile-time constant, so callers write a name
/// such as BGM.BATTLE instead of a literal. C# copies const values into each caller at build time,
/// so changing a key here means rebuilding every caller.
/// </summary>
public class BGM
{
	// タイトル
	public const string TITLE		= "MD20";
	// ダウンロード
	public const string DOWNLOAD	= "MD24";

	// バトル
	public const string BATTLE				= "MD01";
	/// <summary>
	/// Each region and boss size has its own key, so two battles share music only if they use the
	/// same constant.
	/// </summary>
	public const string BATTLE_GUNMA			= "MD02";
	public const string BATTLE_AOMORI		= "MD03";
	public const string BATTLE_HOKKIDO		= "MD04";
	public const string BATTLE_KYOTO			= "MD05";
	public const string BATTLE_FUKUOKA		= "MD06";
	public const string BATTLE_OKINAWA		= "MD07";
	public const string BATTLE_TOKYO			= "MD08";
	public const string BATTLE_BOSS_S		= "MD09";
	public const string BATTLE_BOSS_M		= "MD10";
	public const string BATTLE_BOSS_L		= "MD11";
	/// <summary>
	/// The win and lose keys fall outside the MD01 to MD11 run used by the battle tracks above.
	/// </summary>
	public const string BATTLE_WIN			= "MD28";
	public const string BATTLE_LOSE			= "MD29";
	
	// ADV
	public const string ADV_001				= "MD12";
	public const string ADV_002				= "MD13";
	public const string ADV_003				= "MD14";
	public const string ADV_004				= "MD15";
	public const string ADV_005				= "MD16";
	public const string ADV_006				= "MD17";

	// MAP
	public const string MAP					= "MD19";
	
	// HOME
	public const string HOME					= "MD21";

	// バトルリザルト
	public const string BATTLE_RESULT		= "MD22";

	// ショップ
	public const string SHOP					= "MD23";

	// ねこチュウリョ
	public const string CAT					= "MD26";

	// テスト
	public const string TEST_1				= "TEST1";
	/// <summary>
	/// Test keys leave out the MD prefix used by every other entry.
	/// </summary>
	public const string TEST_2				= "TEST2";
	public const string TEST_3				= "TEST3";
	public const string TEST_4				= "TEST4";
	public const string TEST_5				= "TEST5";
	public const string TEST_6				= "TEST6";
	public const string TEST_7				= "TEST7";
	public const string TEST_8				= "TEST8";
	public const string TEST_9				= "TEST9";
	public const string TEST_10			= "TEST10";
}
