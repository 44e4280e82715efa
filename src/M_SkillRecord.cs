/*
 * Defines one skill master row and the DB_M_Skill table that holds these rows under the name
 * "m_skill". Each row is read from a field dictionary, with every numeric column converted through
 * Convert.ToInt32. GetEffevtColor turns the row's effect type into a FLASH_STATE_STR_COLOR value.
 * Attack types give red and recovery types give cyan. Stat and defence changes give yellow or gray
 * depending on the sign of one effect parameter, and everything else gives NONE.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

//-------------------------------------
//					スキル
//-------------------------------------
public class M_SkillRecord : RecordMaster
{
	// データメンバ
	public int id;                     
	public string name;
	public string description;                
	public int base_skill;             
	public int next_skill;             
	public int grow_type;              
	public int level;                  
	public int exec_timing;            
	public int cost;                   
	public int range_type_id;          
	public int effect_type_id;         
	public int validity_term;          
	public int effect_rate;            
	/// <summary>
	/// GetEffevtColor checks the amount in effect_param_2 for PARAM_UP and in effect_param_1 for
	/// DEFENCE_UP; nothing in this class reads the other parameters.
	/// </summary>
	public int effect_param_1;         
	public int effect_param_2;         
	public int effect_param_3;         
	public int effect_param_4;         
	public int effect_param_5;         
	public int insert_date;            
	public int update_date;            
        
    public M_SkillRecord()
    {
        
    }
    /// <summary>
    /// Every listed key must be present, because the Dictionary indexer throws KeyNotFoundException
    /// otherwise; name and description are read with ToString, so a null value there throws
    /// NullReferenceException.
    /// </summary>
    public M_SkillRecord(Dictionary<string, object> data)
    {
        this.id = System.Convert.ToInt32( data["id"]);
		this.name = data["name"].ToString();
		this.description = data["description"].ToString();
		this.base_skill = System.Convert.ToInt32( data["base_skill"]);
		this.next_skill = System.Convert.ToInt32( data["next_skill"]);
		this.grow_type = System.Convert.ToInt32( data["grow_type"]);
		this.level = System.Convert.ToInt32( data["level"]);
		this.exec_timing = System.Convert.ToInt32( data["exec_timing"]);
		this.cost = System.Convert.ToInt32( data["cost"]);
		this.range_type_id = System.Convert.ToInt32( data["range_type_id"]);
		this.effect_type_id = System.Convert.ToInt32( data["effect_type_id"]);
		this.validity_term = System.Convert.ToInt32( data["validity_term"]);
		this.effect_rate = System.Convert.ToInt32( data["effect_rate"]);
		this.effect_param_1 = System.Convert.ToInt32( data["effect_param_1"]);
		this.effect_param_2 = System.Convert.ToInt32( data["effect_param_2"]);
		this.effect_param_3 = System.Convert.ToInt32( data["effect_param_3"]);
		this.effect_param_4 = System.Convert.ToInt32( data["effect_param_4"]);
		this.effect_param_5 = System.Convert.ToInt32( data["effect_param_5"]);
		this.insert_date = System.Convert.ToInt32( data["insert_date"]);
		this.update_date = System.Convert.ToInt32( data["update_date"]);
    }
	public override int ID
	{ 
		get{return id; } 
    }
	
	/// <summary>
	/// Casting any int to SKILL_TYPE succeeds in C#, so an effect_type_id with no named member
	/// simply reaches the default branch and yields NONE.
	/// </summary>
	public int GetEffevtColor()
	{
		// byte型で強引にでも取得
		SKILL_TYPE skillType = (SKILL_TYPE)effect_type_id;

		// 表示色
		int colID = (int)FLASH_STATE_STR_COLOR.NONE;

		// 表示色設定
		switch(skillType)
		{
		// 攻撃
		case SKILL_TYPE.DIRECT_ATTACK:			// ダメージ
		case SKILL_TYPE.PERCENT_ATTACK:			// 割合ダメージ
			colID = (int)FLASH_STATE_STR_COLOR.RED;
			break;
		
		// 回復
		case SKILL_TYPE.HP_RECOVER:				// HP回復
		case SKILL_TYPE.MP_RECOVER:				// MP回復
		case SKILL_TYPE.BASE_RECOVER:			// ベース回復
			colID = (int)FLASH_STATE_STR_COLOR.CYAN;
			break;
		
		// パラメータアップ
		case SKILL_TYPE.PARAM_UP:				// パラメータ増加
			// Only a strictly positive amount gives yellow: an effect_param_2 of 15 gives YELLOW,
			// while 0 or -15 gives GRAY.
			if(effect_param_2 > 0)				// 増加値によって色を変える
			{
				colID = (int)FLASH_STATE_STR_COLOR.YELLOW;
			}
			else
			{
				colID = (int)FLASH_STATE_STR_COLOR.GRAY;
			}
			break;
		// Uses the same test as PARAM_UP but on effect_param_1, so a DEFENCE_UP row with
		// effect_param_2 set and effect_param_1 at 0 shows GRAY.
		case SKILL_TYPE.DEFENCE_UP:				// 防御力アップ
			if(effect_param_1 > 0)				// 増加値によって色を変える
			{
				colID = (int)FLASH_STATE_STR_COLOR.YELLOW;
			}
			else
			{
				colID = (int)FLASH_STATE_STR_COLOR.GRAY;
			}
			break;
			
		
		// 特殊	
		case SKILL_TYPE.MANA_RESET:				// マナをリセット
		case SKILL_TYPE.LINE_CHANGE:				// レーンを反転
		case SKILL_TYPE.RUSH_AND_DASH:			// 特定ターンにマイナスのHP回復で自陣にワープさせる
		case SKILL_TYPE.CHANGE_RANGE:			// マス目の変更
		case SKILL_TYPE.ATK_RANGE_UP:			// 攻撃範囲増減
		case SKILL_TYPE.CLEAR_BAD_STATE:		// バットステータスを解除する

		// 特殊バットステータス
		case SKILL_TYPE.UNDEAD:					// 不死のバットステータス
		case SKILL_TYPE.BAD_STATE:				// バットステータス
		case SKILL_TYPE.DOUBLE_SET:				// ダブルセット
		case SKILL_TYPE.RE_DRAW:				// マス目を歩くたびに山札からカードを1枚引く（スピードなど）
		case SKILL_TYPE.ATTACK_MODE:			// 攻撃パターンが変わる（引力など）
		case SKILL_TYPE.ATTACK_COUNT:			// 攻撃パターンによって攻撃回数が変わる（分身など）
		// The listed special types share the default branch, so they return NONE exactly like
		// unknown types.
		default:
			colID = (int)FLASH_STATE_STR_COLOR.NONE;
			break;
		}
		return colID;
	}
}

//-----------------------------------------
public class DB_M_Skill : DB_Master<DB_M_Skill, M_SkillRecord>
{
    // Constructor
    public DB_M_Skill()
    {
    }

	/// <summary>
	/// Supplies "m_skill" as the file name that the DB_Master base asks for through this override.
	/// </summary>
	public override string GetXmlFileName()
	{
		return "m_skill";
	}
	
}
