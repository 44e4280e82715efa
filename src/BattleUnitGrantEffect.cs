/*
 * Keeps the effects currently granted to one battle unit, from skills, abilities and bad states,
 * and turns them into stat multipliers and action permissions. AddSkill, AddAbility and
 * AddBadState look up a master record, drop entries that the record's overlap rules replace, and
 * append one Work per effect. Each Work holds a kind, up to four parameters and a validity term
 * stored at twice the turn count; TurnEnd counts every positive term down by one and removes
 * entries that sit at zero. The Get and Is methods read the list on each call, and GetAtk also
 * reads the target's list. Awake must run first, since it creates the list and caches the shared
 * main scene.
 */
using UnityEngine;
using System.Collections.Generic;

//個々のユニットが持つスキルや状態異常等のエフェクト
public class BattleUnitGrantEffect : MonoBehaviour
{
	/// <summary>
	/// The category decides which record field of a Work is filled, and the Find and removal
	/// helpers test it before reading that record.
	/// </summary>
	public enum CATEGORY{
		NONE=0,
		ABILITY,	//アビリティ
		SKILL,		//スキル
		LEADER_SKILL, //リーダースキル
		BAD_STATE,	 //状態異常
	};

	//効果の種類
	public enum KIND{
		//汎用
		NONE=0,

		//パラメータ増減
		PARAM_HP_UP_PERCENT=1,
		PARAM_ATK_UP_PERCENT,
		PARAM_MP_UP_PERCENT,
		PARAM_INT_UP_PERCENT,

		//種族
		TRIBE_KILLER,
		TRIBE_ANTI,
		TRIBE_AURA,

		//アビリティ
		SUB_TRIBE=8,			//副属性
		TRIBE_REWRITE,			//属性書き換え
		TRIBE_EFFECT,			//属性影響度増加

		//アビリティ
		RUSH_AND_DASH=100,		//先制攻撃
		COUNTER,				//反撃
		ATTACK_COUNT ,			//複数回攻撃
		//要望による追加
		RANGE_CHANGE_ATK=200,	//攻撃タイプの射程変更
		RANGE_CHANGE_ACT,		//行動タイプの射程変更
		ATK_RANGE_UP,			//攻撃射程増加
		ATK_DMAGE_UP_TO_UNIT=300,	//ユニット毎の攻撃力増加
		RECOVER_UP,				//行動回復量アップ
		DEFENCE_UP,				//被ダメージ軽減
		//要望なし
		REBOUND,

		//スキル・状態異常
		UNDEAD=400,				//不死（復活）
		UP_CANCELLER=500,		//バフキャンセル
		DOWWN_CANCELLER,		//デバフキャンセル

		//状態異常
		CONTINUE_DAMAGE=1000,	//継続ダメージ
		DONT_ACT,				//緩慢
		BLIND,					//攻撃ミス
		DONT_SP,				//沈黙
		PLAYER_REWRITE,			//プレイヤー賦与

		//追加
		DONT_MOVE=1005,			//移動不可
		DONT_SKILL,				//スキル封印
	};

	//わーく
	public class Work
	{
		public CATEGORY	m_category;
		public KIND		m_kind;
		public M_SkillRecord m_SkillData;
		public M_AbilityRecord m_AbilityData;
		public M_BadStateRecord m_badStateData;
		/// <summary>
		/// Stored doubled, so a term of 3 survives six TurnEnd calls. A negative value never
		/// reaches zero through PassTurn, so abilities built with -1 (stored as -2) never expire.
		/// </summary>
		public int		m_ValidityTerm;//有効ターン

		/// <summary>
		/// Their meaning depends on m_kind: a fixed-point rate for the PARAM_* kinds, tribe id in
		/// m_param1 with strength in m_param2 for the tribe kinds, and hit count in m_param1 with
		/// extra rate in m_param2 for ATTACK_COUNT.
		/// </summary>
		public int		m_param1;
		public int 		m_param2;
		public int 		m_param3;
		public int 		m_param4;

		/// <summary>
		/// The record-only constructors leave m_kind at NONE and the term at -1; the caller must
		/// set both, as AddBadState does.
		/// </summary>
		public Work(CATEGORY category,M_AbilityRecord abilityRecord)
		{
			Init ();
			m_category = category;
			m_AbilityData = abilityRecord;
		}
		public Work(CATEGORY category, M_SkillRecord skillData)
		{
			Init();
			m_category = category;
			m_SkillData = skillData;
		}
		public Work(CATEGORY category, M_BadStateRecord badDtateData)
		{
			Init();
			m_category = category;
			m_badStateData = badDtateData;
		}
		/// <summary>
		/// Init is not the parameterless one here, so the record fields keep their null defaults.
		/// </summary>
		public Work(CATEGORY category, KIND type, int validityTerm, int param1=0, int param2=0, int param3=0, int param4=0)
		{
			Init(category, type, validityTerm, param1, param2, param3, param4);
		}
		public Work(CATEGORY category, M_SkillRecord skillData, KIND type, int validityTerm, int param1 = 0, int param2 = 0, int param3 = 0, int param4 = 0)
		{
			Init(category, type, validityTerm, param1, param2, param3, param4);
			m_SkillData = skillData;
			m_AbilityData = null;
			m_badStateData = null;
		}
		public Work(CATEGORY category, M_AbilityRecord abilityData, KIND type, int validityTerm, int param1 = 0, int param2 = 0, int param3 = 0, int param4 = 0)
		{
			Init(category, type, validityTerm, param1, param2, param3, param4);
			m_SkillData = null;
			m_AbilityData = abilityData;
			m_badStateData = null;
		}

