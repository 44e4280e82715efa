/*
 * Loads one stage's rhythm score records, 8 bytes each, from a binary resource into a static
 * cache, and builds a running total of their Time values alongside. Load rebuilds only when the
 * stage changes or after Release, and the other accessors read the cached arrays.
 */
using System;
using UnityEngine;

public class RHYTHM_SCORE_REC
{
	public UInt16 Time;
	public UInt16 MarkAll;

	public byte[] MarkType = new byte[4];
}

public class LhythmScoreTable {

	public static RHYTHM_SCORE_REC[]	m_DataTbl = null;

	/// <summary>
	/// Time (2) + MarkAll (2) + four MarkType bytes (4).
	/// </summary>
	const	int	TBL_SIZE = 8;
	static int	m_dataVal = 0;
	static int	m_stageNo = -1;
	static int[]	m_TimeTable = null;

	public LhythmScoreTable()
	{
	}

	public static void	Load( int stageNo )
	{
		if( ( m_DataTbl == null )|| ( m_stageNo != stageNo ) )
		{
			string path = GameDefine.RESOURCE_ROOT + "Table/app_rhythm_score_" + String.Format("{0:D2}", stageNo + 1);
			Debug.Log("LhythmScoreTable load file:" + path);
			TextAsset bin = (TextAsset)Resources.Load(path);

			m_dataVal = bin.bytes.Length / TBL_SIZE;
			m_DataTbl = new RHYTHM_SCORE_REC[m_dataVal];
			m_TimeTable = new int[m_dataVal];
			int		index = 0;
			int		time_tmp = 0;

			for(int i = 0; i < m_dataVal; i++)
			{
				m_DataTbl[i] = new RHYTHM_SCORE_REC();

				m_DataTbl[i].Time = BitConverter.ToUInt16(bin.bytes, index);
				index += 2;

				m_DataTbl[i].MarkAll = BitConverter.ToUInt16(bin.bytes, index);
				index += 2;

				for(int j = 0; j < m_DataTbl[i].MarkType.Length; j++)
				{
					m_DataTbl[i].MarkType[j] = bin.bytes[index];
					index += 1;
				}
				// m_TimeTable holds cumulative times; for example, Time values 10, 20 and 5 give
				// 10, 30 and 35.
				time_tmp += m_DataTbl[i].Time;
				m_TimeTable[i] = time_tmp;
			}
			m_stageNo = stageNo;
		}
	}

	public static void	Release()
	{
		m_DataTbl = null;
		m_stageNo = -1;
	}

	public static int	GetRecordNum(){	return( m_dataVal ); }
	public static RHYTHM_SCORE_REC	GetTable( int index)
	{
		if( ( index < 0 )||( m_dataVal <= index ) )
			return( null );
		return( m_DataTbl[index] );
	}
	public static RHYTHM_SCORE_REC[] GetTable()
	{
		return( m_DataTbl);
	}
	public static int[] GetTimeTable()
	{
		return( m_TimeTable);
	}

	/// <summary>
	/// Counts the records whose MarkType entry at instType is nonzero; instType must be 0 to 3, and
	/// Load must have run first.
	/// </summary>
	public static int GetMarkNum( int instType )
	{
		int cnt = 0;
		int i;
		
		for( i = 0; i < m_DataTbl.Length; i++ )
		{
			if( m_DataTbl[i].MarkType[instType] > 0 )
				cnt++;
		}

		return( cnt );
	}
}
