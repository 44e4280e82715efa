/// <summary>
/// Holds constants for save data: work-area sizes, item limits, slot, stage and score counts, the
/// save and user data names, and SLOP_EMPTY. TradeList sizes its two arrays with AREA_WORK_NUM.
/// </summary>
class SaveDataDefina
{
    // セーブデータに使用している定数
    //持ち物の最大値
    public const int RATE_WROK_VAL = 32;
    // 持ち物の最大値
    public const int ITEM_WORK_VAL = 64;
    // 持ち物の最大値
    public const int ITEM_HAVE_MAX = 99;
    // アイテムの所持スロット
    public const int ITEM_SLOT_VAL = 4;
    //エリアの最大値
    public const int AREA_WORK_NUM = 32;
    // ステージ数
    public const int STAGE_NUM = 10;
    // ハイスコアの最大数
    public const int SCORE_WORK_NUM = 320;
    // セーブデータ名
    public const string SAVE_DATA_NAME = "GameData";
    // ユーザーデータ名
    public const string SAVE_USER_NAME = "UserData";
    //２の２８乗(0xFFFFFFF)格納してはいけない
    public const int SLOP_EMPTY = 0x0FFFFFFF;
}