		public void Init()
		{
			m_category = CATEGORY.NONE;
			m_kind = KIND.NONE;
			m_SkillData = null;
			m_AbilityData = null;
			m_badStateData = null;
			// -1 means no expiry, because PassTurn only decrements positive terms and IsEnd only
			// matches zero.
			m_ValidityTerm = -1;
			m_param1 = 0;
			m_param2 = 0;
			m_param3 = 0;
			m_param4 = 0;
		}

		public void Init(CATEGORY category, KIND type, int validityTerm, int param1=0, int param2=0, int param3=0, int param4=0)
		{
			m_category = category;
			m_kind = type;
			// Doubled to match the other term setters; 0 stays 0, so such an entry is removed at
			// the very next TurnEnd.
			m_ValidityTerm = validityTerm*2;
			m_param1 = param1;
			m_param2 = param2;
			m_param3 = param3;
			m_param4 = param4;
		}

		public void InitChangeRange(CATEGORY category, int actType, int validityTerm, int rangeType)
		{
			m_category = category;
			// actType 1 maps to the attack range kind and 2 or 3 to the action range kind; any
			// other value leaves m_kind unchanged.
			switch (actType)
			{
				case 1:
					m_kind = KIND.RANGE_CHANGE_ATK;
					break;
				case 2:
				case 3:
					m_kind = KIND.RANGE_CHANGE_ACT;
					break;
			}
			m_ValidityTerm = validityTerm*2;
			m_param1 = rangeType;
		}

		public void InitRecoverUp(CATEGORY category, int validityTerm, int percent)
		{
			m_category = category;
			m_kind = KIND.RECOVER_UP;
			m_ValidityTerm = validityTerm*2;
			m_param1 = percent;
		}

		public void InitUndead(CATEGORY category, int validityTerm)
		{
			m_category = category;
			m_kind = KIND.UNDEAD;
			m_ValidityTerm = validityTerm * 2;
		}

		public void Exec()
		{
			
		}

		public void PassTurn()
		{
			// Terms already at zero or negative are left alone, which keeps permanent entries
			// negative.
			if (m_ValidityTerm > 0)
			{
				m_ValidityTerm--;
			}
		}

		public bool IsEnd()
		{
			return m_ValidityTerm == 0;
		}

		public void SetValidityTerm(int validity_term)
		{
			m_ValidityTerm = validity_term*2;
		}

	};
	
	/// <summary>
	/// Board size in squares, used as the bounds of the main scene's m_Square grid in
	/// GetTribeUnitNum.
	/// </summary>
	const int GAME_SQUARE_H = 7;
	const int GAME_SQUARE_V = 3;
	
	List<Work> m_listGrantEffect = null;

	/// <summary>
	/// Static, so it is looked up once and shared by every unit's component.
	/// </summary>
	static BattleMainScene m_MainScene = null;

	GameUnitObject m_unit;
	
	void Awake()
	{
		m_listGrantEffect = new List<Work>();

		m_unit = GetComponent<GameUnitObject>();

		if(null == m_MainScene)
		{
			// The scene object is found by name; if no object has that name, Find returns null and
			// this line throws.
			m_MainScene = GameObject.Find("GameMainObject").GetComponent<BattleMainScene>();
		}
	}
	
	//初期化
	public void Init()
	{
		m_listGrantEffect.Clear();
	}

