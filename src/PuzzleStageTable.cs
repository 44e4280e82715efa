/*
 * Loads the puzzle stage records from the binary app_puzzle_stage asset and answers queries about
 * them by area and stage number. Initialize must run first: it parses fixed-size records into
 * m_DataTbl and builds m_AreaIndex, which GetIndex uses to turn an (area, stage) pair into a
 * global record index. The (area, stage) overloads resolve a record through GetTable and forward
 * it to overloads that take the record itself, and those return fixed defaults when the record is
 * null. The lottery methods pick a piece type by walking the per-type Rate weights against a drawn
 * value. Some of them skip the types set in a removal bit mask.
 */
using UnityEngine;




////////////////////////////////////////////////////////////////////////////////

//-------------------------------------------------------------------------------

/// <summary>
/// 定数/定義等
/// </summary>
public partial class PuzzleStageTable
{
    // プレイ数
    public const int PUZZLE_STAGE_TBL_MAX = 101;

    // ゴールの最大数
    public const int PUZZLESTAGE_GOAL_MAX = 3;

    // 出現パネルの通常タイプの最大数
    public const int PUZZLE_NORMALPIECE_TYPE_MAX = 5;

    // 出現パネルのタイプの最大数
    public const int PUZZLE_PIECE_TYPE_MAX       = 8;

    /// <summary>
    /// Byte length of one stage record in the asset. Initialize divides the asset length by this
    /// value to get the record count, so any trailing bytes that do not fill a whole record are
    /// ignored.
    /// </summary>
    public const int CPUZZLE_STAGE_TBL_SIZE = 88;

    // エリアごとのステージ数（Part0, Part1）
    public static readonly int[,] m_AreaVal = new int[,] {
        { 4, 4 },
        { 4, 4 },
        { 4, 4 },
        { 4, 4 },
        { 4, 4 },
        { 4, 4 },
        { 4, 4 },
        { 4, 4 },
        { 4, 5 },
        { 4, 5 },
        { 4, 5 },
        { 4, 5 },
    };

    // 目標の名称
    public static readonly MES_SYS[] m_GauleTypeName = new MES_SYS[] {
        MES_SYS.ID_DUMMY,
        MES_SYS.ID_0610,
        MES_SYS.ID_0600,
        MES_SYS.ID_0601,
        MES_SYS.ID_0602,
        MES_SYS.ID_0602_a,
        MES_SYS.ID_0602_b,
        MES_SYS.ID_0602_c,
        MES_SYS.ID_0603,
        MES_SYS.ID_0604,
        MES_SYS.ID_0605,
        MES_SYS.ID_0606,
        MES_SYS.ID_0609,
        MES_SYS.ID_0608,
        MES_SYS.ID_0608_a,
        MES_SYS.ID_0607,
        MES_SYS.ID_0623_h,
        MES_SYS.ID_0621,
        MES_SYS.ID_0623_b,
        MES_SYS.ID_0614,
        MES_SYS.ID_0615,
        MES_SYS.ID_0616,
        MES_SYS.ID_0617,
        MES_SYS.ID_0623,
        MES_SYS.ID_0612,
        MES_SYS.ID_0613,
        MES_SYS.ID_0623_a,
    };

    // 目標のタイプ
    public enum GOAL_TYPE : int
    {
        /// <summary>
        /// Empty goal slot. GetGoalNum does not count it, and GetGoalText returns an empty string
        /// for it.
        /// </summary>
        NONE = 0,
        SCORE01 = 1,
        PIECE01 = 2,
        COMBO01 = 3,
        COMBO02 = 4,
        COMBO03 = 5,
        COMBO04 = 6,
        COMBO05 = 7,
        PIECESP01 = 8,
        PIECESP02 = 9,
        PIECESP03 = 10,
        PIECESP04 = 11,
        PIECESP05 = 12,
        PIECEROCK01 = 13,
        PIECEROCK02 = 14,
        PIECEBOMB01 = 15,
        PIECEHK01 = 16,
        BANSCORE01 = 17,
        BANOPERATE01 = 18,
        BANPIECESP01 = 19,
        BANPIECESP02 = 20,
        BANPIECESP03 = 21,
        BANPIECESP04 = 22,
        BANTBL03 = 23,
        BANPIECEROCK01 = 24,
        BANPIECEBOMB01 = 25,
        GUARDHK01 = 26,
        /// <summary>
        /// Count of goal types. It equals the 27 entries of m_GauleTypeName, which is indexed
        /// directly by these values.
        /// </summary>
        NUM = 27,
    }
}

