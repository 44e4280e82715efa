using UnityEngine;

/// <summary>
/// Members after NONE number implicitly from 1, so inserting one shifts every later value.
/// </summary>
public enum ABILITY_TIMING {
	NONE	= 0,			/** アビリティ無し */
	CRAETE_RECORD,			/** 作成時 */
	MOVE,					/** 移動時 */
	ATTACK,					/** 攻撃時 */

}


/// <summary>
/// Values are explicit and skip 2 and 7, so adding a member here does not renumber the others.
/// </summary>
public enum ABILLITY_TYPE {
	NONE	= 0,			/** アビリティ無し */
	PARAM_UP	= 1,		/** ステータスUP */
	TRIBE_KILLER	= 3,	/** 特定種族アビリティ */
	TRIBE_ANTI	= 4,		/** 特*/
	TRIBE_AURA	= 5,		/** 特 */
	TRIBE_EFFECT	= 6,	/** 特 */
	SUB_TRIBE	= 8,		/** 特 */
	FAST_RUN	= 9,		/** 速 */
	NONE_RUN	= 10,		/** 遅 */
	COUNTER	= 11,
};

public enum BAD_STATE_TYPE{
	NONE = 0,						/** 異常なし */
	POISON,							/** 猛毒*/
	POISON_PARAM_DOWN,				/** 猛毒パラメータ低下*/
	STUNNED,						/** 麻痺 */
	STUNNED_DAMAGE_UP,				/** 麻痺ダメージUP*/
	BURNED,							/** 火傷 */
	BURNED_RECOVER_DONW,			/** 火傷回復低下 */
	ILL,							/** 病気 */
	ILL_DONT_MOVE,					/** 病気行動阻害*/
	CURSE,							/** 呪い*/
	CURSE_DONT_SKILL,				/** 呪い特技使えない*/
	BLIND,							/** 盲目 */
	SILENCE,						/** 沈黙 */
	SLEEP,							/** 睡眠 */
}
public struct CollectionData
{
	//コレクションカードID
	public int card_id;
	//確認コレクションTOP報酬
	public int level_reward;
	public int levelcap_step;
}