	//スキル追加
	public bool AddSkill(int id)
	{
		//スキルテーブルからスキル情報を取得
		M_SkillRecord skillData = SingletonMonoBehaviour<DB_M_Skill>.Instance.Get(id);

		// A skill whose effect type has no entry in the table adds nothing and leaves the list
		// untouched.
		if(!BattleDefine.skillEffect.ContainsKey((SKILL_TYPE)skillData.effect_type_id))
		{
			//対応する効果なし
			return false;
		}

		SkillEffect detail = BattleDefine.skillEffect[(SKILL_TYPE)skillData.effect_type_id];

		//効果の上書きチェック
		switch(detail.overlapId)
		{
			case (int)SkillOverlapId.OVERLAP:
				//重複OK
				break;
			// REFRESH drops every earlier skill entry with the same base_skill before the new one
			// is added; the category test comes first so non-skill entries, whose m_SkillData is
			// null, are never dereferenced.
			case (int)SkillOverlapId.REFRESH:
				//リフレッシュ
				m_listGrantEffect.RemoveAll( w=> ((w.m_category == CATEGORY.SKILL) && (w.m_SkillData.base_skill == skillData.base_skill)));
				break;
		}

		// A second independent pass: overlapType 1 also drops skill entries sharing this
		// effect_type_id, so both removals can apply to one call.
		switch(detail.overlapType)
		{
			case 0:
				//重複OK
				break;
			case 1:
				//・効果内容で上書き 
				m_listGrantEffect.RemoveAll( w=> ((w.m_category == CATEGORY.SKILL) && (w.m_SkillData.effect_type_id == skillData.effect_type_id)));
				break;
		}

		List<Work> work_list = new List<Work>();

		//スキルの効果によって処理を分ける
		switch((SKILL_TYPE)skillData.effect_type_id)
		{
			//パラメータアップ系
			case SKILL_TYPE.PARAM_UP:
				//HPアップ
				if (BattleDefine.CheckBit(skillData.effect_param_1, 0x1))
				{
					work_list.Add(new Work(CATEGORY.SKILL, skillData, KIND.PARAM_HP_UP_PERCENT, skillData.validity_term, skillData.effect_param_2));
				}

				//ATKアップ
				if (BattleDefine.CheckBit(skillData.effect_param_1, 0x2))
				{
					work_list.Add(new Work(CATEGORY.SKILL, skillData, KIND.PARAM_ATK_UP_PERCENT, skillData.validity_term, skillData.effect_param_2));
				}

				//MPアップ
				if (BattleDefine.CheckBit(skillData.effect_param_1, 0x4))
				{
					work_list.Add(new Work(CATEGORY.SKILL, skillData, KIND.PARAM_MP_UP_PERCENT, skillData.validity_term, skillData.effect_param_2));
				}

				//INTアップ
				if (BattleDefine.CheckBit(skillData.effect_param_1, 0x8))
				{
					work_list.Add(new Work(CATEGORY.SKILL, skillData, KIND.PARAM_INT_UP_PERCENT, skillData.validity_term, skillData.effect_param_2));
				}
				break;
				//射程変更
			case SKILL_TYPE.CHANGE_RANGE:
				// Each range change adds two entries with the same term: the new range type from
				// effect_param_3 and a matching boost from effect_param_2.
				switch (skillData.effect_param_1)
				{
					case (int)ChangeRangeType.ACT_TO_ATK:
						work_list.Add(new Work(CATEGORY.SKILL, skillData, KIND.RANGE_CHANGE_ATK, skillData.validity_term, skillData.effect_param_3));
						work_list.Add(new Work(CATEGORY.SKILL, skillData, KIND.PARAM_ATK_UP_PERCENT, skillData.validity_term, skillData.effect_param_2));
						break;
					case (int)ChangeRangeType.ATK_TO_ACT:
						work_list.Add(new Work(CATEGORY.SKILL ,skillData, KIND.RANGE_CHANGE_ACT, skillData.validity_term, skillData.effect_param_3));
						work_list.Add(new Work(CATEGORY.SKILL, skillData, KIND.RECOVER_UP, skillData.validity_term, skillData.effect_param_2));
						break;
					case (int)ChangeRangeType.ACT_TO_INT:
						work_list.Add(new Work(CATEGORY.SKILL, skillData, KIND.RANGE_CHANGE_ACT, skillData.validity_term, skillData.effect_param_3));
						work_list.Add(new Work(CATEGORY.SKILL, skillData, KIND.PARAM_INT_UP_PERCENT, skillData.validity_term, skillData.effect_param_2));
						break;
				}
				break;
			//攻撃射程増加
			case SKILL_TYPE.ATK_RANGE_UP:
				work_list.Add(new Work(CATEGORY.SKILL, skillData, KIND.ATK_RANGE_UP, skillData.validity_term, skillData.effect_param_1));
				break;
			//不死
			case SKILL_TYPE.UNDEAD:
				work_list.Add(new Work(CATEGORY.SKILL, skillData, KIND.UNDEAD, skillData.validity_term, skillData.effect_param_2));
				break;
			//攻力変更
			case SKILL_TYPE.ATTACK_MODE:
				work_list.Add(new Work(CATEGORY.SKILL, skillData, KIND.PARAM_ATK_UP_PERCENT, skillData.validity_term, skillData.effect_param_1));
				work_list.Add(new Work(CATEGORY.SKILL, skillData, KIND.DEFENCE_UP, skillData.validity_term, skillData.effect_param_2));
				break;
			//防御力増加
			case SKILL_TYPE.DEFENCE_UP:
				work_list.Add(new Work(CATEGORY.SKILL, skillData, KIND.DEFENCE_UP, skillData.validity_term, skillData.effect_param_1));
				break;
			//攻撃回数変更
			case SKILL_TYPE.ATTACK_COUNT:
				work_list.Add(new Work(CATEGORY.SKILL, skillData, KIND.ATTACK_COUNT, skillData.validity_term, skillData.effect_param_1, skillData.effect_param_2));
				break;
		}

		// Entries removed by the overlap passes stay removed even when no new entry is built and
		// false is returned.
		if(work_list.Count>0)
		{
			foreach(Work work in work_list)
			{
				m_listGrantEffect.Add(work);
			}
			return true;
		}
		else
		{
			return false;
		}
	}