//-------------------------------------------------------------------------------

/// <summary>
/// パズルのステージ情報
/// </summary>
public partial class PuzzleStageTable
{
    // テーブルの総数
    private static CPUZZLE_STAGE_TBL[] m_DataTbl = null;

    /// <summary>
    /// 初期化処理
    /// </summary>
    public static void Initialize()
    {
        // Parsing runs only while m_DataTbl is null, so repeated calls do nothing until Release
        // clears it.
        if ( m_DataTbl == null ) {
            // Remap table for piece bytes. Each raw Piece byte from the file is used as an index
            // into this table, so raw values must lie in 0 to 9.
            byte[] pPieceTypeTbl = new byte[] {
                // PIECE_TYPE_CHANGE
                17,
                1,
                2,
                3,
                4,
                5,
                15,
                13,
                16,
                14,
            };
            // ファイルの取得
            TextAsset pTbl = (TextAsset)Resources.Load( GameDefine.RESOURCE_ROOT + "Table/app_puzzle_stage" );

            // 
            int dataTblVal = ((pTbl.bytes.Length)/CPUZZLE_STAGE_TBL_SIZE);

            m_DataTbl = new CPUZZLE_STAGE_TBL[dataTblVal];

            
            // Read offset into the asset bytes. Each read advances it by that field's size, so the
            // order of the reads below must match the file layout exactly, ending on the next
            // record's first byte.
            int bytePos = 0;
            
            for ( int cnt = 0; cnt < dataTblVal; cnt++ ) {
                m_DataTbl[cnt] = new CPUZZLE_STAGE_TBL();

                // 目標値
                for ( int cnt1 = 0; cnt1 < m_DataTbl[cnt].GoalValue.Length; cnt1++ ) {
                    // Multi-byte fields are decoded with BitConverter, which uses the running
                    // platform's byte order.
                    m_DataTbl[cnt].GoalValue[cnt1] = System.BitConverter.ToInt32( pTbl.bytes, bytePos );
                   bytePos += sizeof(int);
                }

                // スコアByステージ１
                for ( int cnt1 = 0; cnt1 < m_DataTbl[cnt].GetPoint1.Length; cnt1++ ) {
                    m_DataTbl[cnt].GetPoint1[cnt1] = System.BitConverter.ToUInt16( pTbl.bytes, bytePos );
                    bytePos += sizeof(ushort);
                }

                // スコアByステージ２
                for ( int cnt1 = 0; cnt1 < m_DataTbl[cnt].GetPoint2.Length; cnt1++ ) {
                    m_DataTbl[cnt].GetPoint2[cnt1] = System.BitConverter.ToUInt16( pTbl.bytes, bytePos );
                    bytePos += sizeof(ushort);
                }
        
                // スコアByステージ３
                for ( int cnt1 = 0; cnt1 < m_DataTbl[cnt].GetPoint3.Length; cnt1++ ) {
                    m_DataTbl[cnt].GetPoint3[cnt1] = System.BitConverter.ToUInt16( pTbl.bytes, bytePos );
                    bytePos += sizeof(ushort);
                }
        
                // 出現
                for ( int cnt1 = 0; cnt1 < m_DataTbl[cnt].Rate.Length; cnt1++ ) {
                    // Per-type spawn weights. The lottery methods treat the first
                    // PUZZLE_NORMALPIECE_TYPE_MAX entries as normal types and the entries up to
                    // PUZZLE_PIECE_TYPE_MAX as special types.
                    m_DataTbl[cnt].Rate[cnt1] = (byte)pTbl.bytes[bytePos];
                   bytePos += sizeof(byte);
                }
                
                // 制限
                for ( int cnt1 = 0; cnt1 < m_DataTbl[cnt].Limit.Length; cnt1++ ) {
                    // GetPieceTypeNum counts each of the first three Limit entries that is above
                    // zero as one extra special type.
                    m_DataTbl[cnt].Limit[cnt1] = (byte)pTbl.bytes[bytePos];
                   bytePos += sizeof(byte);
                }
                
                // ゴールタイプ
                for ( int cnt1 = 0; cnt1 < m_DataTbl[cnt].GoalType.Length; cnt1++ ) {
                    // Each byte is cast straight to GOAL_TYPE. GetGoalText later uses that value
                    // as an index into m_GauleTypeName.
                    m_DataTbl[cnt].GoalType[cnt1] = (GOAL_TYPE)pTbl.bytes[bytePos];
                   bytePos += sizeof(byte);
                }
                
                // パズルピース（MapFormatの形状にあわせて変換する）
                for ( int cnt1 = 0; cnt1 < m_DataTbl[cnt].Piece.Length; cnt1++ ) {
                    // The stored value is the entry of pPieceTypeTbl selected by the file byte,
                    // not the byte itself.
                    m_DataTbl[cnt].Piece[cnt1] = pPieceTypeTbl[ (int)pTbl.bytes[bytePos] ];
                   bytePos += sizeof(byte);
                }

                // 制限タイム
                m_DataTbl[cnt].Time = (byte)pTbl.bytes[bytePos];
                bytePos += sizeof(byte);


                // ダミーデータ
                m_DataTbl[cnt].bDummyData0 = (byte)pTbl.bytes[bytePos];
                bytePos += sizeof(byte);
            }
            // 面とステージ数から全体におけるインデックスを返却する
            {
                // Each m_AreaIndex[a] is 1 plus the sum of both parts of m_AreaVal for all earlier
                // areas: area 0 gives 1, area 1 gives 9, area 8 gives 65, and area 11 gives 92.
                // The twelve areas add up to 100, so GetIndex with a stage of 0 or more never
                // yields record 0. Its highest possible result is 100, just under
                // PUZZLE_STAGE_TBL_MAX.
                m_AreaIndex = new int[12];
                int num = 1;
                for ( int area = 0; area < 12; area++ ) {
                    m_AreaIndex[area] = num;
                    num += m_AreaVal[area, 0] + m_AreaVal[area, 1];
                }
            }
        }
    }

