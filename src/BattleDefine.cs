/*
 * Holds battle-only constants and helpers: effect asset paths, bit masks for the tribe, aura and
 * stat targets of skills and abilities, and per-type effect tables that stay null until Init fills
 * them. The mask helpers read an int's decimal digits as a binary number, so a value stored as 101
 * stands for bits 0 and 2. The tribe and aura converters test those masks through CheckBit and
 * turn the first match back into an enum value. PlaySE sends sound-effect calls to the
 * SoundManager unless the battle is in its continue state.
 */
using System.Collections.Generic;

/// <summary>
/// バトル中でしか使用しない定数を纏める
/// </summary>
public class BattleDefine
{
    /// <summary>
    /// These paths are static fields, not const, so any code can reassign them at runtime.
    /// </summary>
    public static string PTCL_ANIME_UNIT_SYOUKAN   = "3DEffect/monp_eff_0007"; // 召喚ユニット出現センターエフェクトパス
    public static string PTCL_ANIME_BASE_RECOVER    = "3DEffect/monp_eff_0001"; // 拠点回復エフェクトパス
    public static string PTCL_ANIME_BASE_DAMAGE_S   = "3DEffect/monp_eff_0002"; // 拠点小爆発エフェクトパス
    public static string PTCL_ANIME_BASE_DAMAGE_L   = "3DEffect/monp_eff_0003"; // 拠点大爆発エフェクトパス
    public static string PTCL_ANIME_UNIT_DAMAGE     = "3DEffect/monp_eff_0013"; // ユニットダメージエフェクトパス
    public static string PTCL_ANIME_UNIT_RECOVER    = "3DEffect/monp_eff_0014"; // ユニット回復エフェクトパス
    public static string PTCL_ANIME_UNIT_DEAD       = "3DEffect/monp_eff_0022"; // ユニット死亡エフェクトパス
    public static string PTCL_ANIME_UNIT_SKILL      = "3DEffect/monp_eff_0009"; // ユニットスキル発動時エフェクトパス
    public static string PTCL_ANIME_UNIT_PARAM_UP   = "3DEffect/monp_eff_0015"; // ユニットステータスアップエフェクトパス
    public static string PTCL_ANIME_UNIT_PARAM_DN   = "3DEffect/monp_eff_0021"; // ユニットステータスダウンエフェクトパス
    public static string PTCL_ANIME_UNIT_HEALER     = "3DEffect/monp_eff_0010"; // ユニットヒーラーHP回復エフェクトパス
    public static string PTCL_ANIME_UNIT_BOOSTER    = "3DEffect/monp_eff_0012"; // ユニットブースターステータスアップエフェクトパス
    public static string PTCL_ANIME_UNIT_RECEIVE    = "3DEffect/monp_eff_0011"; // ユニッコーラー受けエフェクトパス
    public static string PTCL_ANIME_UNIT_GO_DUST    = "3DEffect/monp_eff_0033";
    public static string PTCL_ANIME_COIN_JUGE_A     = "3DEffect/monp_eff_0032"; // 拠点コイン取得時エフェクトパス
    public static string PTCL_ANIME_COIN_JUGE_B     = "3DEffect/monp_eff_0032_02"; // 拠点コイン取得時エフェクトパス
    public static float PTCL_ANIME_TIME_SKILL        = 1.5f;

    // アニメーション速度(最終スキル演出で使用)
    public const float          ANIME_SPEED         = 2f;

    /// <summary>
    /// スキル／能力の対象種族
    /// </summary>
    public const int TARGET_TRIBE_DRAGON    = 1 << ((int)TRIBE.DRAGON - 1);      // ドラゴン
    public const int TARGET_TRIBE_DEMI_H    = 1 << ((int)TRIBE.DEMI_HUMAN - 1);  // デミ・ヒューマン
    public const int TARGET_TRIBE_BEAST     = 1 << ((int)TRIBE.BEAST - 1);       // ビースト
    public const int TARGET_TRIBE_BIRD      = 1 << ((int)TRIBE.BIRD - 1);        // エレメンタル
    public const int TARGET_TRIBE_FAIRY     = 1 << ((int)TRIBE.FAIRY - 1);       // フェアリー
    public const int TARGET_TRIBE_NATURE    = 1 << ((int)TRIBE.NATURE - 1);      // ネイチャー
    public const int TARGET_TRIBE_UNDEAD    = 1 << ((int)TRIBE.UNDEAD - 1);      // アンデッド
    public const int TARGET_TRIBE_HYBRID    = 1 << ((int)TRIBE.HYBRID - 1);      // ハイブリッド

