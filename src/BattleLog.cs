/*
 * Holds every log entry of one game as an ordered list of key-value dictionaries plus a battle ID;
 * Add appends an entry and Clear empties the list.
 */
using System.Collections.Generic;


/// <summary>
/// １ゲームの全てのログを持つ
/// </summary>
public class BattleLog
{
    public List<Dictionary<string, object>> m_log;
    public uint m_battleID;

    //--------------------------------------------
    public BattleLog()
    {
        m_log = new List<Dictionary<string, object>>();
    }

    /// <summary>
    /// ログの追加
    /// </summary>
    /// <param name="log">ログ情報</param>
    public void Add(Dictionary<string, object> log)
    {
        m_log.Add(log);
    }

    /// <summary>
    /// クリア
    /// </summary>
    public void Clear()
    {
        m_log.Clear();
    }
}