    /// <summary>
    /// Starting global index for each area. Only Initialize fills it, and Release leaves it as it
    /// is, so GetIndex and GetTable need Initialize to have run at least once.
    /// </summary>
    public static int[] m_AreaIndex;
    // 面とステージ数から全体におけるインデックスを返却する
    public static int GetIndex(int area, int stage)
    {
        // Example: area 2, stage 3 gives 17 + 3 = 20. The area must be 0 to 11, and the stage is
        // not checked here.
        return ( m_AreaIndex[area] + stage );
    }

    // 定数:エリア全体の数値（part省略）／Partごとの数値
    public static int GetAreaVal(int area, int part=-1)
    {
        // A part of -1 (the default) sums both parts. For example, area 8 gives 4 + 5 = 9, while
        // part 1 alone gives 5.
        if ( part != -1 ) {
            return m_AreaVal[area, part];
        }
        return ( m_AreaVal[area,0] + m_AreaVal[area,1] );
    }

    // 目標の名称取得
    public static MES_SYS GetGoalTypeName(int type)
    {
        // The type is used as a raw array index, valid from 0 to 26.
        return m_GauleTypeName[type];
    }

    /// <summary>
    /// 解放処理
    /// </summary>
    public static void Release()
    {
        // Only the records are dropped. The next Initialize reloads the asset and rebuilds
        // m_AreaIndex.
        m_DataTbl = null;
    }

