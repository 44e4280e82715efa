/*
 * Loads rhythm stage records from the binary app_rhythm_stage asset into static storage and
 * answers lookups by stage, part and rank. RhythmStageTable.Load also loads the
 * RhythmStageTableMess string table, which RHYTHM_STAGE_DATA.GetName uses to turn a record's name
 * index into text. Each record holds a name index, a position, two rank thresholds for each of
 * four parts, and a level for each part. GetRank compares a point total against the thresholds to
 * place it in rank 0, 1 or 2.
 */
using System;

using UnityEngine;





/// <summary>
/// テーブル情報
/// </summary>
public class RhythmStageTableMess : MesSysTableBase
{
	public RhythmStageTableMess() {}

	/// <summary>
	///	インスタンスの初期化 
	/// </summary>
	static public void InitInstance()
	{
		// Clears the string array, so Load must run again before Get is called.
		m_mess = null;
	}
	
	/// <summary>
	/// 解放
	/// </summary>
	static public void Release()		{ m_mess = null; }
	
	/// <summary>
	/// 読み込み
	/// </summary>
	static public void Load()
	{
		Load( "Table/app_rhythm_stage_mes", out m_mess );
	}

	/// <summary>
	/// メッセージを取得
	/// </summary>
	public static string Get(int index)
	{
        // Indices at or past the end of the table give the placeholder "dummy". Get needs Load to
        // have run first, because m_mess starts out null.
        if ( index >= m_mess.Length ) {
            return "dummy";
        }
        
		return ( m_mess[index] );
	}


	private static string[]				m_mess = null;

}












//-------------------------------------------------------------------------------

public class RHYTHM_STAGE_DATA
{
    /// <summary>
    /// Index into the RhythmStageTableMess strings, resolved by GetName.
    /// </summary>
    public int			name;
    public int      PosX;
    public int      PosY;
    /// <summary>
    /// Two thresholds per part for four parts, addressed as partNo*2 + rank.
    /// </summary>
    public int[]    RankValue = new int[8];
    public byte[]   Level  = new byte[4]; // ちょうし用のレベル

    public RHYTHM_STAGE_DATA() {
    }

    public string GetName()         { return ( RhythmStageTableMess.Get( name ) ); }
}











public class RhythmStageTable
{
    public  static  RHYTHM_STAGE_DATA[]   m_DataTbl = null;

    // １ステージサイズ＋ダミー用（リズムゲーム用のアファイル内データのサイズ）
    private const   int     TBL_SIZE = 48;

    /// <summary>
    /// Record count set by Load. GetTable's bounds check relies on it, and Release does not reset
    /// it.
    /// </summary>
    private static  int m_dataVal;
    


    //-----------------------------

    // テーブル情報の読みこみ
    public static void Load()
    {
        if ( m_DataTbl == null ) {
            int cnt,cnt1, bytePos;

            // ファイルの取得
            string pName = GameDefine.RESOURCE_ROOT+"Table/app_rhythm_stage";
            
            // Loading the message table here lets GetName work on any record once Load returns.
            RhythmStageTableMess.Load();

            Debug.Log( "RhythmStageTable load file:"+pName );

            TextAsset pTbl = (TextAsset)Resources.Load( pName );

            // 
            m_dataVal = ((pTbl.bytes.Length)/TBL_SIZE);
            
            m_DataTbl = new RHYTHM_STAGE_DATA[m_dataVal];

            bytePos = 0;
            
            for ( cnt = 0; cnt < m_dataVal; cnt++ ) {
                m_DataTbl[cnt] = new RHYTHM_STAGE_DATA();
        
                // 名称「(mes_sys.csv)index」
                m_DataTbl[cnt].name = System.BitConverter.ToInt32( pTbl.bytes, bytePos );
                bytePos += sizeof(int);

                // POSX
                m_DataTbl[cnt].PosX = System.BitConverter.ToInt32( pTbl.bytes, bytePos );
                bytePos += sizeof(int);

                // POSY
                m_DataTbl[cnt].PosY = System.BitConverter.ToInt32( pTbl.bytes, bytePos );
                bytePos += sizeof(int);

                // ランク分け
                for ( cnt1 = 0; cnt1 < 8; cnt1++ ) {
                    m_DataTbl[cnt].RankValue[cnt1] = System.BitConverter.ToInt32( pTbl.bytes, bytePos );
                    bytePos += sizeof(int);
                }

                // ちょうし（レア度）
                for ( cnt1 = 0; cnt1 < 4; cnt1++ ) {
                    m_DataTbl[cnt].Level[cnt1] = (byte)pTbl.bytes[bytePos];
                    bytePos += sizeof(byte);
                }
            }
        }
    }
    
    // テーブル情報の解放
    public static void Release()
    {
        m_DataTbl = null;
    }

    // テーブルの情報数を取得
    public static int GetRecordNum()
    {
        return ( m_dataVal );
    }

    // 引数の情報数のテーブル情報を取得
    public static RHYTHM_STAGE_DATA GetTable(int index)
    {
        // Negative or too-large indices give null, which the lookups below turn into their default
        // returns.
        if ( index < 0 || m_dataVal <= index ) {
            return null;
        }
        return ( m_DataTbl[index] );
    }

    // テーブル情報配列を返却
    public static RHYTHM_STAGE_DATA[] GetTable()
    {
        return ( m_DataTbl );
    }

    // 楽曲ステージのレベル/指定パートを返却（パートは楽曲で分けられている分類/ちょうしとか）
    public static int GetLevel(int stageNo, int partNo)
    {
        RHYTHM_STAGE_DATA pTbl = GetTable( stageNo );
        if ( pTbl == null ) {
            return 0;
        }
         
        if ( partNo >= m_dataVal ) {
            return 0;
        }
        
        return ( pTbl.Level[partNo] );
    }

    // 指定楽曲/パート/ランクの加算ポイント数を返却
    public static int GetRankValue(int stageNo, int partNo, int rankNo)
    {
        RHYTHM_STAGE_DATA pTbl = GetTable( stageNo );
        if ( pTbl == null ) {
            return 0;
        }
         
        if ( partNo >= m_dataVal ) {
            return 1;
        }
        if ( rankNo <= m_dataVal ) {
            // Example: partNo 1 with rankNo 1 reads RankValue[3], the second threshold of part 1.
            return ( pTbl.RankValue[partNo*2+rankNo] );
        }
        return ( 1 );
    }

    // 指定楽曲/パート/ランクの加算ポイント数を返却
    public static int GetRank(int stageNo, int partNo, int point)
    {
        RHYTHM_STAGE_DATA pTbl = GetTable( stageNo );
        if ( pTbl == null ) {
            return 0;
        }
        if ( partNo >= m_dataVal ) {
            return 0;
        }

        int     rank;

        // The result is the first rank whose threshold the point total reaches, or 2 when it
        // reaches neither. With part 0 thresholds {1000, 500}, a total of 700 fails 1000 and
        // passes 500, giving rank 1, while a total of 300 falls through to rank 2.
        for  ( rank = 0; rank < 2; rank++ ) {
            if ( point >= pTbl.RankValue[partNo*2+rank] ) {
                break;
            }
        }

        return ( rank );
    }
}
