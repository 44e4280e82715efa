/// <summary>
/// ショップメニュアイテムの値段設定
/// </summary>
public class TradeList
{
    // 値段格納
    public int[] m_cost;
    // 値段形態出力
    public int[] m_val;
    // 値段個数
    public int m_workVal;
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public TradeList()
    {
        // Both arrays share one fixed capacity of AREA_WORK_NUM (32) entries; the array size is
        // the only limit on how many prices can be added.
        m_val = new int[SaveDataDefina.AREA_WORK_NUM];
        m_cost = new int[SaveDataDefina.AREA_WORK_NUM];
        m_workVal = 0;
    }

    /// <summary>
    /// 値段指定
    /// 引数:値段出力形
    ///引数:値段
    /// </summary>
    public void Add(int cost, int val)
    {
        // The 33rd Add overruns the arrays and throws IndexOutOfRangeException, since m_workVal is
        // not checked first.
        m_val[m_workVal] = val;
        m_cost[m_workVal] = cost;
        m_workVal++;
    }
};
