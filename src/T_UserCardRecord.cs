/*
 * Represents one card owned by a user, filled from a field dictionary or by hand, with five
 * ability slots and three skill slots. On top of the stored base stats it keeps a per-record bonus
 * table, which ResetInstantlyAbility rebuilds from abilities whose timing is CRAETE_RECORD. GetHp,
 * GetAtk, GetMp, GetInt, GetSubTribe and GetTribeEffect combine that table with the stored values.
 * Tribe checks, level text and image names look up the card master by card_id. The level text also
 * looks up the level cap master by card_id and levelcap_step.
 */
using UnityEngine;
using System.Collections.Generic;

//-------------------------------------
//		カードユーザー設定.
//-------------------------------------
public class T_UserCardRecord : RecordGroup
{
	public int id;				
	/// <summary>
	/// groupID returns user_data_id, so this value decides which user's group the record joins in
	/// DB_T_UserCard; enemy cards use 0.
	/// </summary>
	public int user_data_id;	
	public int card_id;			
	public int level;			
	/// <summary>
	/// levelcap_step selects the level cap master row, marks the final cap when it equals 2, and
	/// sets the default image suffix to the step plus one.
	/// </summary>
	public int levelcap_step;	
	public int exp;				
	public int prm_hp;			
	public int prm_atk;			
	public int prm_mp;			
	public int prm_int;			
	/// <summary>
	/// An ability id of 0 marks an empty slot, and GetAbilityList and GetAbilitySlot skip it.
	/// </summary>
	public int ability_id_1;	
	public int ability_id_2;	
	public int ability_id_3;	
	public int ability_id_4;
	public int ability_id_5;	
	public int skill_id_1;		
	public int skill_id_2;		
	public int skill_id_3;		
	public int ability_exp_1;	
	public int ability_exp_2;	
	public int ability_exp_3;	
	public int ability_exp_4;	
	public int ability_exp_5;	
	public int skill_exp_1;		
	public int skill_exp_2;		
	public int skill_exp_3;		
	public int leader_skill_id;	
	public int is_lock;			
	public int image_number;	
	public int is_delete;		
	public int insert_date;		
	public int update_date;     

	// 所持上限を超えるので復帰時に上書きする
	Dictionary<string, float> overrideParam = new Dictionary<string, float>();

	//--------------------------------------------
	//  コンストラクタ
	//--------------------------------------------
	public T_UserCardRecord()
    {
        
    }
    /// <summary>
    /// Every listed key must be present, or the Dictionary indexer throws KeyNotFoundException; no
    /// bonus is computed here, because that happens in DB_T_UserCard's Add override.
    /// </summary>
    public T_UserCardRecord(Dictionary<string, object> data)
    {
		id = System.Convert.ToInt32( data["id"]);
		user_data_id = System.Convert.ToInt32( data["user_data_id"]);
		card_id = System.Convert.ToInt32( data["card_id"]);
		level = System.Convert.ToInt32( data["level"]);
		levelcap_step = System.Convert.ToInt32( data["levelcap_step"]);
		exp = System.Convert.ToInt32( data["exp"]);
		prm_hp = System.Convert.ToInt32( data["prm_hp"]);
		prm_atk = System.Convert.ToInt32( data["prm_atk"]);
		prm_mp = System.Convert.ToInt32( data["prm_mp"]);
		prm_int = System.Convert.ToInt32( data["prm_int"]);
		ability_id_1 = System.Convert.ToInt32( data["ability_id_1"]);
		ability_id_2 = System.Convert.ToInt32( data["ability_id_2"]);
		ability_id_3 = System.Convert.ToInt32( data["ability_id_3"]);
		ability_id_4 = System.Convert.ToInt32( data["ability_id_4"]);
		ability_id_5 = System.Convert.ToInt32( data["ability_id_5"]);
		skill_id_1 = System.Convert.ToInt32( data["skill_id_1"]);
		skill_id_2 = System.Convert.ToInt32( data["skill_id_2"]);
		skill_id_3 = System.Convert.ToInt32( data["skill_id_3"]);
		ability_exp_1 = System.Convert.ToInt32( data["ability_exp_1"]);
		ability_exp_2 = System.Convert.ToInt32( data["ability_exp_2"]);
		ability_exp_3 = System.Convert.ToInt32( data["ability_exp_3"]);
		ability_exp_4 = System.Convert.ToInt32( data["ability_exp_4"]);
		ability_exp_5 = System.Convert.ToInt32( data["ability_exp_5"]);
		skill_exp_1 = System.Convert.ToInt32( data["skill_exp_1"]);
		skill_exp_2 = System.Convert.ToInt32( data["skill_exp_2"]);
		skill_exp_3 = System.Convert.ToInt32( data["skill_exp_3"]);
		leader_skill_id = System.Convert.ToInt32( data["leader_skill_id"]);
		is_lock = System.Convert.ToInt32( data["is_lock"]);
		image_number = System.Convert.ToInt32( data["image_number"]);
		is_delete = System.Convert.ToInt32( data["is_delete"]);
		insert_date = System.Convert.ToInt32( data["insert_date"]);
		update_date = System.Convert.ToInt32( data["update_date"]);
    }
	public override int ID
	{ 
		get{return id; } 
	}
	public override int groupID
	{
		get{ return user_data_id; }
	}