	//アビリティ追加
	public bool AddAbility(int id)
	{
		List<Work> work_list = new List<Work>();
		M_AbilityRecord abilityData = SingletonMonoBehaviour<DB_M_Ability>.Instance.Get(id);

		// Same lookup, overlap and append flow as AddSkill, keyed on base_ability_id and the
		// ability effect table.
		if(!BattleDefine.abillityEffect.ContainsKey((ABILLITY_TYPE)abilityData.effect_type_id))
		{
			//対応する効果なし
			return false;
		}

		AbillityEffect detail = BattleDefine.abillityEffect[(ABILLITY_TYPE)abilityData.effect_type_id];

		//効果の上書きチェック
		switch(detail.overlapId)
		{
			case (int)AbilityOverlapId.OVERLAP:
				//重複OK
				break;
			case (int)AbilityOverlapId.REFRESH:
				//リフレッシュ
				m_listGrantEffect.RemoveAll( w=> ((w.m_category == CATEGORY.ABILITY) && (w.m_AbilityData.base_ability_id == abilityData.base_ability_id)));
				break;
		}

		switch(detail.overlapType)
		{
			case 0:
				//重複OK
				break;
			case 1:
				//・効果内容で上書き
				m_listGrantEffect.RemoveAll( w=> ((w.m_category == CATEGORY.ABILITY) && (w.m_AbilityData.effect_type_id == abilityData.effect_type_id)));
				break;
		}


		//アビリティの効果によって処理を分ける
		switch((ABILLITY_TYPE)abilityData.effect_type_id)
		{
			//種族キラー
			case ABILLITY_TYPE.TRIBE_KILLER:
				if (BattleDefine.CheckBit(abilityData.effect_param_1, 0x01))work_list.Add(new Work(CATEGORY.ABILITY, abilityData, KIND.TRIBE_KILLER, -1, 1, abilityData.effect_param_2));
				if (BattleDefine.CheckBit(abilityData.effect_param_1, 0x02))work_list.Add(new Work(CATEGORY.ABILITY, abilityData, KIND.TRIBE_KILLER, -1, 2, abilityData.effect_param_2));
				if (BattleDefine.CheckBit(abilityData.effect_param_1, 0x04))work_list.Add(new Work(CATEGORY.ABILITY, abilityData, KIND.TRIBE_KILLER, -1, 3, abilityData.effect_param_2));
				if (BattleDefine.CheckBit(abilityData.effect_param_1, 0x08))work_list.Add(new Work(CATEGORY.ABILITY, abilityData, KIND.TRIBE_KILLER, -1, 4, abilityData.effect_param_2));
				if (BattleDefine.CheckBit(abilityData.effect_param_1, 0x10))work_list.Add(new Work(CATEGORY.ABILITY, abilityData, KIND.TRIBE_KILLER, -1, 5, abilityData.effect_param_2));
				if (BattleDefine.CheckBit(abilityData.effect_param_1, 0x20))work_list.Add(new Work(CATEGORY.ABILITY, abilityData, KIND.TRIBE_KILLER, -1, 6, abilityData.effect_param_2));
				if (BattleDefine.CheckBit(abilityData.effect_param_1, 0x40))work_list.Add(new Work(CATEGORY.ABILITY, abilityData, KIND.TRIBE_KILLER, -1, 7, abilityData.effect_param_2));
				if (BattleDefine.CheckBit(abilityData.effect_param_1, 0x80))work_list.Add(new Work(CATEGORY.ABILITY, abilityData, KIND.TRIBE_KILLER, -1, 8, abilityData.effect_param_2));
				break;

			//種族アンチ
			case ABILLITY_TYPE.TRIBE_ANTI:
				if (BattleDefine.CheckBit(abilityData.effect_param_1, 0x01))work_list.Add(new Work(CATEGORY.ABILITY, abilityData, KIND.TRIBE_ANTI, -1, 1, abilityData.effect_param_2));
				if (BattleDefine.CheckBit(abilityData.effect_param_1, 0x02))work_list.Add(new Work(CATEGORY.ABILITY, abilityData, KIND.TRIBE_ANTI, -1, 2, abilityData.effect_param_2));
				if (BattleDefine.CheckBit(abilityData.effect_param_1, 0x04))work_list.Add(new Work(CATEGORY.ABILITY, abilityData, KIND.TRIBE_ANTI, -1, 3, abilityData.effect_param_2));
				if (BattleDefine.CheckBit(abilityData.effect_param_1, 0x08))work_list.Add(new Work(CATEGORY.ABILITY, abilityData, KIND.TRIBE_ANTI, -1, 4, abilityData.effect_param_2));
				if (BattleDefine.CheckBit(abilityData.effect_param_1, 0x10))work_list.Add(new Work(CATEGORY.ABILITY, abilityData, KIND.TRIBE_ANTI, -1, 5, abilityData.effect_param_2));
				if (BattleDefine.CheckBit(abilityData.effect_param_1, 0x20))work_list.Add(new Work(CATEGORY.ABILITY, abilityData, KIND.TRIBE_ANTI, -1, 6, abilityData.effect_param_2));
				if (BattleDefine.CheckBit(abilityData.effect_param_1, 0x40))work_list.Add(new Work(CATEGORY.ABILITY, abilityData, KIND.TRIBE_ANTI, -1, 7, abilityData.effect_param_2));
				if (BattleDefine.CheckBit(abilityData.effect_param_1, 0x80))work_list.Add(new Work(CATEGORY.ABILITY, abilityData, KIND.TRIBE_ANTI, -1, 8, abilityData.effect_param_2));
				break;

			//種族オーラ
			case ABILLITY_TYPE.TRIBE_AURA:
				if (BattleDefine.CheckBit(abilityData.effect_param_1, 0x01))work_list.Add(new Work(CATEGORY.ABILITY, abilityData, KIND.TRIBE_AURA, -1, 1, abilityData.effect_param_2));
				if (BattleDefine.CheckBit(abilityData.effect_param_1, 0x02))work_list.Add(new Work(CATEGORY.ABILITY, abilityData, KIND.TRIBE_AURA, -1, 2, abilityData.effect_param_2));
				if (BattleDefine.CheckBit(abilityData.effect_param_1, 0x04))work_list.Add(new Work(CATEGORY.ABILITY, abilityData, KIND.TRIBE_AURA, -1, 3, abilityData.effect_param_2));
				if (BattleDefine.CheckBit(abilityData.effect_param_1, 0x08))work_list.Add(new Work(CATEGORY.ABILITY, abilityData, KIND.TRIBE_AURA, -1, 4, abilityData.effect_param_2));
				if (BattleDefine.CheckBit(abilityData.effect_param_1, 0x10))work_list.Add(new Work(CATEGORY.ABILITY, abilityData, KIND.TRIBE_AURA, -1, 5, abilityData.effect_param_2));
				if (BattleDefine.CheckBit(abilityData.effect_param_1, 0x20))work_list.Add(new Work(CATEGORY.ABILITY, abilityData, KIND.TRIBE_AURA, -1, 6, abilityData.effect_param_2));
				if (BattleDefine.CheckBit(abilityData.effect_param_1, 0x40))work_list.Add(new Work(CATEGORY.ABILITY, abilityData, KIND.TRIBE_AURA, -1, 7, abilityData.effect_param_2));
				if (BattleDefine.CheckBit(abilityData.effect_param_1, 0x80))work_list.Add(new Work(CATEGORY.ABILITY, abilityData, KIND.TRIBE_AURA, -1, 8, abilityData.effect_param_2));
				break;
			//反撃
			case ABILLITY_TYPE.COUNTER:
				work_list.Add(new Work(CATEGORY.ABILITY, abilityData, KIND.COUNTER, -1, abilityData.effect_param_1));
				break;
			//待機もち
			case ABILLITY_TYPE.NONE_RUN:
				// Unlike the other ability entries this one takes its term from effect_param_1, so
				// it can expire.
				work_list.Add(new Work(CATEGORY.ABILITY, abilityData, KIND.DONT_MOVE, abilityData.effect_param_1));
				break;
		}

		if (work_list.Count > 0)
		{
			foreach (Work work in work_list)
			{
				m_listGrantEffect.Add(work);
			}
			return true;
		}
		else
		{
			return false;
		}
	}

