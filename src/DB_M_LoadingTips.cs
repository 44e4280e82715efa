/*
テーブル：ローディングTips[M_LoadingTips]
*/
using UnityEngine;

// 管理テーブルレコード
public class M_LoadingTipsRecord : RecordMaster
{
	public int id;
	public string title;
	public string text;

	// Construct
	public M_LoadingTipsRecord(){}

	public override int ID{
		get { return id; }
	}
}

// 管理テーブルクラス
public class DB_M_LoadingTips : DB_Master<DB_M_LoadingTips, M_LoadingTipsRecord>
{
	public DB_M_LoadingTips()
	{
	}

	public override string	GetXmlFileName()
	{
		return "m_loading_tips";
	}

	/// <summary>
	/// ランダムにTipsを1件取得する. Returns null when the table is empty.
	/// </summary>
	public M_LoadingTipsRecord GetText()
	{
		if (this.m_Record.Count == 0) {
			return null;
		}
		return this.m_Record[Random.Range(0, this.m_Record.Count)];
	}
}