    public static int GetStageNum()
    {
        // Returns the constant 101, whatever number of records the asset held.
        return ( PUZZLE_STAGE_TBL_MAX );
    }

    // テーブル情報取得
    public static CPUZZLE_STAGE_TBL GetTable(int area, int stage)
    {
        int index = GetIndex( area, stage );

        // An index outside 0 to 100 yields null. Every query below turns a null record into its
        // own default value instead of throwing.
        if ( (index < 0) || (PUZZLE_STAGE_TBL_MAX <= index) ) {
            return null;
        }
    
        return ( m_DataTbl[index] );
    }
    
    // 目標の数
    public static int GetGoalNum(int area, int stage)
    {
        int num = 0;

        CPUZZLE_STAGE_TBL pTbl = GetTable( area, stage );
        if ( pTbl == null ) {
            return num;
        }

        // Scans all three slots, so gaps do not stop the count. For example, slots {SCORE01, NONE,
        // COMBO01} give 2.
        for ( int cnt = 0; cnt < PUZZLESTAGE_GOAL_MAX; cnt++ ) {
            if ( pTbl.GoalType[cnt] != GOAL_TYPE.NONE ) {
                num++;
            }
        }


        return ( num );
    }

    // 目標のタイプ
    public static GOAL_TYPE GetGoalType(int area, int stage, int idx)
    {
        CPUZZLE_STAGE_TBL pTbl = GetTable( area, stage );
        if ( pTbl == null ) {
            return GOAL_TYPE.NONE;
        }
        // The idx argument is not range-checked and is expected to be 0 to PUZZLESTAGE_GOAL_MAX -
        // 1.
        return ( pTbl.GoalType[idx] );
    }

    // 目標の値
    public static int GetGoalValue(int area, int stage, int idx)
    {
        CPUZZLE_STAGE_TBL pTbl = GetTable( area, stage );
        if ( pTbl == null ) {
            return 0;
        }

        return ( pTbl.GoalValue[idx] );
    }

    // 目標の文字
    public static string GetGoalText(int area, int stage, int idx)
    {
        GOAL_TYPE type = GetGoalType( area, stage, idx );
        if ( type == GOAL_TYPE.NONE ) {
            return string.Empty;
        }
        // The goal type selects a message id, and MesSysTable turns that id into the displayed
        // text.
        return ( MesSysTable.Get( m_GauleTypeName[(int)type] ) );
    }


    // 出現パーツの種類数を返却(特殊パーツ込み)
    public static int GetPieceTypeNum(int area, int stage)
    {
        // The (area, stage) wrappers below resolve the record with GetTable and pass it on, so an
        // unknown stage gets the null defaults of the record overloads.
        return ( GetPieceTypeNum( GetTable( area, stage ) ) );
    }

    // 出現パーツの種類数を返却(特殊パーツを除く)
    public static int GetPieceTypeNumNormal(int area, int stage)
    {
        return ( GetPieceTypeNumNormal( GetTable( area, stage ) ) );
    }


    // 重み合計
    public static int GetPieceLotRate(int area, int stage)
    {
        return ( GetPieceLotRate( GetTable( area, stage ) ) );
    }

    // 重み合計
    public static int GetPieceLotRateNormal(int area, int stage)
    {
        return ( GetPieceLotRateNormal( GetTable( area, stage ) ) );
    }

    // 重み合計を返却（特殊パーツ込み）
    public static int GetPieceLot(int area, int stage, int lotValue)
    {
        return ( GetPieceLot( GetTable( area, stage ), lotValue ) );
    }

    // 重み合計を返却（特殊パーツを除く）（lotValueはテーブル数値より小さい値）
    public static int GetPieceLotNormal(int area, int stage, int lotValue)
    {
        return ( GetPieceLotNormal( GetTable( area, stage ), lotValue ) );
    }


    //***********

