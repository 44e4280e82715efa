/*
 * Holds user card records grouped by owning user id and returns either a fresh list of one user's
 * records or a single record found by scanning that user's records. Every record added goes
 * through the typed Add override, whether it came from a field dictionary or was built by hand for
 * an enemy, and that override recomputes the card's creation-time ability bonuses after the base
 * has stored it. Enemy cards live under user id 0, and the list loader empties that group before
 * refilling it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//-------------------------------------
//			カードユーザーDB
//-------------------------------------
public class DB_T_UserCard : DB_Group<DB_T_UserCard>
{
    //--------------------------------------------
    // コンストラクタ.
    //--------------------------------------------
    public DB_T_UserCard()
    {
    }
	public List<T_UserCardRecord> GetByGroup(int userID)
	{
		// Copies the group's references into a new list, so callers can add or remove entries
		// without changing the stored group; an unknown user gives an empty list, never null.
		List<T_UserCardRecord> rets = new List<T_UserCardRecord>();
		if (m_Record.ContainsKey(userID) == true)
		{
			foreach (T_UserCardRecord rc in m_Record[userID])
			{
				rets.Add(rc);
			}
		}
		return rets;
	}

	//-----------------------------------------------
	//	ID指定で取得
	//-----------------------------------------------
	public virtual T_UserCardRecord GetByID(int userID, int id)
	{
		// 対象のユーザIDのレコードレコードが指定している個数以下ならばnullを返却
		// 数の検証は呼出元で行う
		if (m_Record.ContainsKey(userID) == true)
		{
			foreach(T_UserCardRecord rc in m_Record[userID])
			{
				if (rc.ID == id) { return rc; }
			}
		}
		return null;
	}
	public override void Add(Dictionary<string, object> recodeAdd)
	{
		Add(new T_UserCardRecord(recodeAdd));
	}

	//-----------------------------------------------
	//	個別の登録でアビリティ計算を登録する基本となる部分を変更
	//-----------------------------------------------
	public override void Add(RecordGroup recode)
	{
		// 親を呼ぶ
		base.Add(recode);

		// サベージ演算
		T_UserCardRecord tRecord = (T_UserCardRecord)recode;
		// Running this after base.Add means every path into the table ends with the bonuses
		// rebuilt from the record's own ability slots.
		tRecord.ResetInstantlyAbility();
	}

	// 敵のカードを作って手動で登録
	public void AddEnemyCard(int cardID)
	{
		M_CardRecord m = DB_M_Card.Instance.Get(cardID);
		if (m == null) { return; }

		T_UserCardRecord t = new T_UserCardRecord();
		// 個体IDをカードIDにしているので、固有感を視覚的に区別したい場合は書き換えること
		t.id = m.id;				
		// Fields not set here, such as level, levelcap_step and all ability ids, stay 0, so
		// ResetInstantlyAbility finds no ability slots and stores no bonuses.
		t.user_data_id = 0;	
		t.card_id = m.id;			
		t.exp = 0;				
		t.prm_hp = m.prm_hp_max;			
		t.prm_atk = m.prm_atk_max;			
		t.prm_mp = m.prm_mp_max;			
		t.prm_int = m.prm_int_max;			
		t.skill_id_1 = 0;		
		t.skill_id_2 = 0;		
		t.skill_id_3 = 0;		
		t.ability_exp_1 = 0;	
		t.ability_exp_2 = 0;	
		t.ability_exp_3 = 0;	
		t.ability_exp_4 = 0;	
		t.ability_exp_5 = 0;	
		t.skill_exp_1 = 0;		
		t.skill_exp_2 = 0;		
		t.skill_exp_3 = 0;
		Add(t);
	}

	// 一覧を敵のカードとして登録してユーザID：０(通信仮対応)で一覧を返却
	public List<T_UserCardRecord> AddEnemyCardLIst(IList recordList)
	{
		int userID = 0;
		int cardNumID = 1;

		// 0番は必ず初期化で消す
		if (m_Record.ContainsKey(userID) == true)
		{
			// Clears the list but keeps the key, which also drops any card added by AddEnemyCard;
			// ids then restart at 1, so three entries become ids 1, 2 and 3 in group 0.
			m_Record[userID].Clear();
		}
		// 一覧で初期化して
		foreach (Dictionary<string, object> rec in recordList)
		{
			// Writes into the caller's dictionaries; each element must be a Dictionary<string,
			// object>, or the foreach cast throws.
			rec["id"] = cardNumID;
			rec["user_data_id"] = userID;
			Add(rec);
			cardNumID += 1;
		}

		// 取得で一覧を返す
		return GetByGroup(userID);
	}
}