	//--------------------------------------------
	//	パラメーター取得
	//--------------------------------------------
	public int GetHp()
	{
		// Returns the stored base plus the accumulated hp bonus converted by MathSup.FloatToInt,
		// or prm_hp unchanged when there is no "hp" entry; GetAtk, GetMp and GetInt follow the
		// same pattern with their own keys.
		if (overrideParam.ContainsKey("hp"))
		{
			return prm_hp + MathSup.FloatToInt(overrideParam["hp"]);
		}
		return prm_hp;
	}
	public int GetAtk()
	{
		if (overrideParam.ContainsKey("atk"))
		{
			return prm_atk + MathSup.FloatToInt(overrideParam["atk"]);
		}
		return prm_atk;
	}
	public int GetMp()
	{
		if (overrideParam.ContainsKey("mp"))
		{
			return prm_mp + MathSup.FloatToInt(overrideParam["mp"]);
		}
		return prm_mp;
	}
	public int GetInt()
	{
		if (overrideParam.ContainsKey("int"))
		{
			return prm_int + MathSup.FloatToInt(overrideParam["int"]);
		}
		return prm_int;
	}
	public int GetSubTribe()
	{
		if (overrideParam.ContainsKey("sub_tribe"))
		{
			// The stored float is cast to int, which drops any fraction toward zero; a result of 0
			// means no sub tribe.
			return (int)overrideParam["sub_tribe"];
		}
		return 0;
	}
	public float GetTribeEffect()
	{
		if (overrideParam.ContainsKey("tribe_effect"))
		{
			// The stored value is added to a base multiplier of 1, so a bonus of 0.25 gives 1.25
			// and no bonus gives 1.
			return 1f + overrideParam["tribe_effect"];
		}
		return 1f;
	}

	//--------------------------------------------
	//	種族チェック
	//--------------------------------------------
	public bool CheckTribe(int tribeID)
	{
		M_CardRecord md = DB_M_Card.Instance.Get(card_id);
		// A card matches on its master tribe first, then on a sub tribe granted by an ability.
		if (md.tribe_id == tribeID) { return true; }

		if (GetSubTribe() == tribeID) { return true; }
		return false;
	}

	// ビットで取得
	public bool CheckBitTribe(int tribeID)
	{
		M_CardRecord md = DB_M_Card.Instance.Get(card_id);
		// tribeID is a bit mask in which tribe n is bit n-1, and shift binds tighter than & here;
		// a card of tribe 3 tests 1 << 2 = 4, so a mask of 6 matches and a mask of 9 does not.
		if((1 << (md.tribe_id -1) & tribeID) > 0) { return true; }
		// With no sub tribe, GetSubTribe returns 0 and C# masks the shift count -1 to 31; 1 << 31
		// is the sign bit, so the AND is zero or negative and this test never passes.
		if((1 << (GetSubTribe() -1)  & tribeID) > 0) { return true; }
		return false;
	}



	//----------------------------------------
	//	レベルキャップチェック
	//----------------------------------------
	public string GetLevelString(bool isDispNum = false, int srcLevel = -1)
	{
		// checkLevelがなければ現在のLvで
		if(srcLevel == -1) 
			srcLevel = level;

		// 数字を表示有効か！？
		if(isDispNum == true)
			return srcLevel.ToString();

		// マスターデータ取得
		M_CardRecord mcd= DB_M_Card.Instance.Get(this.card_id);
		// When the cap row is missing, the card master's max_level decides between the number and
		// the LvMax text. Otherwise, reaching the cap row's max_level shows the cap text at step 2
		// and the LvMax text at any other step. With step 1, a cap max_level of 50 and level 50
		// the result is LEVEL_MAX's word, while level 49 gives "49".
		M_CardLevelcapRecord mclcd = DB_M_CardLevelcap.Instance.GetByLevelcapStep(this.card_id, this.levelcap_step);

		// 0 : 文字表示をしないケース
		// 1 : LvMax表示
		// 2 : Cap最大表示
		int dispType = 0;

		// 失敗は読み込めていないので、現在の値だけ出す
		if(mclcd == null)
		{
			if(srcLevel < mcd.max_level)
				dispType = 0;
			else
				dispType = 1;
		}
		// 成功はCAP値より大きいかで判断
		else
		{	// キャップ値以上ならば
			if(srcLevel >= mclcd.max_level)
			{	// CardCapの最大値であるか判定
				if(this.levelcap_step == 2)
					dispType = 2;
				else
					dispType = 1;
			}
		}
		switch((LEVEL_DISP_TYPE)dispType)
		{
			case LEVEL_DISP_TYPE.NONE:
				return srcLevel.ToString();
			case LEVEL_DISP_TYPE.LEVEL_MAX:
				return GameDefine.PECULIAR_WORD_LEVEL_MAX;
			case LEVEL_DISP_TYPE.LEVEL_CAP_MAX:
				return GameDefine.PECULIAR_WORD_LEVEL_CAP_MAX;
		}
		// string.Empty is returned only when the cast value matches none of the three cases.
		return string.Empty;
	}

