/*
 * Stores one battle log record as a string-keyed dictionary and packs repeated events into
 * comma-joined strings under fixed keys: draws under "draw", console events under "ev" and skill
 * uses under "s". Writers append with the Add methods. Readers call Init with a loaded dictionary,
 * then GetDraw returns the drawn deck indices one per call, while GetConsoleEvent and GetSkill
 * split their lists in full. All console event kinds share "ev", so their relative order is kept.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// BattleLogの１レコード分の情報
/// </summary>
public class BattleLogRecord
{
    public Dictionary<string, object> m_dict = new Dictionary<string, object>();

    /// <summary>
    /// Draw list split from "draw" and the read cursor into it; null until the first GetDraw after
    /// Init.
    /// </summary>
    private string[] m_tblDraw;
    private int m_idxDraw;

    public BattleLogRecord()
    {
        m_tblDraw = null;
    }

    /// <summary>
    /// 値を情報に追加する
    /// </summary>
    public void Add(string key, object obj)
    {
        m_dict.Add(key, obj);
    }

    /// <summary>
    /// 値を取り出す
    /// </summary>
    public object Get(string key)
    {
        if (!m_dict.ContainsKey(key)) {
			return null;
		} 
		return m_dict[key];
    }

    /// <summary>
    /// int型の値を返す
    /// </summary>
    public int GetInt(string key)
    {
        // A missing key gives null, which Convert.ToInt32 turns into 0.
        return Convert.ToInt32(Get(key));
    }

    /// <summary>
    /// string型の値を情報から取り出す
    /// </summary>
    public string GetString(string key)
    {
        // A missing key throws here, since Get returns null.
        return Get(key).ToString();
    }

    /// <summary>
    /// 山札引きのカードを追加する。
    /// </summary>
    public void AddDraw(int deckIndex)
    {
        if (!m_dict.ContainsKey("draw"))
        {
            m_dict.Add("draw", deckIndex.ToString());
        }
        else
        {
            // The stored object is concatenated as a string, so calls with 3 and then 7 leave
            // "3,7".
            m_dict["draw"] += "," + deckIndex.ToString();
        }
    }

    /// <summary>
    /// 山札引きが発生した時に呼び出す
    /// </summary>
    /// <returns>山札の引かれたカード</returns>
    public int GetDraw()
    {
        // -1 means no draw is left or none was logged; with "3,7" stored, calls return 3, 7, then
        // -1.
        int draw = -1;

        // The list is split only once; Init clears the table so a newly loaded record is split
        // afresh.
        if (m_tblDraw == null && m_dict.ContainsKey("draw"))
        {
            m_tblDraw = m_dict["draw"].ToString().Split(',');
            m_idxDraw = 0;
        }

        if (m_tblDraw != null && m_tblDraw.Length > m_idxDraw)
        {
            draw = Convert.ToInt32(m_tblDraw[m_idxDraw]);
            m_idxDraw++;
        }

        return draw;
    }


    /// <summary>
    /// スキルが発動された時のコンソールのイベントを追加
    /// </summary>
    /// <param name="x">カードの位置</param>
    public void AddConsoleEventUseSkilll(int x, int y)
    {
        // A skill event is written as "x_y", so x 2 and y 1 give "2_1".
        string r = x + "_" + y;
        if (!m_dict.ContainsKey("ev"))
        {
            m_dict.Add("ev", r);
        }
        else
        {
            m_dict["ev"] += "," + r;
        }
    }

    /// <summary>
    /// リロードが呼ばれた時のコンソールコマンドを登録。
    /// </summary>
    public void AddConsoleEventReload()
    {
        string r = "relo";
        if (!m_dict.ContainsKey("ev"))
        {
            m_dict.Add("ev", r);
        }
        else
        {
            m_dict["ev"] += "," + r;
        }
    }

    /// <summary>
    /// コンティニューのイベントを追加する。
    /// </summary>
    public void AddConsoleEventContinue()
    {
        string r = "cnti";
        if (!m_dict.ContainsKey("ev"))
        {
            m_dict.Add("ev", r);
        }
        else
        {
            m_dict["ev"] += "," + r;
        }
    }

    /// <summary>
    /// コンソールイベントを取得する
    /// </summary>
    public string[] GetConsoleEvent()
    {
        // Entries come back in logged order, mixing "x_y", "relo" and "cnti"; null when none was
        // logged.
        if (m_dict.ContainsKey("ev"))
        {
            return m_dict["ev"].ToString().Split(',');
        }

        return null;
    }

    /// <summary>
    /// カードのスキル発動を登録する。
    /// </summary>
    /// <param name="x">カードの座標</param>
    /// <param name="y">カードの座標</param>
    public void AddSkill(int x, int y)
    {
        if (!m_dict.ContainsKey("s"))
        {
            m_dict.Add("s", x + "_" + y);
        }
        else
        {
            m_dict["s"] += "," + x + "_" + y;
        }
    }

    /// <summary>
    /// スキル発動情報を取得する。
    /// </summary>
    public string[] GetSkill()
    {
        if (m_dict.ContainsKey("s"))
        {
            return m_dict["s"].ToString().Split(',');
        }
        return null;
    }

    /// <summary>
    /// 初期化する。
    /// ログの記録ではない場合（読み込みの場合）、引数にログを渡す。
    /// </summary>
    /// <param name="log">ログ。指定しないと空のログ</param>
    public void Init(Dictionary<string, object> log = null)
    {
        // Null starts an empty record for writing; a given dictionary is used as is for reading.
        if (log == null)
        {
            m_dict = new Dictionary<string, object>();
        }
        else
        {
            m_dict = log;
        }
        m_tblDraw = null;
        m_idxDraw = 0;
    }
}
