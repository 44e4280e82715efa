/*
テーブル：アビリティ[M_Ability]
*/
// 管理テーブルレコード
public class M_AbilityRecord : RecordMaster
{
    /// <summary>
    /// Filled from the id column and returned by ID.
    /// </summary>
    public int id;                  // master unique id. defined by eternal Server
    public string name;

    public string description;
    public int base_ability_id;
    public int next_ability_id;

    public int level;
    public int grow_type;
    public int exec_timing;
    public int effect_type_id;
    public int effect_rate;
    public int effect_param_1;
    public int effect_param_2;
    public int effect_param_3;

    public int insert_date;
    public int update_date;

	// Construct
	public M_AbilityRecord(){}

	/// <summary>
	/// Fills every field from a row keyed by column name. Each listed key must be present or the
	/// dictionary indexer throws. A null integer column becomes 0 through Convert.ToInt32, and a
	/// null name or description throws on ToString.
	/// </summary>
	public M_AbilityRecord(System.Collections.Generic.Dictionary<string, object> data){
		this.id 				= System.Convert.ToInt32(data["id"]);
		this.name 				= data["name"].ToString();
    
	    this.description     	= data["description"].ToString();
	    this.base_ability_id   	= System.Convert.ToInt32(data["base_ability_id"]);
	    this.next_ability_id   	= System.Convert.ToInt32(data["next_ability_id"]);

	    this.level       	  	= System.Convert.ToInt32(data["level"]);
	    this.grow_type        	= System.Convert.ToInt32(data["grow_type"]);
	    this.exec_timing      	= System.Convert.ToInt32(data["exec_timing"]);
	    this.effect_type_id     = System.Convert.ToInt32(data["effect_type_id"]);
	    this.effect_rate    	= System.Convert.ToInt32(data["effect_rate"]);
	    this.effect_param_1     = System.Convert.ToInt32(data["effect_param_1"]);
	    this.effect_param_2     = System.Convert.ToInt32(data["effect_param_2"]);
	    this.effect_param_3     = System.Convert.ToInt32(data["effect_param_3"]);

	    this.insert_date    	= System.Convert.ToInt32(data["insert_date"]);
		this.update_date    	= System.Convert.ToInt32(data["update_date"]);
	}

	/// <summary>
	/// Builds a partial record. description, base and next ability ids, level, grow_type,
	/// effect_param_3 and both dates keep their defaults of null or 0.
	/// </summary>
	public M_AbilityRecord(int id, string name, int exec_timing, int effect_type_id, int effect_rate, int effect_param_1, int effect_param_2)
	{
		this.id 				= id;
		this.name 				= name;

		this.exec_timing      	= exec_timing;
	    this.effect_type_id    	= effect_type_id;
	    this.effect_rate    	= effect_rate;
	    this.effect_param_1    	= effect_param_1;
	    this.effect_param_2    	= effect_param_2;
	}

	/// <summary>
	/// Returns the id column as the record's ID override.
	/// </summary>
	public override int ID{
		get { return id; }
	}
}

// 管理テーブルクラス
public class DB_M_Ability : DB_Master<DB_M_Ability, M_AbilityRecord>
{
    public DB_M_Ability()
    {
    }

	/// <summary>
	/// Overrides the base hook with this table's name.
	/// </summary>
	public override string	GetXmlFileName()
	{
		return "m_ability";
	}
}
