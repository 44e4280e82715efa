/*
テーブル：クエストイベント[M_QuestEvent]
*/
using System;

// 管理テーブルレコード
public class M_QuestEventRecord : RecordMaster
{
	public int id;
	public int area_id;							//イベントのエリア
	public string quest_category;				//TempWork.m_questEventCategory
	public int start_date;						//開始UNIX日時
	public int end_date;						//終了UNIX日時

	// Construct
	public M_QuestEventRecord(){}

	public override int ID{
		get { return id; }
	}
}

// 管理テーブルクラス
public class DB_M_QuestEvent : DB_Master<DB_M_QuestEvent, M_QuestEventRecord>
{
	public DB_M_QuestEvent()
	{
	}

	public override string	GetXmlFileName()
	{
		return "m_quest_event";
	}

	/// <summary>
	/// 開催中のイベントを取得する. The first event with start_date &lt;= now &lt; end_date, or null.
	/// </summary>
	public M_QuestEventRecord GetEnable()
	{
		DateTime now = DateTime.Now;
		foreach (M_QuestEventRecord rec in this.m_Record) {
			// The range is half-open, so an event is over at its end_date second. Records are
			// tried in table order, and the first match wins when events overlap.
			if (ComFunc.UnixTimestamp2DateTime(rec.start_date) <= now && now < ComFunc.UnixTimestamp2DateTime(rec.end_date)) {
				return rec;
			}
		}
		return null;
	}
}
