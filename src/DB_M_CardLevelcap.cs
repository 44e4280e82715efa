/*
テーブル：カードレベルCAP[M_CardLevelcap]
*/
using System.Collections.Generic;

/// <summary>
/// カードレベルキャップ管理テーブルレコード
/// </summary>
public class M_CardLevelcapRecord : RecordMaster
{
	public int id;								//ID
	public int card_id;							//カードID
	public int levelcap_step;					//拡張何段階か
	public int need_level;						//必要レベル
	public int max_level;						//拡張してからの最大レベル
	public int prm_hp_max;						//拡張分体力強化値
	public int prm_atk_max;						//拡張分攻撃強化値
	public int prm_int_max;						//拡張分知力強化値
	public int prm_mp_max;						//拡張分魔力強化値
	public int item_id_1;						//使用アイテムID1
	public int item_id_2;						//使用アイテムID2
	public int item_id_3;						//使用アイテムID3
	public int item_id_4;						//使用アイテムID4
	public int item_num_1;						//使用アイテムID1必要個数
	public int item_num_2;						//使用アイテムID2必要個数
	public int item_num_3;						//使用アイテムID3必要個数
	public int item_num_4;						//使用アイテムID4必要個数
	public int insert_date;						//登録UNIX日時
	public int update_date;						//更新UNIX日時

	// Construct
	public M_CardLevelcapRecord(){}

	/// <summary>
	/// Copies each column by name. Every key must be present or the dictionary indexer throws, and
	/// a null column becomes 0 through Convert.ToInt32.
	/// </summary>
	public M_CardLevelcapRecord(System.Collections.Generic.Dictionary<string, object> data){
		this.id 				= System.Convert.ToInt32(data["id"]);
		this.card_id 			= System.Convert.ToInt32(data["card_id"]);
		this.levelcap_step 		= System.Convert.ToInt32(data["levelcap_step"]);
		this.need_level 		= System.Convert.ToInt32(data["need_level"]);
		this.max_level 			= System.Convert.ToInt32(data["max_level"]);
		this.prm_hp_max 		= System.Convert.ToInt32(data["prm_hp_max"]);
		this.prm_atk_max 		= System.Convert.ToInt32(data["prm_atk_max"]);
		this.prm_int_max 		= System.Convert.ToInt32(data["prm_int_max"]);
		this.prm_mp_max 		= System.Convert.ToInt32(data["prm_mp_max"]);
		this.item_id_1 			= System.Convert.ToInt32(data["item_id_1"]);
		this.item_id_2 			= System.Convert.ToInt32(data["item_id_2"]);
		this.item_id_3 			= System.Convert.ToInt32(data["item_id_3"]);
		this.item_id_4 			= System.Convert.ToInt32(data["item_id_4"]);
		this.item_num_1 		= System.Convert.ToInt32(data["item_num_1"]);
		this.item_num_2 		= System.Convert.ToInt32(data["item_num_2"]);
		this.item_num_3 		= System.Convert.ToInt32(data["item_num_3"]);
		this.item_num_4 		= System.Convert.ToInt32(data["item_num_4"]);
		this.insert_date 		= System.Convert.ToInt32(data["insert_date"]);
		this.update_date 		= System.Convert.ToInt32(data["update_date"]);
	}

	/// <summary>
	/// Returns the id column as the record ID.
	/// </summary>
	public override int ID{
		get { return id; }
	}
}

/// <summary>
/// 管理テーブルクラス
/// </summary>
public class DB_M_CardLevelcap : DB_Master<DB_M_CardLevelcap, M_CardLevelcapRecord>
{
	public DB_M_CardLevelcap()
	{
	}

	/// <summary>
	/// Overrides the base hook with this table's name.
	/// </summary>
	public override string	GetXmlFileName()
	{
		return "m_card_levelcap";
	}

    /// <summary>
    /// 指定カードの指定レベルキャップ段階のものを取得
    /// </summary>
    /// <param name="cardId"></param>
    /// <param name="levelcapStep"></param>
	public M_CardLevelcapRecord GetByLevelcapStep (int cardId, int levelcapStep){
		// Stays null unless a record matches, so an unknown card or step returns null.
		M_CardLevelcapRecord cardLevelcap = null;

		// Linear scan in stored order. The first record with both the card id and the
		// levelcap_step wins and the loop stops there, so later duplicates are never returned.
		for (int i = 0; i < this.m_Record.Count; i++) 
		{
			// Both conditions must hold, so a record for the right card at another step is
			// skipped.
			if (this.m_Record [i].card_id == cardId && this.m_Record [i].levelcap_step == levelcapStep) 
			{
				cardLevelcap = this.m_Record [i];
				break;
			}
		}

		return cardLevelcap;
	}
}
