/*
テーブル：攻撃エリア[M_AtkArea]
*/
using System.Collections.Generic;
using UnityEngine;

/// ワーク変数
public class AtkAreaWork
{
    public string name;									//	名称
	public Dictionary<string, int>[] data;				//	荒野（カードが置けるエリア）データ
	public int targetVal;								//	対象数

	public AtkAreaWork()
	{
	}

	/// <summary>
	/// Replaces the name and target count, and allocates one empty coordinate dictionary per area
	/// cell, so length must equal the number of cells the caller will fill.
	/// </summary>
	public void Init(string name, int length, int targetVal)
	{
		this.name = name;
		data = new Dictionary<string, int>[length];

		for(int i=0; i<length; i++)
		{
			data[i] = new Dictionary<string, int>();
		}
		
		this.targetVal = targetVal;
	}
}

// 管理テーブルレコード
public class M_AtkAreaRecord : RecordMaster
{
    public int id;                  // master unique id. defined by eternal Server
    public string name;
    /// <summary>
    /// Comma-separated cells, each written as x_y, which GetAreaTable reads.
    /// </summary>
    public string area;
    public int targetVal;		//対象数

	// Construct
	public M_AtkAreaRecord(){}

	public M_AtkAreaRecord(int id, string name, string area, int targetVal)
	{
		this.id = id;
		this.name = name;
		this.area = area;
		this.targetVal = targetVal;
	}

	public override int ID{
		get { return id; }
	}

	// エリアワーク取得
	public AtkAreaWork GetAreaTable()
	{
		AtkAreaWork work  = new AtkAreaWork();

		// Parses an area such as "1_2,3_4" into two cells, {x=1,y=2} and {x=3,y=4}. An empty
		// string, a cell without '_' or a non-number throws.
		string[] tbl1 = area.Split(',');
		work.Init(name, tbl1.Length, targetVal);

		for(int i=0; i<tbl1.Length; i++)
		{
			string[] tbl2 = tbl1[i].Split('_');
			work.data[i].Add("x", int.Parse(tbl2[0]));
			work.data[i].Add("y", int.Parse(tbl2[1]));
		}

		return work;
	}
}

// 管理テーブルクラス
public class DB_M_AtkArea : DB_Master<DB_M_AtkArea, M_AtkAreaRecord>
{
    // 攻撃エリアテーブル
    Dictionary<int, AtkAreaWork> m_areaDataTable = new Dictionary<int, AtkAreaWork>();

    public DB_M_AtkArea()
    {
    }

	public override string	GetXmlFileName()
	{
		return "m_atk_area";
	}

    // レコード追加
    public override void Add(M_AtkAreaRecord recodeAdd)
    {
        base.Add(recodeAdd);
        // Caches the parsed area under the record id after the base add. A repeated id replaces
        // the cached entry rather than throwing.
        m_areaDataTable[recodeAdd.id] = recodeAdd.GetAreaTable();

    }

    /// テーブルデータ取得
    public AtkAreaWork GetData(int index)
    {
        // Looks up by record id, not by list position. An id that was never added throws
        // KeyNotFoundException.
        return m_areaDataTable[index];
    }
}