	//状態異常追加
	public void AddBadState(int id)
	{
		//ターン開始時にのみターンを進めるため倍速する
		M_BadStateRecord badStateData = SingletonMonoBehaviour<DB_M_BadState>.Instance.Get(id);
		
		Work work = new Work(CATEGORY.BAD_STATE, SingletonMonoBehaviour<DB_M_BadState>.Instance.Get(id));
		
		//ターン数
		work.m_ValidityTerm = work.m_badStateData.validity_term * 2;
		
		
		//既に状態異常なら適用(期限だけ延長しより重い効果を適用する)
		List<Work> get_work = FindListByBadState(id);
		// If any existing entry of this id has a higher priority, the call returns without adding
		// the new one; otherwise each existing entry is reset to the new term and the new entry is
		// still appended.
		if(get_work.Count>0)
		{
			foreach(Work tmp in get_work)
			{
				if(tmp.m_badStateData.effect_type_priority > work.m_badStateData.effect_type_priority)
				{
					return;
				}
				else
				{
					tmp.SetValidityTerm(badStateData.validity_term);
				}
			}
		}
		
		//状態異常によって処理を分ける
		switch((BAD_STATE_TYPE)work.m_badStateData.effect_type_id)
		{
			case BAD_STATE_TYPE.POISON:
				work.m_kind = KIND.CONTINUE_DAMAGE;
				work.m_param1 = work.m_badStateData.effect_param_1;
				break;
			case BAD_STATE_TYPE.STUNNED:
				work.m_kind = KIND.DONT_ACT;
				break;
			case BAD_STATE_TYPE.BURNED:
				// Init overwrites kind, term and params in one call; the rate is negated so GetAtk
				// lowers attack, e.g. effect_param_1 200 becomes m_param1 -200.
				work.Init(CATEGORY.BAD_STATE, KIND.PARAM_ATK_UP_PERCENT, work.m_badStateData.validity_term, -(work.m_badStateData.effect_param_1));
				break;
			case BAD_STATE_TYPE.BLIND:
				work.m_kind = KIND.BLIND;
				break;
			case BAD_STATE_TYPE.SILENCE:
				work.m_kind = KIND.DONT_SP;
				break;
		}
		
		// Bad state types not listed in the switch are still added, with kind NONE, so they only
		// count for expiry and GetBadStateList.
		m_listGrantEffect.Add(work);
	}

