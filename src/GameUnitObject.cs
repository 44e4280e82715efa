/*
 * Drives one battle unit on the field: its stats, its animation and a timed state machine that
 * plays attacks, heals, boosts, damage and death. Callers start an action with UnitAttack,
 * UnitRecover, UnitBoost, BaseAttack or Damage, which set the state, targets and a wait; Update
 * then steps the states as each wait runs out, calling Damage, Recover or Boost on the target
 * units. While GameWork.BattleWork.m_isContinue is set, waits are zero and animations and
 * particles are skipped, so an action runs within one frame. Each unit creates a UnitParam display
 * that follows it on screen.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GameUnitObject : MonoBehaviour
{
	enum STATE
	{
		WAITE = 0,  	// アクセス、ダメージ終了
		MOVE,			// 配置移動中
		UNIT_ATTACK_INIT,	// ユニット攻撃開始
		UNIT_ATTACK_1,	// ユニット攻撃１
		UNIT_ATTACK_2,	// ユニット攻撃２

		DAMAGE,			// ダメージ食らい中

		DEAD,			// 死亡

		BASE_ATTACK,	// 本陣に攻撃終了

		UNIT_RECOVER_INIT,	// 回復アクション初期化
		UNIT_RECOVER,	

		UNIT_BOOST_INIT,	// ブーストアクション初期化
		UNIT_BOOST,	

		ACT_END,	// アクション終了

		NUM		
	};
	private Animator		m_animator;

	private STATE			m_state;
	private int 			m_player;

	private float			m_waitCount;
	private bool            m_isPause;
	/// <summary>
	/// Set by BaseAttack so that the Update after its wait skips state handling once.
	/// </summary>
	private bool            m_flag;

	private List<GameUnitObject> m_targetUnit;
	private BattleUnitGrantEffect m_GrantEffect;
	private UnitParam		m_UnitParam;
	private ImageNumber		m_EffectPoint;
	/// <summary>
	/// Shared by all units and looked up by the first unit to wake.
	/// </summary>
	private static BattleMainScene m_MainScene = null;
    
    private int                 m_hp;
    private int                 m_mp;
    private int                 m_atk;
    private int                 m_int;
    /// <summary>
    /// Attack bonus added by boosts; cleared by ResetTurn.
    /// </summary>
    private int                 m_boost;
    // 戦場に配置した時点の数値
	public int					m_baseHp;
    public int                  m_baseMp;
    public int                  m_baseAtk;
    public int                  m_baseInt;

    private bool                m_moveEnable;
    private bool                m_isCounter;    // カウンター攻撃済みかどうか
    private int					m_attackCount;		// 攻撃回数
 	/// <summary>
 	/// Callback run once when the current wait ends, or on the next Update if no wait is pending.
 	/// </summary>
 	private Action<GameUnitObject>  m_delayFunc;
    private float                   m_delayFuncTime;

	public M_CardRecord   		m_masterData;			// カードマスターデータ
    public T_UserCardRecord     m_userData;             // ユーザーカード情報	

	void Awake()
	{
		if(m_MainScene == null) {
			m_MainScene = GameObject.Find("GameMainObject").GetComponent<BattleMainScene>();
		}
		m_state = STATE.WAITE;
		m_waitCount = 0.0f;
		m_isPause = false;

		m_moveEnable = false;
		m_isCounter = false;

		m_animator = GetComponent<Animator>();		
		m_animator.speed = 2.0f;

		m_targetUnit = new List<GameUnitObject>();

		m_EffectPoint = null;
		m_delayFunc = null;

		// Each unit gets its own UnitParam, placed under 3DSpaceUI at half scale; OnDestroy
		// removes it.
		m_UnitParam = Instantiate(SingletonMonoBehaviour<GameObjMng>.Instance.GetData(SingletonMonoBehaviour<GameObjMng>.Instance.Load("Sprite/Battle/UnitParam"))).GetComponent<UnitParam>();
		m_UnitParam.transform.parent = GameObject.Find("3DSpaceUI").transform;
		m_UnitParam.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		m_UnitParam.transform.localScale = new Vector3(0.5f, 0.5f, 1.0f);
		m_UnitParam.SetUnit(this);
	}

	void Start()
	{
		m_UnitParam.UpdateDisp();
	}

	void Update()
	{
		// States that set a wait use continue; with a wait above zero the next pass returns, but
		// during continue SetWait gives 0 and the next state runs in the same frame.
		while(true) {
			if(m_isPause) {
				return;
			}
			if(0.0f < m_waitCount) {
				m_waitCount -= Time.deltaTime;
				if(0.0f >= m_waitCount) {
					if(m_delayFunc != null) {
						m_delayFunc(this);
						m_delayFunc = null;
					}
					m_waitCount = 0.0f;
				}			
				return;
			}
			if(m_delayFunc != null) {
				m_delayFunc(this);
				m_delayFunc = null;
				return;
			}
			if(m_flag != true) {
				if(m_state == STATE.UNIT_ATTACK_INIT) {
					m_state = STATE.UNIT_ATTACK_1;
					m_attackCount = 0;
				}
				if(m_state == STATE.UNIT_ATTACK_1) {
					// With an attack count of 2, passes go ATTACK_1 (count 1), ATTACK_2, ATTACK_1
					// (count 2), ATTACK_2, then ATTACK_1 sees 2 <= 2, clears targets and falls
					// through to ACT_END.
					if(m_GrantEffect.GetAtkCount() <= m_attackCount) {
						m_state = STATE.ACT_END;
						m_animator.speed = 2.0f;
						m_targetUnit.Clear();
                    	SetWait(0.3f);
                	}
                	else
					{
						m_state = STATE.UNIT_ATTACK_2;
						PlayAnime("Attack", true);
						m_animator.SetBool("pause", true);
						// Multi-hit attacks play the animation at double speed with shorter waits.
						if(m_GrantEffect.GetAtkCount() > 1) {
							m_animator.speed = 4.0f;
                    		SetWait(0.2f);
						}
						else {
							SetWait(0.4f);
						}
						m_attackCount++;
						continue;
					}
				}
				if(m_state == STATE.UNIT_ATTACK_2) {
					// A blinded unit still plays each hit but deals no damage.
					if(m_GrantEffect.FindByKind(BattleUnitGrantEffect.KIND.BLIND) == null) {
						foreach(GameUnitObject Target in m_targetUnit) {
							Target.Damage(GetAtk(Target));
						}
					}
					m_state = STATE.UNIT_ATTACK_1;
					SetWait(0.2f);
					continue;
				}
				if(m_state == STATE.DAMAGE) {
					// Any value other than -1 marks a due counter attack; IsCounter reports it
					// until ResetTurn.
					if(m_GrantEffect.GetIsCounter() != -1) {
						// カウンター攻撃がある
						m_isCounter = true;
					}
                    SetWait(0.8f);
					m_state = STATE.ACT_END;
					continue;
				}
				if(m_state == STATE.DEAD) {
					if(!GameWork.BattleWork.m_isContinue)
                    	SingletonMonoBehaviour<PtclAControlerMng>.Instance.Play(BattleDefine.PTCL_ANIME_UNIT_DEAD, null, transform.position + new Vector3(0.0f, 0.5f, 0.0f));
                    SetWait(1.5f);
                    m_state = STATE.ACT_END;
					continue;
				}
				if(m_state == STATE.BASE_ATTACK) {
					m_state = STATE.WAITE;
				}
				if(m_state == STATE.UNIT_RECOVER_INIT) {
					m_state = STATE.UNIT_RECOVER;
					PlayAnime("Attack");
					m_animator.SetBool("pause", true);
					SetWait(0.4f);
					if(!GameWork.BattleWork.m_isContinue)
						SingletonMonoBehaviour<PtclAControlerMng>.Instance.Play(BattleDefine.PTCL_ANIME_UNIT_HEALER, null, transform.position + new Vector3(0.0f, 0.1f, 0.0f));
					continue;
				}
				if(m_state == STATE.UNIT_RECOVER) {
					m_state = STATE.ACT_END;
					// This unit's MP is dealt out one point at a time round-robin, so 5 MP over 3
					// targets gives 2, 2, 1.
					int[] recoverMp = new int[m_targetUnit.Count];
					int recoverCnt = m_mp;
					int recoverTargetCnt = 0;
					while(recoverCnt > 0) {
						recoverMp[recoverTargetCnt]++;
						recoverTargetCnt = (recoverTargetCnt + 1) % m_targetUnit.Count;
						recoverCnt--;
					}
					recoverTargetCnt = 0;
					foreach(GameUnitObject Target in m_targetUnit) {
						if(recoverMp[recoverTargetCnt] > 0) {
							// Each target returns the MP it used, which is taken from this unit's
							// MP, floored at 0.
							m_mp -= Target.Recover(recoverMp[recoverTargetCnt], m_GrantEffect.GetRecoverUp());
							if(0 > m_mp) {
								m_mp = 0;
							}
							if(!GameWork.BattleWork.m_isContinue)
								SingletonMonoBehaviour<PtclAControlerMng>.Instance.Play(BattleDefine.PTCL_ANIME_UNIT_RECEIVE, null, Target.transform.position + new Vector3(0.0f, 0.1f, 0.0f));
						}
						recoverTargetCnt++;
					}
					m_targetUnit.Clear();
					m_UnitParam.UpdateDisp();
				}
				if(m_state == STATE.UNIT_BOOST_INIT) {
					m_state = STATE.UNIT_BOOST;
					PlayAnime("Attack", false);
					m_animator.SetBool("pause", true);
					SetWait(0.4f);
					if(!GameWork.BattleWork.m_isContinue)
						SingletonMonoBehaviour<PtclAControlerMng>.Instance.Play(BattleDefine.PTCL_ANIME_UNIT_BOOSTER, null, transform.position + new Vector3(0.0f, 0.1f, 0.0f));
					continue;
				}
				if(m_state == STATE.UNIT_BOOST) {
					m_state = STATE.ACT_END;
					foreach(GameUnitObject Target in m_targetUnit) {
						// Each target's boost grows by its own Int plus this unit's card Int.
						Target.Boost(m_userData.GetInt());
						if(!GameWork.BattleWork.m_isContinue)
							SingletonMonoBehaviour<PtclAControlerMng>.Instance.Play(BattleDefine.PTCL_ANIME_UNIT_RECEIVE, null, Target.transform.position + new Vector3(0.0f, 0.1f, 0.0f));
					}
					m_targetUnit.Clear();
				}
				if(m_state == STATE.ACT_END) {
					m_animator.SetBool("pause", false);
					m_state = STATE.WAITE;
				}
			}
			m_flag = false;
			break;
		}

		// Keeps the UnitParam 64 units above the unit's screen point; reached only on frames that
		// pass the pause and wait checks.
		Vector3 pos = SingletonMonoBehaviour<MainCamera>.Instance.WorldToScreenPoint(transform.position);
		pos.y += 64.0f;		// 画像基準のオフセット値とする
		m_UnitParam.transform.localPosition = pos;
	}

	void OnDestroy()
	{
		if(m_UnitParam != null) {
			// The param display lives under another parent, so it is destroyed here with the unit.
			Destroy(m_UnitParam.gameObject);
		}
	}

	public void Init(int player, T_UserCardRecord userData)
	{
		m_player = player;
        m_moveEnable = false;
        m_userData = userData;
        m_masterData = SingletonMonoBehaviour<DB_M_Card>.Instance.Get(userData.card_id);

		m_hp = m_userData.GetHp();
		m_mp = m_userData.GetMp();
		m_atk = m_userData.GetAtk();
		m_int = m_userData.GetInt();
		m_boost = 0;

		// Snapshot of the stats at placement; later changes to m_hp and the others leave these
		// alone.
		m_baseHp = m_hp;
        m_baseMp = m_mp;
        m_baseAtk = m_atk;
        m_baseInt = m_int;

        //能力のセットアップ
		m_GrantEffect = gameObject.AddComponent<BattleUnitGrantEffect>();
        // Only abilities with timing NONE are granted as standing effects here.
        List<int> abilityList = userData.GetAbilityList(ABILITY_TIMING.NONE);
        foreach (int abilityId in abilityList)
        {
			m_GrantEffect.AddAbility(abilityId);
        }
       
	}

	public void SetWait(float time)
	{
		// Continue mode drops every wait to 0 so actions finish immediately.
		if(!GameWork.BattleWork.m_isContinue)
        	m_waitCount = time;
        else
        	m_waitCount = 0;
	}

	public int GetPlayer()
	{
		return m_player;
	}

    public bool IsStateWaite()
	{
		return (m_state == STATE.WAITE);
	}	

	public AtkAreaWork GetAtkArea()
	{
		int areaID = GetAtkRangeID();
		return SingletonMonoBehaviour<DB_M_AtkArea>.Instance.GetData(areaID);
	}

	public AtkAreaWork GetActArea()
	{		
		int areaID = GetActRangeID();
		return SingletonMonoBehaviour<DB_M_AtkArea>.Instance.GetData(areaID);
	}

    public int GetHp()
    {
        return m_hp;
    }

    public int GetMaxHp()
    {
        // Maximum HP is read from the card data on each call.
        return m_userData.GetHp();
    }

	public void SetHp(int hp)
	{
		m_hp = hp;
		if(m_hp > GetMaxHp()) {
			m_hp = GetMaxHp();
		}
		m_UnitParam.UpdateDisp();
	}

	public int GetMp()
	{
		// The MP, Atk and Int getters return values adjusted by the granted effects; GetAtk also
		// adds m_boost.
		return m_GrantEffect.GetMp(m_mp, null);
	}

	public int GetAtk(GameUnitObject tartget = null)
	{
		return m_GrantEffect.GetAtk(m_atk, tartget) + m_boost;
	}

	public int GetInt()
	{
		return m_GrantEffect.GetInt(m_int, null);
	}

	public int GetSkillId()
	{
		return m_userData.skill_id_1;
	}

	public M_SkillRecord GetSkillRecord()
	{
		return SingletonMonoBehaviour<DB_M_Skill>.Instance.Get(m_userData.skill_id_1);
	}

	public int GetTribe()
	{
		return m_masterData.tribe_id;
	}

	public float GetTribeEffect()
	{
		return m_GrantEffect.GetTribeEffect() * m_userData.GetTribeEffect();
	}

	public BattleUnitGrantEffect GetGrantEffect()
	{
		return m_GrantEffect;
	}

	public List<int> GetAbillity(ABILITY_TIMING timing)
	{
		return m_userData.GetAbilityList(timing);
	}

	public int GetAtkRangeID()
	{
		int areaID = m_masterData.atk_range_id;
		int areaUp = m_GrantEffect.GetAtkRangeUp();
		// The range ID is base plus range-up, kept within 2 to 8, then replaced outright by a
		// RANGE_CHANGE_ATK effect; base 7 with up 3 gives 8.
		if(areaUp != 0) {
			// エリアアップを加算
			areaID += areaUp;
		}
		if(areaID > 8) {
			//エリアがこれ以上アップしないように調整　８以上は存在しない
			areaID = 8;
		}
		if(2 > areaID) {
			// エリア変更効果などで変更後が２未満にならないように調整
			areaID = 2;
		}
		// 攻撃範囲変更
		BattleUnitGrantEffect.Work gamePlay = m_GrantEffect.FindByKind(BattleUnitGrantEffect.KIND.RANGE_CHANGE_ATK);
		if(gamePlay != null) {
			areaID = gamePlay.m_param1;
		}
		return areaID;
	}

	public int GetActRangeID()
	{
		int areaID = m_masterData.atk_range_id;
		// 行動範囲変更
		BattleUnitGrantEffect.Work gamePlay = m_GrantEffect.FindByKind(BattleUnitGrantEffect.KIND.RANGE_CHANGE_ACT);
		if(gamePlay != null) {
			areaID = gamePlay.m_param1;
		}
		return areaID;
	}

	public bool IsUndead()
	{
		return (m_GrantEffect.FindByKind(BattleUnitGrantEffect.KIND.UNDEAD) != null);
	}

	public bool CheckTribe(int tribeID)
	{
		if(m_userData.CheckTribe(tribeID))
		{
			return true;
		}
        return false;
	}

	public bool moveEnable
	{
		get {
			// Reads false whenever the granted effects forbid moving, whatever was set.
			if(m_GrantEffect.IsMove()) {
				return m_moveEnable;
			}
			return false;
		}	
		set {
			m_moveEnable = value;
		}
	}

	public bool IsCounter()
	{
		return m_isCounter;
	}

	public int GetAtkCount()
	{
		return m_attackCount;
	}

	public void ResetClear()
	{
		// Clears granted effects and reloads stats and abilities from the card data.
		m_GrantEffect.Init();
		Init(m_player, m_userData);
		m_UnitParam.UpdateDisp();
	}

	public void ResetTurn()
	{
		m_boost = 0;
		m_attackCount = 0;
		m_GrantEffect.TurnEnd();
		// The bad-state animation flag clears only once no bad state remains after TurnEnd.
		if(m_GrantEffect.GetBadStateList().Count == 0) {
			m_animator.SetBool("bad_state", false);
		}
		m_isCounter = false;
		// Dropping the number popup makes the next hit start a new one instead of adding to the
		// old total.
		m_EffectPoint = null;
	}

	public void UpdateTurn()
	{
		m_GrantEffect.UpdateTurn();
	}

	public void SetPause(bool pause)
	{
		m_isPause = pause;
	}

	public void AddTargetUnit(GameUnitObject unit)
	{
		m_targetUnit.Add(unit);
	}

	public void PlayAnime(string name, bool resetFlag=false)
	{
		if(!GameWork.BattleWork.m_isContinue) {
			// NegativeInfinity keeps the current play position; resetFlag restarts the state from
			// time 0.
			float frame = float.NegativeInfinity;
			if(resetFlag)
				frame = 0.0f;
			m_animator.Play(name, -1, frame);
			m_animator.speed = 2.0f;
		}
	}

	public void StopAnime()
	{
		m_animator.speed = 0.0f;
	}

	public void MoveTo(Vector3 pos)
	{
		if(!GameWork.BattleWork.m_isContinue) {
			Go.to(transform, 0.5f, new GoTweenConfig().position(pos).onComplete(OnMoveComp));
			PlayAnime("Dash");
			m_state = STATE.MOVE;
		}
		else {
			// Continue mode moves instantly and finishes the move without a tween.
			transform.transform.position = pos;
			OnMoveComp(null);
		}
	}

	public void OnMoveComp(AbstractGoTween go)
	{
		PlayAnime("Wait");
		if(m_state == STATE.MOVE) {
			m_state = STATE.WAITE;
		}
	}

	public bool UnitAttack(GameUnitObject target, float delay)
	{
		// Returns false and changes nothing when the granted effects forbid attacking; otherwise
		// the action starts once delay has passed.
		if(m_GrantEffect.IsAttack()) {
			m_state = STATE.UNIT_ATTACK_INIT;
			SetWait(delay);
			AddTargetUnit(target);
			// 攻撃した
			return true;
		}
		return false;
	}

	public void Damage(int atk)
	{
		m_state = STATE.DAMAGE;
		// A no-damage flag on the owning player's state turns the hit into 0.
		if(m_MainScene.m_PlayerState[m_player].m_isNoDame) {
			atk = 0;
		}
		m_hp -= atk;
		// HP floors at 0 and the unit enters DEAD instead of DAMAGE.
		if (0 >= m_hp) {
			m_hp = 0;
			m_state = STATE.DEAD;
		}
		m_UnitParam.UpdateDisp();
		m_animator.SetInteger("hp", m_hp);
		PlayAnime("Damage", true);
		Vector3 tPos = this.transform.position;
		// Repeated hits before ResetTurn add to one red number.
		m_EffectPoint = SingletonMonoBehaviour<EffectPoinMng>.Instance.AddNumber(m_EffectPoint, atk, EffectPoinMng.COLOR.RED, tPos, 0.0f);	
		if(!GameWork.BattleWork.m_isContinue)
			SingletonMonoBehaviour<PtclAControlerMng>.Instance.Play(BattleDefine.PTCL_ANIME_UNIT_DAMAGE, null, transform.localPosition + new Vector3(0.0f, 0.6f, 0.0f));
	}

	public void BaseAttack()
	{
		PlayAnime("Attack", true);
		m_animator.SetBool("pause", true);
		SetWait(0.4f);
		m_state = STATE.BASE_ATTACK;
		m_flag = true;
	}

	public bool UnitRecover(GameUnitObject target, float delay)
	{
		// Recover and boost both depend on this special-action check.
		if(m_GrantEffect.IsSpAct()) {
			m_state = STATE.UNIT_RECOVER_INIT;
			SetWait(delay);
			AddTargetUnit(target);
			// 回復した
			return true;
		}
		return false;
	}

	public int Recover(int enableMP, int lastRevision)
	{
		int revision;
        // Heal cost is missing HP minus this unit's MP, capped at enableMP and at least 1; the HP
        // gained is cost plus MP plus lastRevision, capped at max. With max 20, HP 10, MP 3 and
        // enableMP 5: cost 5, gain 8, HP 18, returns 5.
        int healMP = GetMaxHp() - m_hp - GetMp();
        if (healMP > enableMP) {
            healMP = enableMP;
        }
		if (0 >= healMP) {
			healMP = 1;
		}
		revision = healMP + GetMp() + lastRevision;
		m_hp += revision;
		if(m_hp > GetMaxHp()) {
			revision -= m_hp - GetMaxHp();
			m_hp = GetMaxHp();
		}
		m_EffectPoint = SingletonMonoBehaviour<EffectPoinMng>.Instance.AddNumber(m_EffectPoint, revision, EffectPoinMng.COLOR.GREEN, transform.position, 0.0f);	
		m_UnitParam.UpdateDisp();
		return healMP;
	}

	public bool UnitBoost(GameUnitObject target, float delay)
	{
		if(m_GrantEffect.IsSpAct()) {
			m_state = STATE.UNIT_BOOST_INIT;
			SetWait(delay);
			AddTargetUnit(target);
			// ブーストした
			return true;
		}
		return false;
	}

	public void Boost(int atk)
	{
		m_boost += GetInt() + atk;
	}

	public void SetBadState(int id)
	{
		m_GrantEffect.AddBadState(id);
		m_animator.SetBool("bad_state", true);
	}	

	public void RecoverMP(int val)
	{
		m_mp += val;
		// MP caps at the card's MP and the shown gain is trimmed to match, so MP 8 plus 5 with max
		// 10 shows 3.
		if(m_mp > m_userData.GetMp()) {
			val -= m_mp - m_userData.GetMp();
			m_mp = m_userData.GetMp();
		}
        m_EffectPoint = SingletonMonoBehaviour<EffectPoinMng>.Instance.AddNumber(m_EffectPoint, val, EffectPoinMng.COLOR.GREEN, transform.position, 0.0f);
        m_UnitParam.UpdateDisp();
	}

	public void SetDelayAct(Action<GameUnitObject> func, float delay)
	{
		// Replaces any callback already pending.
		m_delayFunc = func;
		SetWait(delay);
	}
}
