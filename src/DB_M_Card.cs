/*
テーブル：カード[M_Card]
*/
using System.Collections.Generic;
using System.Linq;

// 管理テーブルレコード
public class M_CardRecord : RecordMaster
{
	/// <summary>
	/// Record key read from the id column and returned by ID.
	/// </summary>
	public int id;
	public int base_card_id;
	public int next_card_id;
	public string name;
	public int group_id;
	public int rarity;
	public int max_level;
	public int cost;
	public int tribe_id;
	public int aura_id;
	public int action_type_id;
	public int action_range_id;
	public int atk_range_id;
	public int prm_hp;
	public int prm_atk;
	public int prm_mp;
	public int prm_int;
	public int prm_hp_max;
	public int prm_atk_max;
	public int prm_mp_max;
	public int prm_int_max;
	public int grow_type;
	public int is_random_ability_1;
	public int is_random_ability_2;
	public int is_random_ability_3;
	public int is_random_ability_4;
	public int is_random_ability_5;
	public int leader_skill_id;
	public string image_name;
	public int image_date;
	public int size_b;
	public int size_w;
	public int size_h;
	public string description;
	public string author;
	public string ex_model;
	public int is_gacha;
	public int medal_rate;
	public int insert_date;
	public int update_date;

	// Construct
	public M_CardRecord(){}

	/// <summary>
	/// Copies all columns by name into the matching fields. Any missing key throws
	/// KeyNotFoundException, a null integer column becomes 0, and a null string column throws on
	/// ToString.
	/// </summary>
	public M_CardRecord(System.Collections.Generic.Dictionary<string, object> data){
		this.id 					= System.Convert.ToInt32(data["id"]);
		this.base_card_id 			= System.Convert.ToInt32(data["base_card_id"]);
		this.next_card_id 			= System.Convert.ToInt32(data["next_card_id"]);
		this.name 					= data["name"].ToString();
		this.group_id 				= System.Convert.ToInt32(data["group_id"]);
		this.rarity 				= System.Convert.ToInt32(data["rarity"]);
		this.max_level 				= System.Convert.ToInt32(data["max_level"]);
		this.cost 					= System.Convert.ToInt32(data["cost"]);
		this.tribe_id 				= System.Convert.ToInt32(data["tribe_id"]);
		this.aura_id 				= System.Convert.ToInt32(data["aura_id"]);
		this.action_type_id 		= System.Convert.ToInt32(data["action_type_id"]);
		this.action_range_id 		= System.Convert.ToInt32(data["action_range_id"]);
		this.atk_range_id 			= System.Convert.ToInt32(data["atk_range_id"]);
		this.prm_hp 				= System.Convert.ToInt32(data["prm_hp"]);
		this.prm_atk 				= System.Convert.ToInt32(data["prm_atk"]);
		this.prm_mp 				= System.Convert.ToInt32(data["prm_mp"]);
		this.prm_int 				= System.Convert.ToInt32(data["prm_int"]);
		this.prm_hp_max 			= System.Convert.ToInt32(data["prm_hp_max"]);
		this.prm_atk_max 			= System.Convert.ToInt32(data["prm_atk_max"]);
		this.prm_mp_max 			= System.Convert.ToInt32(data["prm_mp_max"]);
		this.prm_int_max 			= System.Convert.ToInt32(data["prm_int_max"]);
		this.grow_type 				= System.Convert.ToInt32(data["grow_type"]);
		this.is_random_ability_1 	= System.Convert.ToInt32(data["is_random_ability_1"]);
		this.is_random_ability_2 	= System.Convert.ToInt32(data["is_random_ability_2"]);
		this.is_random_ability_3 	= System.Convert.ToInt32(data["is_random_ability_3"]);
		this.is_random_ability_4 	= System.Convert.ToInt32(data["is_random_ability_4"]);
		this.is_random_ability_5 	= System.Convert.ToInt32(data["is_random_ability_5"]);
		this.leader_skill_id 		= System.Convert.ToInt32(data["leader_skill_id"]);
		this.image_name 			= data["image_name"].ToString();
		this.image_date 			= System.Convert.ToInt32(data["image_date"]);
		this.size_b 				= System.Convert.ToInt32(data["size_b"]);
		this.size_w 				= System.Convert.ToInt32(data["size_w"]);
		this.size_h 				= System.Convert.ToInt32(data["size_h"]);
		this.description 			= data["description"].ToString();
		this.author 				= data["author"].ToString();
		this.ex_model 				= data["ex_model"].ToString();
		this.is_gacha 				= System.Convert.ToInt32(data["is_gacha"]);
		this.medal_rate 			= System.Convert.ToInt32(data["medal_rate"]);
		this.insert_date 			= System.Convert.ToInt32(data["insert_date"]);
		this.update_date 			= System.Convert.ToInt32(data["update_date"]);
	}

	public override int ID{
		get { return id; }
	}

    /// <summary>
    /// Builds the image key from image_name and a type suffix. The default -1 becomes 1, so with
    /// image_name "abc" a call with no argument gives "abc_1" and GetImageName(3) gives "abc_3".
    /// </summary>
    public string GetImageName(int type = -1)
    {
        if (type == -1) {
            type = 1; // デフォルト指定
        }

        return image_name + "_" + type; 
    }
}

// 管理テーブルクラス
public class DB_M_Card : DB_Master<DB_M_Card, M_CardRecord>
{
    /// <summary>
    /// Public codes 1 to 4. Nothing in this class compares a field against them.
    /// </summary>
    public const int TYPE_ATTACKER = 1;
    public const int TYPE_SHOOTER = 2;
    public const int TYPE_HEALER = 3;
    public const int TYPE_BOOSTER = 4;
    
    public DB_M_Card()
    {
    }

	/// <summary>
	/// Overrides the base hook with this table's name.
	/// </summary>
	public override string	GetXmlFileName()
	{
		return "m_card";
	}

    /// <summary>
    /// 図鑑に表示出来る全レアリティのカード取得
    /// </summary>
	public List<M_CardRecord> GetLiblalyAll()
	{
        // Keeps only cards whose entry in the DB_M_CardLibrary singleton, looked up by card id,
        // has a nonzero sort_id, so library data is read for every card record.
        List<M_CardRecord> recordToCards = m_Record.Where(rec => SingletonMonoBehaviour<DB_M_CardLibrary>.Instance.Get(rec.id).sort_id != 0).ToList();
        // Orders ascending by sort_id, so negative values come before positive ones. With sort_ids
        // 5, 2 and 9 the result is 2, 5, 9. Because List.Sort is not stable, cards that share a
        // sort_id can come out in any order.
        recordToCards.Sort((a, b) =>
            {
                // Each comparison looks up both cards in the library again instead of reusing a
                // cached sort_id.
                int num1 = SingletonMonoBehaviour<DB_M_CardLibrary>.Instance.Get(a.id).sort_id;
                int num2 = SingletonMonoBehaviour<DB_M_CardLibrary>.Instance.Get(b.id).sort_id;
                return num1 - num2;
            }
        );

		// Returns a new list, so the table's own record list is not reordered.
		return recordToCards;
	}
}
