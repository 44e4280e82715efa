/*
 * Loads one stage's rhythm camera records from a binary resource into a static array of 88-byte
 * records, and hands them out by index. Load reads the whole file once per stage, parsing each
 * record field by field in declaration order. The static table, record count and stage number are
 * shared by every caller. GetRecordNum and GetTable rely on Load having run, and Release clears
 * the cache so the next Load reads the file again.
 */
using System;
using UnityEngine;

/// <summary>
/// One camera record. Its fields add up to 88 bytes: six float triples (72), Len (4), Time and
/// ActTime (2 each), two Flag shorts (4), ChOffset (1) and three ActType bytes (3).
/// </summary>
public class RHYTHM_CAMERA_REC
{
	public float[] BCam = new float[3];
	public float[] MCam = new float[3];
	public float[] CCam = new float[3];
	public float[] BTgt = new float[3];
	public float[] MTgt = new float[3];
	public float[] CTgt = new float[3];
	public float Len;
	public UInt16 Time;
	public UInt16 ActTime;
	public UInt16[] Flag = new UInt16[2];
	public byte ChOffset;
	public byte[] ActType = new byte[3];

	
	/// <summary>
	/// Lists only the six float triples, one per line, in the order BCam, MCam, CCam, BTgt, MTgt,
	/// CTgt; Len and the integer fields are left out.
	/// </summary>
	public override string	ToString()
	{
		string ret = string.Empty;
		
		ret += ("BCam " + BCam[0] + ", " + BCam[1] + ", " + BCam[2] + "\n");
		ret += ("BCam " + MCam[0] + ", " + MCam[1] + ", " + MCam[2] + "\n");
		ret += ("BCam " + CCam[0] + ", " + CCam[1] + ", " + CCam[2] + "\n");
		ret += ("BCam " + BTgt[0] + ", " + BTgt[1] + ", " + BTgt[2] + "\n");
		ret += ("BCam " + MTgt[0] + ", " + MTgt[1] + ", " + MTgt[2] + "\n");
		ret += ("BCam " + CTgt[0] + ", " + CTgt[1] + ", " + CTgt[2] + "\n");
		
		return ret;
	}
}

public class LhythmCameraTable {

	public static RHYTHM_CAMERA_REC[]	m_DataTbl = null;

	const	int	TBL_SIZE = 88;
	static	int m_dataVal = 0;
	static int	m_stageNo = -1;

	public LhythmCameraTable()
	{
	}

	
	public static void	Load( int stageNo )
	{
		// Skips the reload when this stage is already cached.
		if( ( m_DataTbl == null )|| ( m_stageNo != stageNo ) )
		{
			// File numbers are one-based and two digits wide, so stageNo 0 reads
			// app_rhythm_camera_01 and stageNo 11 reads app_rhythm_camera_12.
			string path = GameDefine.RESOURCE_ROOT + "Table/app_rhythm_camera_" + String.Format("{0:D2}", stageNo + 1);
			Debug.Log("LhythmCameraTable load file:" + path);
			TextAsset bin = (TextAsset)Resources.Load(path);

			// Integer division drops any trailing partial record; for example, 200 bytes give 2
			// records and the last 24 bytes are ignored.
			m_dataVal = bin.bytes.Length / TBL_SIZE;
			m_DataTbl = new RHYTHM_CAMERA_REC[m_dataVal];
			int		index = 0;

			for(int i = 0; i < m_dataVal; i++)
			{
				m_DataTbl[i] = new RHYTHM_CAMERA_REC();

				// index walks the bytes in order, moving by each field's size, and BitConverter
				// reads them in the machine's byte order.
				for(int j = 0; j < m_DataTbl[i].BCam.Length; j++)
				{
					m_DataTbl[i].BCam[j] = BitConverter.ToSingle(bin.bytes, index);
					index += 4;
				}
				for(int j = 0; j < m_DataTbl[i].MCam.Length; j++)
				{
					m_DataTbl[i].MCam[j] = BitConverter.ToSingle(bin.bytes, index);
					index += 4;
				}
				for(int j = 0; j < m_DataTbl[i].CCam.Length; j++)
				{
					m_DataTbl[i].CCam[j] = BitConverter.ToSingle(bin.bytes, index);
					index += 4;			
				}

				for(int j = 0; j < m_DataTbl[i].BTgt.Length; j++)
				{
					m_DataTbl[i].BTgt[j] = BitConverter.ToSingle(bin.bytes, index);
					index += 4;
				}
				for(int j = 0; j < m_DataTbl[i].MTgt.Length; j++)
				{
					m_DataTbl[i].MTgt[j] = BitConverter.ToSingle(bin.bytes, index);
					index += 4;
				}
				for(int j = 0; j < m_DataTbl[i].CTgt.Length; j++)
				{
					m_DataTbl[i].CTgt[j] = BitConverter.ToSingle(bin.bytes, index);
					index += 4;
				}

				m_DataTbl[i].Len = BitConverter.ToSingle(bin.bytes, index);
				index += 4;

				m_DataTbl[i].Time = BitConverter.ToUInt16(bin.bytes, index);
				index += 2;

				m_DataTbl[i].ActTime = BitConverter.ToUInt16(bin.bytes, index);
				index += 2;

				for(int j = 0; j < m_DataTbl[i].Flag.Length; j++)
				{
					m_DataTbl[i].Flag[j] = BitConverter.ToUInt16(bin.bytes, index);
					index += 2;
				}

				m_DataTbl[i].ChOffset = bin.bytes[index];
				index += 1;

				for(int j = 0; j < m_DataTbl[i].ActType.Length; j++)
				{
					m_DataTbl[i].ActType[j] = bin.bytes[index];
					index += 1;
				}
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
	/// <summary>
	/// An out-of-range index returns null instead of throwing.
	/// </summary>
	public static RHYTHM_CAMERA_REC	GetTable( int index)
	{
		if( ( index < 0 )||( m_dataVal <= index ) )
			return( null );
		return( m_DataTbl[index] );
	}
}