    // 出現タイプ数(特殊パーツ込み)（１以上３以下が期待値）
    public static int GetPieceTypeNum(CPUZZLE_STAGE_TBL pTbl)
    {
        if ( pTbl == null ) {
            // A null record counts as 3. Example: normal weights {5, 0, 3, 2, 0} give 3 types, and
            // Limit {0, 4, 1} adds 2, for a total of 5.
            return ( 3 );
        }

        int total = GetPieceTypeNumNormal( pTbl );

        // 通常タイプ以外
        for ( int cnt = 0; cnt < 3; cnt++ ) {
            if ( pTbl.Limit[cnt] > 0 ) {
                total += 1;
            }
        }
        return ( total );
    }

    // 出現数が１以上のタイプを返却（通常パーツ）だけ（１以上５以下が期待値）
    public static int GetPieceTypeNumNormal(CPUZZLE_STAGE_TBL pTbl)
    {
        if ( pTbl == null ) {
            return ( 3 );
        }

        int num = 0;
        // 通常タイプ
        for ( int cnt = 0; cnt < PUZZLE_NORMALPIECE_TYPE_MAX; cnt++ ) {
            // Only types with a positive weight count; a zero weight means the type never appears.
            if ( pTbl.Rate[cnt] > 0 ) {
                num += 1;
            }
        }

        return ( num );
    }

    // 重みの合計を返却（特殊パーツ込み）
    public static int GetPieceLotRate(CPUZZLE_STAGE_TBL pTbl)
    {
        if ( pTbl == null ) {
            // A null record yields 1. A loaded record whose weights are all zero yields 0.
            return ( 1 );
        }

        int total = GetPieceLotRateNormal( pTbl );

        // それ以外
        for ( int cnt = PUZZLE_NORMALPIECE_TYPE_MAX; cnt < PUZZLE_PIECE_TYPE_MAX; cnt++ ) {
            // Adds the weights of the special types, indices 5 to 7, on top of the normal-only
            // sum.
            total += ( pTbl.Rate[cnt] );
        }
        return ( total );
	}

    // 重みの合計を返却（特殊パーツを除く）
    public static int GetPieceLotRateNormal(CPUZZLE_STAGE_TBL pTbl)
    {
        if ( pTbl == null ) {
            return ( 1 );
        }

        int total = 0;
        for ( int cnt = 0; cnt < PUZZLE_NORMALPIECE_TYPE_MAX; cnt++ ) {
            total += ( pTbl.Rate[cnt] );
        }
        return ( total );
    }

    // 重み合計を返却（特殊パーツ込み）
    public static int GetPieceLot(CPUZZLE_STAGE_TBL pTbl, int lotValue=-1, int lotRate=-1)
    {
        if ( pTbl == null ) {
            return 0;
        }
        
        // A lotValue of -1 or below asks for a random draw in the range 0 to lotRate, where the
        // total is computed when not given. A value passed in by the caller is used unchanged.
        if ( lotValue <= -1 ) {
            if ( lotRate <= 0 ) {
                lotRate = PuzzleStageTable.GetPieceLotRate( pTbl );
            }
            lotValue = (int)( Random.value * lotRate );
        }
        int lotVal = lotValue;

        // 
        for ( int cnt = 0; cnt < PUZZLE_PIECE_TYPE_MAX; cnt++ ) {
            // Weighted walk. With weights {3, 2, 0, 5} and lotValue 4: 4 < 3 fails and leaves 1,
            // then 1 < 2 returns type 1. Zero-weight types can never be returned.
            if ( lotVal  < pTbl.Rate[cnt] ) {
                return ( cnt );
            }
            lotVal  -= pTbl.Rate[cnt];
        }

        // Reached when lotValue is at or above the weight total. This happens when a caller passes
        // such a value, or when Unity's Random.value, whose range includes 1.0, returns exactly 1.
        return ( PUZZLE_PIECE_TYPE_MAX );
    }