    /// <summary>
    /// Uses the same scheme as the tribe masks, keyed by LETTER: enum value n maps to bit n-1.
    /// </summary>
    public const int TARGET_AURA_RED    = 1 << ((int)LETTER.RED - 1);    // レッドのオーラ
    public const int TARGET_AURA_BLUE   = 1 << ((int)LETTER.BLUE - 1);   // ブルーのオーラ
    public const int TARGET_AURA_GREEN  = 1 << ((int)LETTER.GREEN - 1);  // グリーンのオーラ
    public const int TARGET_AURA_YELLOW = 1 << ((int)LETTER.YELLOW - 1); // イエローのオーラ

    /// <summary>
    /// These bits are fixed positions 0 to 3 and do not depend on any enum. They can be combined
    /// with OR.
    /// </summary>
    public const int TARGET_STATE_HP    = 1 << 0;                   // HP  上昇
    public const int TARGET_STATE_ATK   = 1 << 1;                   // 攻撃力上昇
    public const int TARGET_STATE_MP    = 1 << 2;                   // MP  上昇
    public const int TARGET_STATE_INT   = 1 << 3;                   // 知力上昇

    /// <summary>
    /// 能力効果時間
    /// </summary>
    public static Dictionary<ABILLITY_TYPE, AbillityEffect> abillityEffect = null;
    /// <summary>
    /// スキル効果時間
    /// </summary>
    public static Dictionary<SKILL_TYPE, SkillEffect> skillEffect = null;

    /// <summary>
    /// 効果時間初期化
    /// </summary>
    public static void Init()
    {
        // Each call builds new dictionaries, so calling Init again replaces the tables rather than
        // adding duplicate keys. A lookup before the first call hits a null field.
        abillityEffect = new Dictionary<ABILLITY_TYPE, AbillityEffect>();
        abillityEffect.Add(ABILLITY_TYPE.PARAM_UP, new AbillityEffect(0, 0));
        abillityEffect.Add(ABILLITY_TYPE.TRIBE_KILLER, new AbillityEffect(0, 1));
        abillityEffect.Add(ABILLITY_TYPE.TRIBE_ANTI, new AbillityEffect(0, 1));
        abillityEffect.Add(ABILLITY_TYPE.TRIBE_AURA, new AbillityEffect(0, 1));
        abillityEffect.Add(ABILLITY_TYPE.TRIBE_EFFECT, new AbillityEffect(0, 1));
        abillityEffect.Add(ABILLITY_TYPE.SUB_TRIBE, new AbillityEffect(1, 1));
        abillityEffect.Add(ABILLITY_TYPE.FAST_RUN, new AbillityEffect(1, 1));
        abillityEffect.Add(ABILLITY_TYPE.NONE_RUN, new AbillityEffect(1, 1));
        abillityEffect.Add(ABILLITY_TYPE.COUNTER, new AbillityEffect(1, 1));
        // Only the SKILL_TYPE keys listed here have an entry, so indexing with any other type
        // throws KeyNotFoundException.
        skillEffect = new Dictionary<SKILL_TYPE, SkillEffect>();
        skillEffect.Add(SKILL_TYPE.PARAM_UP, new SkillEffect(0, 1));
        skillEffect.Add(SKILL_TYPE.RUSH_AND_DASH, new SkillEffect(1, 1));
        skillEffect.Add(SKILL_TYPE.CHANGE_RANGE, new SkillEffect(1, 1));
        skillEffect.Add(SKILL_TYPE.ATK_RANGE_UP, new SkillEffect(0, 1));
        skillEffect.Add(SKILL_TYPE.UNDEAD, new SkillEffect(1, 1));
        skillEffect.Add(SKILL_TYPE.ATTACK_MODE, new SkillEffect(0, 1));
        skillEffect.Add(SKILL_TYPE.ATTACK_COUNT, new SkillEffect(1, 1));
        skillEffect.Add(SKILL_TYPE.DEFENCE_UP, new SkillEffect(0, 1));
    }