	//状態異常をすべて解除する
	public void ClearBadState()
	{
		m_listGrantEffect.RemoveAll(w => (w.m_category == CATEGORY.BAD_STATE));
	}
	
	//指定した効果を持つworkを取得
	public List<Work> FindListByKind(KIND kind)
	{
		List<Work> workList = new List<Work>();
		
		foreach(Work work in m_listGrantEffect)
		{
			if(work.m_kind == kind)
			{
				workList.Add(work);
			}
		}
		
		return workList;
	}
	
	//指定した効果を持つworkを取得
	public Work FindByKind(KIND kind)
	{
		foreach(Work work in m_listGrantEffect)
		{
			if(work.m_kind == kind)
			{
				return work;
			}
		}
		
		return null;
	}
	
	//指定したスキルを取得
	public List<Work> FindListBySkill(int id)
	{
		List<Work> workList = new List<Work>();
		
		foreach(Work work in m_listGrantEffect)
		{
			// The category test is checked first so the null m_SkillData of non-skill entries is
			// never read.
			if((work.m_category == CATEGORY.SKILL)&& (work.m_SkillData.id == id))
			{
				workList.Add(work);
			}
		}
		
		return workList;
	}
	
	//指定したスキルを取得
	public Work FindBySkill(int id)
	{
		foreach(Work work in m_listGrantEffect)
		{
			if((work.m_category == CATEGORY.SKILL)&& (work.m_SkillData.id == id))
			{
				return work;
			}
		}
		
		return null;
	}
	
	//指定した状態異常を取得
	public List<Work> FindListByBadState(int id)
	{
		List<Work> workList = new List<Work>();
		
		foreach(Work work in m_listGrantEffect)
		{
			if((work.m_category == CATEGORY.BAD_STATE)&& (work.m_badStateData.id == id))
			{
				workList.Add(work);
			}
		}
		
		return workList;
	}
	
	//指定した状態異常を取得
	public Work FindByBadState(int id)
	{
		foreach(Work work in m_listGrantEffect)
		{
			if((work.m_category == CATEGORY.BAD_STATE)&& (work.m_badStateData.id == id))
			{
				return work;
			}
		}
		
		return null;
	}
	
	//ターン終了
	public void TurnEnd()
	{
		//経過したターンを通知
		foreach(Work work in m_listGrantEffect)
		{
			work.PassTurn();
		}

		//有効ターン切れのワークを削除する
		m_listGrantEffect.RemoveAll(work => work.IsEnd());
	}

	//HP処理
	public int GetHp(int baseHp, GameUnitObject target)
	{
		// The multiplier starts at 1.0 and each HP-up entry adds its converted rate; the base is
		// scaled once at the end.
		float work_float = 1.0f;
		
		foreach(Work work in m_listGrantEffect)
		{
			switch(work.m_kind)
			{
			//パラメータアップ系
			case KIND.PARAM_HP_UP_PERCENT:
				work_float+= MathSup.FxToFloat(work.m_param1);
				break;
			}
		}
		return MathSup.FloatToInt(baseHp*work_float);
	}
	