    // 重み合計を返却（特殊パーツを除く）（lotValueはテーブル数値より小さい値）
    public static int GetPieceLotNormal(CPUZZLE_STAGE_TBL pTbl, int lotValue=-1, int lotRate=-1)
    {
        if ( pTbl == null ) {
            return 0;
        }
        
        if ( lotValue <= -1 ) {
            if ( lotRate <= 0 ) {
                lotRate = PuzzleStageTable.GetPieceLotRateNormal( pTbl );
            }
            // Same draw as GetPieceLot, but the default total covers only the normal types, so
            // special weights are never reached.
            lotValue = (int)( Random.value * lotRate );
        }
        int lotVal = lotValue;

        // 通常パーツ
        for ( int cnt = 0; cnt < PUZZLE_NORMALPIECE_TYPE_MAX; cnt++ ) {
            if ( lotVal  < pTbl.Rate[cnt] ) {
                return ( cnt );
            }
            lotVal  -= pTbl.Rate[cnt];
        }
        // Returned when lotValue is at or above the normal weight total.
        return ( PUZZLE_NORMALPIECE_TYPE_MAX );
    }



    /// <summary>
    /// Weighted draw over types 0 to max - 1 that skips every type whose bit n is set in
    /// removeFlag. Example: weights {3, 2, 4} with removeFlag 0x2 give a total of 9 - 2 = 7. A
    /// lotValue of 5 then passes type 0 (5 - 3 = 2), skips type 1, and 2 &lt; 4 returns type 2.
    /// </summary>
    public static int _GetPieceLotRemove(CPUZZLE_STAGE_TBL pTbl, int lotValue, int lotRate, uint removeFlag, int max)
    {
        if ( pTbl == null ) {
            return 0;
        }
        
        if ( lotValue <= -1 ) {
            if ( lotRate <= 0 ) {
                // The default total comes from GetPieceLotRateNormal whatever max is, so special
                // weights are counted only when the caller passes lotRate.
                lotRate = PuzzleStageTable.GetPieceLotRateNormal( pTbl );
            }
            // 除外するパーツ重みを合計から減らす
            {
                // Excluded weights are subtracted only on the random path. A lotValue supplied by
                // the caller is used without adjustment.
                if ( removeFlag != 0 ) {
                    uint bit = 0x1;
                    for ( int cnt = 0; cnt < max; cnt++, bit <<= 1 ) {
                        if ( ( removeFlag & bit ) != 0 ) {
                            lotRate -= pTbl.Rate[cnt];
                        }
                    }
                }
            }
            lotValue = (int)( Random.value * lotRate );
        }
        int lotVal = lotValue;

        {
            // Bit n pairs with type n as in the subtraction above. An excluded type is skipped
            // without using up any of lotVal.
            uint bit = 0x1;

            // 通常パーツ
            for ( int cnt = 0; cnt < max; cnt++, bit <<= 1 ) {
                // 除外するべきパーツ
                if ( ( removeFlag & bit ) != 0 ) {
                    continue;
                }

                if ( lotVal  < pTbl.Rate[cnt] ) {
                    return ( cnt );
                }
                lotVal  -= pTbl.Rate[cnt];
            }
        }

        // Returned when every non-excluded weight is used up before lotVal falls below one.
        return ( max );
    }
    // 重み合計を返却（除外パーツ込み）
    public static int GetPieceLotRemove(CPUZZLE_STAGE_TBL pTbl, int lotValue, int lotRate, uint removeFlag)
    {
        // Covers all PUZZLE_PIECE_TYPE_MAX types, so removeFlag bits 0 to 7 are the ones that
        // apply.
        return _GetPieceLotRemove( pTbl, lotValue, lotRate, removeFlag, PUZZLE_PIECE_TYPE_MAX );
    }

    // 重み合計を返却（２つ目パーツを除く）
    public static int GetPieceLotNormalRemove(CPUZZLE_STAGE_TBL pTbl, int lotValue=-1, int lotRate=-1, uint removeFlag=0)
    {
        // Covers only the normal types, so only removeFlag bits 0 to 4 have any effect.
        return _GetPieceLotRemove( pTbl, lotValue, lotRate, removeFlag, PUZZLE_NORMALPIECE_TYPE_MAX );
    }
}
