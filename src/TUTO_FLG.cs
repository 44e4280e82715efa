/// <summary>
/// Implicit values from zero; MAX counts the flags, so add new ones just above it.
/// </summary>
public enum TUTO_FLG
{
	QUEST_START,			// クエスト開始
	CARD_COMBINE,			// カード合成
	FIRST_BUY,				//初の購入
	TUTO_CLEAR_HOME,		// ホーム画面チュートリアル終了 ※memo223 ヘルプ表示制御用
	MAX,
};