	//ATK処理
	public int GetAtk(int baseAtk, GameUnitObject target)
	{
		float work_float = 1.0f;
		
		foreach(Work work in m_listGrantEffect)
		{
			switch(work.m_kind)
			{
			//パラメータアップ系
			case KIND.PARAM_ATK_UP_PERCENT: 
				work_float+= MathSup.FxToFloat(work.m_param1);
				break;
			//種族キラー
			case KIND.TRIBE_KILLER:
				// Killer applies only against a target of the entry's tribe, scaled by both units'
				// tribe multipliers from CalcTribeEffect.
				if((null != target) && (work.m_param1 == target.m_masterData.tribe_id))
				{
					work_float += MathSup.FxToFloat(work.m_param2) * CalcTribeEffect(target);
				}
				break;
			// 種族オーラ
			case KIND.TRIBE_AURA:
				// Aura scales with how many units of the tribe on the board belong to this unit's
				// player, so the bonus changes as units move or fall.
				work_float += GetTribeUnitNum(work.m_param1, m_unit.GetPlayer()) * MathSup.FxToFloat(work.m_param2) * CalcTribeEffect(target);
				break;
			}
		}

		if (null != target)
		{
			BattleUnitGrantEffect grant_effect = target.GetGrantEffect();
			// The target's own anti-tribe and defence entries reduce this attacker's multiplier;
			// they are read from the target's component, not from this one.
			foreach (Work work in grant_effect.m_listGrantEffect)
			{
				switch (work.m_kind)
				{
					// 種族アンチ
					case KIND.TRIBE_ANTI:
						if (work.m_param1 == m_unit.m_masterData.tribe_id)
						{
							work_float -= MathSup.FxToFloat(work.m_param2) * CalcTribeEffect(target);
						}
						break;

					// 防御力UP
					case KIND.DEFENCE_UP:
						work_float -= MathSup.FxToFloat(work.m_param1);
						break;
				}
			}
		}

		if (m_unit.IsCounter())
		{
			work_float -= MathSup.FxToFloat(GetIsCounter());
		}

		// 攻撃回数による追加ダメージ
		Work AtkCountWork = GetAtkCountWork();
		if (null != AtkCountWork)
		{
			// 初回以降の攻撃を行う場合はAddダメージ付与
			for (int idx = 1; idx < m_unit.GetAtkCount(); idx++)
				work_float += MathSup.FxToFloat(AtkCountWork.m_param2);
		}

		// Clamped so that reductions larger than the bonuses give zero attack rather than a
		// negative value.
		if (0.0f > work_float)
		{
			work_float = 0.0f;
		}

		return MathSup.FloatToInt(baseAtk*work_float);
	}
	
	//Mp補正処理
	public int GetMp(int baseMp, GameUnitObject target)
	{
		float work_float = 1.0f;
		
		foreach(Work work in m_listGrantEffect)
		{
			switch(work.m_kind)
			{
			//パラメータアップ系
			case KIND.PARAM_MP_UP_PERCENT:
				work_float+= MathSup.FxToFloat(work.m_param1);
				break;
			// 種族オーラ
			case KIND.TRIBE_AURA:
				break;
			}
		}
		return MathSup.FloatToInt(baseMp*work_float);
	}
	
	//INT補正処理
	public int GetInt(int baseInt, GameUnitObject target)
	{
		float work_float = 1.0f;
		
		foreach(Work work in m_listGrantEffect)
		{
			switch(work.m_kind)
			{
				//パラメータアップ系
				case KIND.PARAM_INT_UP_PERCENT:
					work_float+= MathSup.FxToFloat(work.m_param1);
					break;
				// 種族オーラ
				case KIND.TRIBE_AURA:
					work_float += GetTribeUnitNum(work.m_param1, m_unit.GetPlayer()) * MathSup.FxToFloat(work.m_param2) * CalcTribeEffect(target);
					break;
			}
		}
		return MathSup.FloatToInt(baseInt*work_float);
	}

	//指定種族ユニット数取得
	int GetTribeUnitNum(int tribe, int player = -1)
	{
		int work_count = 0;
		// Scans every square of the 7 by 3 board; a player of -1 counts matching units of every
		// owner.
		for (int x = 0; x < GAME_SQUARE_H; x++)
		{
			for (int y = 0; y < GAME_SQUARE_V; y++)
			{
				if ((null != m_MainScene.m_Square[x, y].m_unit) && m_MainScene.m_Square[x, y].m_unit.CheckTribe(tribe))
				{
					if ((m_MainScene.m_Square[x, y].m_unit.GetPlayer() == player) || (player == -1))
					{ 
						work_count++;
					}
				}
			}
		}
		return work_count;
	}

	//回復量上昇
	public int GetRecoverUp()
	{
		// Sums the rates of all recover-up entries, so stacked skills add together; 0 when there
		// are none.
		List<Work> workList = FindListByKind(KIND.RECOVER_UP);
		int work_int = 0 ;
		foreach(Work mrk in workList)
		{
			work_int += mrk.m_param1;
		}
		return work_int;
	}
	
