/// <summary>
/// バトルログの保存. Holds the log of the running battle (BattleLog, one record per turn) and the
/// record of the current turn (LogWork), and keeps the log in save/BattleLog_&lt;battle id&gt; so that
/// a battle can resume by replaying it.
/// </summary>
public class SaveBattleLog : SingletonMonoBehaviour<SaveBattleLog>
{
	private static BattleLog m_battleLog = new BattleLog();
	private static BattleLogRecord m_logWork = new BattleLogRecord();

	/// <summary>
	/// 実行中のバトルのログ
	/// </summary>
	public static BattleLog BattleLog
	{
		get { return m_battleLog; }
	}

	/// <summary>
	/// 現在のターンのログ. Written in live play, read while a resumed battle replays.
	/// </summary>
	public static BattleLogRecord LogWork
	{
		get { return m_logWork; }
	}

	private static SaveDataCtroler<BattleLog> GetCtroler(uint battleID)
	{
		return new SaveDataCtroler<BattleLog>("BattleLog_" + battleID);
	}

	/// <summary>
	/// 指定バトルのログを読む. With no file the log is empty (and is saved so).
	/// </summary>
	public void Load(uint battleID)
	{
		BattleLog log = new BattleLog();
		log.m_battleID = battleID;
		GetCtroler(battleID).Load(ref log);
		m_battleLog = log;
	}

	/// <summary>
	/// ログを保存する
	/// </summary>
	public void Save()
	{
		GetCtroler(m_battleLog.m_battleID).Save(m_battleLog);
	}

	/// <summary>
	/// ログを消す. The battle id is kept.
	/// </summary>
	public void Clear()
	{
		m_battleLog.Clear();
		m_logWork.Init();
	}

	/// <summary>
	/// 指定ターンのログがあるか
	/// </summary>
	public bool CheckLog(int turn)
	{
		return turn >= 0 && turn < m_battleLog.m_log.Count;
	}

	/// <summary>
	/// LogWorkを指定ターンのログにする. -1, or a turn with no log, starts an empty record.
	/// </summary>
	public void SetLogWork(int turn)
	{
		if (CheckLog(turn)) {
			m_logWork.Init(m_battleLog.m_log[turn]);
		} else {
			m_logWork.Init();
		}
	}

	/// <summary>
	/// LogWorkをログの最後に加える (the turn just ended).
	/// </summary>
	public void WriteLogWork()
	{
		m_battleLog.Add(m_logWork.m_dict);
	}
}