	//---------------------------------------------
	//	イメージ名 取得
	//---------------------------------------------
	public string GetImageName(int type = -1)
	{
		M_CardRecord md = DB_M_Card.Instance.Get(card_id);

		// 指定しているならそちらを選択
		if(type == -1)
		{
			// By default the suffix follows the cap step, so step 0 gives image_name plus "_1" and
			// step 2 gives "_3".
			type = this.levelcap_step + 1;
		}
		return md.image_name + "_" + type;
	}

	//-----------------------------------------------------------
	public void SetOverrideParam(string key, float value)
	{
		// Repeated keys add up rather than replace, so two abilities that each give hp 10 leave 20
		// under "hp".
		if (overrideParam.ContainsKey(key) == false)
		{
			overrideParam.Add(key, value);
		}
		else
		{
			overrideParam[key] += value;
		}
	}

	// アビリティの取得ヘルパメソッド
	public List<int> GetAbilityList(ABILITY_TIMING timing = ABILITY_TIMING.NONE)
	{
		// Checks slots 1 to 5 in order. A slot counts when its id is non-zero, the ability master
		// returns a row for it, and either timing is NONE or the row's exec_timing equals the
		// timing. Ability ids are returned, so two slots holding the same id give that id twice.
		List<int> returnValues = new List<int>();
		M_AbilityRecord md;

		// アビリティ登録判定 
		if(ability_id_1 != 0)
		{	
			md = DB_M_Ability.Instance.Get(ability_id_1);
			if(md != null)
			{
				// 実行条件指定がない場合もしくはタイミングが指定しているタイミングと同じならば採用して返す
				if (timing == ABILITY_TIMING.NONE || md.exec_timing == (int)timing)
				{
					returnValues.Add(ability_id_1);
				}
			}
		}
		if(ability_id_2 != 0)
		{	
			md = DB_M_Ability.Instance.Get(ability_id_2);
			if (md != null)
			{
				// 実行条件指定がない場合もしくはタイミングが指定しているタイミングと同じならば採用して返す
				if (timing == ABILITY_TIMING.NONE || md.exec_timing == (int)timing)
				{
					returnValues.Add(ability_id_2);
				}
			}
		}
		if(ability_id_3 != 0)
		{	
			md = DB_M_Ability.Instance.Get(ability_id_3);
			if (md != null)
			{
				// 実行条件指定がない場合もしくはタイミングが指定しているタイミングと同じならば採用して返す
				if (timing == ABILITY_TIMING.NONE || md.exec_timing == (int)timing)
				{
					returnValues.Add(ability_id_3);
				}
			}
		}
		if(ability_id_4 != 0)
		{	
			md = DB_M_Ability.Instance.Get(ability_id_4);
			if (md != null)
			{
				// 実行条件指定がない場合もしくはタイミングが指定しているタイミングと同じならば採用して返す
				if (timing == ABILITY_TIMING.NONE || md.exec_timing == (int)timing)
				{
					returnValues.Add(ability_id_4);
				}
			}
		}
		if(ability_id_5 != 0)
		{	
			md = DB_M_Ability.Instance.Get(ability_id_5);
			if (md != null)
			{
				// 実行条件指定がない場合もしくはタイミングが指定しているタイミングと同じならば採用して返す
				if (timing == ABILITY_TIMING.NONE || md.exec_timing == (int)timing)
				{
					returnValues.Add(ability_id_5);
				}
			}
		}
		return returnValues;
	}
	// アビリティの登録済み配列を取得する、カードバトルで実際に使っているアビリティを返すためのヘルパメソッド
	public List<int> GetAbilitySlot(ABILITY_TIMING timing = ABILITY_TIMING.NONE)
	{
		// Uses the same filter as GetAbilityList but returns slot numbers 1 to 5 instead of ids;
		// with abilities in slots 1 and 3 where only slot 3 matches the timing, the result is [3].
		List<int> returnValues = new List<int>();
		M_AbilityRecord md;

		// アビリティ登録判定 
		if(ability_id_1 != 0)
		{	
			md = DB_M_Ability.Instance.Get(ability_id_1);
			if(md != null)
			{
				// 実行条件指定がない場合もしくはタイミングが指定しているタイミングと同じならば採用して返す
				if (timing == ABILITY_TIMING.NONE || md.exec_timing == (int)timing)
				{
					returnValues.Add(1);
				}
			}
		}
		if(ability_id_2 != 0)
		{	
			md = DB_M_Ability.Instance.Get(ability_id_2);
			if (md != null)
			{
				// 実行条件指定がない場合もしくはタイミングが指定しているタイミングと同じならば採用して返す
				if (timing == ABILITY_TIMING.NONE || md.exec_timing == (int)timing)
				{
					returnValues.Add(2);
				}
			}
		}
		if(ability_id_3 != 0)
		{	
			md = DB_M_Ability.Instance.Get(ability_id_3);
			if (md != null)
			{
				// 実行条件指定がない場合もしくはタイミングが指定しているタイミングと同じならば採用して返す
				if (timing == ABILITY_TIMING.NONE || md.exec_timing == (int)timing)
				{
					returnValues.Add(3);
				}
			}
		}
		if(ability_id_4 != 0)
		{	
			md = DB_M_Ability.Instance.Get(ability_id_4);
			if (md != null)
			{
				// 実行条件指定がない場合もしくはタイミングが指定しているタイミングと同じならば採用して返す
				if (timing == ABILITY_TIMING.NONE || md.exec_timing == (int)timing)
				{
					returnValues.Add(4);
				}
			}
		}
		if(ability_id_5 != 0)
		{	
			md = DB_M_Ability.Instance.Get(ability_id_5);
			if (md != null)
			{
				// 実行条件指定がない場合もしくはタイミングが指定しているタイミングと同じならば採用して返す
				if (timing == ABILITY_TIMING.NONE || md.exec_timing == (int)timing)
				{
					returnValues.Add(5);
				}
			}
		}
		return returnValues;
	}
	// 即時性のあるアビリティを実行する（サベージエン）
	public void ResetInstantlyAbility()
	{
		List<int> abilityList = GetAbilityList(ABILITY_TIMING.CRAETE_RECORD);

		// 同一アビリティは集計しない
		overrideParam.Clear();
		M_AbilityRecord abMaster;
		foreach(int abID in abilityList)
		{
			// エンティティ生成時にしか呼ばれないので何度も呼ばれることはない
			abMaster = DB_M_Ability.Instance.Get(abID);
			// GetAbilityList has already dropped ids that the master lookup could not find;
			// ability types other than the three cases below store no bonus.
			switch ((ABILLITY_TYPE)(abMaster.effect_type_id))
			{
				// effect_param_1 is tested with BattleDefine.CheckBit against 1, 2, 4 and 8 to
				// choose hp, atk, mp and int, and each chosen stat gains the same effect_param_2.
				case ABILLITY_TYPE.PARAM_UP:
				// パラメータ変化系
				if (BattleDefine.CheckBit(abMaster.effect_param_1, 1))
				{
					SetOverrideParam("hp", abMaster.effect_param_2);
				}
				if (BattleDefine.CheckBit(abMaster.effect_param_1, 2))
				{
					SetOverrideParam("atk", abMaster.effect_param_2);
				}
				if (BattleDefine.CheckBit(abMaster.effect_param_1, 4))
				{
					SetOverrideParam("mp", abMaster.effect_param_2);
				}
				if (BattleDefine.CheckBit(abMaster.effect_param_1, 8))
				{
					SetOverrideParam("int", abMaster.effect_param_2);
				}
				break;
				// effect_param_1 is stored as the sub tribe id that GetSubTribe reads back.
				case ABILLITY_TYPE.SUB_TRIBE:
				// サブ種族設定
				SetOverrideParam("sub_tribe", abMaster.effect_param_1);
				break;
				// effect_param_2 goes through MathSup.FxToFloat before it is stored, and
				// GetTribeEffect adds the result to 1.
				case ABILLITY_TYPE.TRIBE_EFFECT:
				// 種族倍率
				SetOverrideParam("tribe_effect", MathSup.FxToFloat(abMaster.effect_param_2));
				break;
			}	
		}
	}
}