	//移動可能判定
	public bool IsMove()
	{
		bool ret = true;
		foreach(Work work in m_listGrantEffect)
		{
			// Any stun entry blocks movement, as does the move-locking kind; every entry is
			// checked even after one blocks.
			switch(work.m_kind)
			{
				//行動不可（戦闘も移動もダメ）
				case KIND.DONT_ACT:
					ret = false;
					break;
					//移動不可
				case KIND.DONT_MOVE:
					ret = false;
					break;
			}
		}

		return ret;
	}
	
	//攻撃可能判定
	public bool IsAttack()
	{
		bool ret = true;
		foreach(Work work in m_listGrantEffect)
		{
			switch(work.m_kind)
			{
				//行動不可（攻撃もダメ）
				case KIND.DONT_ACT:
					ret = false;
					break;
			}
		}
		return ret;
	}

	//スペシャルアクト可能判定
	public bool IsSpAct()
	{
		bool ret = true;
		foreach (Work work in m_listGrantEffect)
		{
			// Both stun and silence block special acts, the same rule as IsUseSkill.
			switch(work.m_kind)
			{
				//行動不可（スペシャルアクトもダメ）
				case KIND.DONT_ACT:
					ret = false;
					break;
				//行動不可（スペシャルアクトもダメ）
				case KIND.DONT_SP:
					ret = false;
					break;
			}
		}
		return ret;
	}
	
	//スキル実行可能判定
	public bool IsUseSkill()
	{
		bool ret = true;
		foreach(Work work in m_listGrantEffect)
		{
			switch(work.m_kind)
			{
				//行動不可（スキルもダメ）
				case KIND.DONT_ACT:
					ret = false;
					break;
					//行動不可（スキルもダメ）
				case KIND.DONT_SP:
					ret = false;
					break;
			}
		}
		return ret;
	}

	//自身が持つ属性時倍影響度取得
	public float GetTribeEffect()
	{
		// Starts from 1000 and adds each tribe-effect entry's value in the same fixed-point units
		// before converting.
		int result = 1000;
		foreach (Work work in m_listGrantEffect)
		{
			switch (work.m_kind)
			{
				// 属性影響度増加
				case KIND.TRIBE_EFFECT:
					result += work.m_param1;
					break;
			}
		}
		return MathSup.FxToFloat(result);
	}

	// 実際に適用する属性影響度
	private float CalcTribeEffect(GameUnitObject target)
	{
		// The attacker's and target's multipliers are multiplied together; with no target only the
		// attacker's applies.
		float result = m_unit.GetTribeEffect();
		if (null != target)
		{
			result *= target.GetTribeEffect();
		}
		return result;
	}

	//ターン開始時の状態異常ダメージ処理のみ実行する
	public void UpdateTurn()
	{
		int continueDamage = 0;
		
		foreach(Work work in m_listGrantEffect)
		{
			switch(work.m_kind)
			{
				case KIND.CONTINUE_DAMAGE:
					// Each poison entry deals a fixed-point share of maximum HP, and the shares
					// are summed so stacked poisons deal one combined hit.
					continueDamage += MathSup.IntMulFX(m_unit.GetMaxHp(), work.m_param1);
					break;
			}
		}
		
		if(continueDamage > 0)
		{
			m_unit.Damage(continueDamage);
		}
	}
	
	/// <summary>
	/// Collects the distinct bad state ids present, in list order, one per id even when several
	/// entries share it.
	/// </summary>
	public List<int> GetBadStateList()
	{
		List<int> list = new List<int>();

		foreach (Work work in m_listGrantEffect)
		{
			if ((work.m_category == CATEGORY.BAD_STATE)
			    && (list.Find(e => e == work.m_badStateData.id) == 0))
			{
				list.Add(work.m_badStateData.id);
			}
		}

		return list;
	}

	/// <summary>
	/// Returns the first counter entry's parameter, or -1 when the unit has none.
	/// </summary>
	public int GetIsCounter()
	{
		foreach (Work work in m_listGrantEffect)
		{
			if (work.m_kind == KIND.COUNTER)
			{
				return work.m_param1;
			}
		}
		return -1;
	}

	/// <summary>
	/// Range bonuses from all entries are summed; 0 when there are none.
	/// </summary>
	public int GetAtkRangeUp()
	{
		int num = 0;
		foreach (Work work in m_listGrantEffect)
		{
			if (work.m_kind == KIND.ATK_RANGE_UP)
			{
				num += work.m_param1;
			}
		}
		return num;
	}

	//攻撃回数チェック
	public Work GetAtkCountWork()
	{
		int atk_default = 1;
		foreach (Work work in m_listGrantEffect)
		{
			// Only counts above the default of 1 qualify, and the first qualifying entry is used
			// even if a later one is larger.
			if ((work.m_kind == KIND.ATTACK_COUNT) && (work.m_param1 > atk_default)) return work;
		}
		return null;
	}

	//攻撃回数取得
	public int GetAtkCount()
	{
		int atk_default = 1;
		Work work = GetAtkCountWork();
		// Falls back to a single attack when no entry qualifies.
		if (work != null) atk_default = work.m_param1;
		return atk_default;
	}

}