    /// <summary>
    /// 数値表示効果か
    /// </summary>
    public static bool IsInstantly(int id)
    {
        // The skill record is fetched from the DB_M_Skill singleton, and its exec_timing field
        // decides the result.
        M_SkillRecord skill = SingletonMonoBehaviour<DB_M_Skill>.Instance.Get(id);
        // An id of 0 counts as no skill and gives false.
        if (id == 0)           return false;
        // Only the two MAIN_CONSOLE timings count as instant. Every other timing falls through to
        // false.
        switch ((SKILL_TIMING)skill.exec_timing) {
        case SKILL_TIMING.MAIN_CONSOLE:
        case SKILL_TIMING.MAIN_CONSOLE_2:
            return true;
        }
        return false;
    }

    /// <summary>
    /// 2進数で表した整数の特定桁が立っているか
    /// </summary>
    public static bool CheckBit(int binDec, int cheakerBin)
    {
        // The decimal text of binDec is parsed in base 2. For example, binDec 10 becomes "10",
        // which is 2, and 2 & 2 gives true. A digit other than 0 or 1 makes Convert.ToInt32 throw
        // FormatException.
        return (System.Convert.ToInt32(binDec.ToString(), 2) & cheakerBin) > 0;
    }
    public static bool CheckBitDec(int binDec, int cheakerDec)
    {
        // cheakerDec is a 1-based bit position. For example, binDec 100 parses to 4, and
        // cheakerDec 3 gives mask 1 << 2 = 4, so the result is true.
        return (System.Convert.ToInt32(binDec.ToString(), 2) & (1 << (cheakerDec - 1 ))) > 0;
    }

    /// <summary>
    /// 2進数の種族情報を10進数に変換
    /// </summary>
    public static int ConvrtTribeBitToInt(int binDec)
    {
        // ドラゴン
        if (CheckBit(binDec, TARGET_TRIBE_DRAGON))
        {
            // The checks run in a fixed order, and the first tribe that matches wins. If several
            // bits are set, the result follows this order, not the lowest bit.
            return (int)TRIBE.DRAGON;
        }
        // デミ・ヒューマン
        if (CheckBit(binDec, TARGET_TRIBE_DEMI_H))
        {
            return (int)TRIBE.DEMI_HUMAN;
        }
        // ビースト
        if (CheckBit(binDec, TARGET_TRIBE_BEAST))
        {
            return (int)TRIBE.BEAST;
        }
        // エレメンタル
        if (CheckBit(binDec, TARGET_TRIBE_BIRD))
        {
            return (int)TRIBE.BIRD;
        }
        // フェアリー
        if (CheckBit(binDec, TARGET_TRIBE_FAIRY))
        {
            return (int)TRIBE.FAIRY;
        }
        // ネイチャー
        if (CheckBit(binDec, TARGET_TRIBE_NATURE))
        {
            return (int)TRIBE.NATURE;
        }
        // アンデッド
        if (CheckBit(binDec, TARGET_TRIBE_UNDEAD))
        {
            return (int)TRIBE.UNDEAD;
        }
        // ハイブリッド
        if (CheckBit(binDec, TARGET_TRIBE_HYBRID))
        {
            return (int)TRIBE.HYBRID;
        }
        // Returns 0 when no tribe bit is set, including when binDec is 0.
        return 0;
    }
    /// <summary>
    /// 2進数のオーラ属性情報を10進数に変換
    /// </summary>
    public static int ConvrtAuraBitToInt(int binDec)
    {
        // レッドのオーラ
        if (CheckBit(binDec, TARGET_AURA_RED))
        {
            // As with tribes, the first aura that matches in this order is returned when several
            // bits are set.
            return (int)LETTER.RED;
        }
        // ブルーのオーラ
        if (CheckBit(binDec, TARGET_AURA_BLUE))
        {
            return (int)LETTER.BLUE;
        }
        // グリーンのオーラ
        if (CheckBit(binDec, TARGET_AURA_GREEN))
        {
            return (int)LETTER.GREEN;
        }
        // イエローのオーラ
        if (CheckBit(binDec, TARGET_AURA_YELLOW))
        {
            return (int)LETTER.YELLOW;
        }
        // Returns 0 when no aura bit is set.
        return 0;
    }

    /// <summary>
    /// BGMと違って重複表現される消えない　停止はしない
    /// </summary>
    public static void PlaySE(string se, float delay = 0f)
    {
       // While m_isContinue is true, no sound plays at all. Otherwise the sound is passed on with
       // false as the second argument, along with the given delay.
       if (!GameWork.BattleWork.m_isContinue) SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(se, false, delay);
    }
}
