/*
テーブル：バッドステート[M_BadState]
*/
// 管理テーブルレコード
public class M_BadStateRecord : RecordMaster
{
    /// <summary>
    /// Filled from the id column and returned by ID.
    /// </summary>
    public int id;                  // master unique id. defined by eternal Server
    public string name;

    public string description;
    public int category;
    public int effect_type_id;
    public int effect_type_priority;
    public int validity_term;
    public int effect_param_1;
    public int effect_param_2;
    public int effect_param_3;

    public int insert_date;
    public int update_date;

	// Construct
	public M_BadStateRecord(){}

	/// <summary>
	/// Copies each column by name. Every key must exist or the indexer throws, null integer columns
	/// become 0, and a null name or description throws on ToString.
	/// </summary>
	public M_BadStateRecord(System.Collections.Generic.Dictionary<string, object> data){
		this.id 				= System.Convert.ToInt32(data["id"]);
		this.name 				= data["name"].ToString();
    
	    this.description     	= data["description"].ToString();
	    this.category   	  	= System.Convert.ToInt32(data["category"]);
	    this.effect_type_id     = System.Convert.ToInt32(data["effect_type_id"]);
	    this.effect_type_priority  = System.Convert.ToInt32(data["effect_type_priority"]);
	    this.validity_term      = System.Convert.ToInt32(data["validity_term"]);
	    this.effect_param_1    	= System.Convert.ToInt32(data["effect_param_1"]);
	    this.effect_param_2     = System.Convert.ToInt32(data["effect_param_2"]);
	    this.effect_param_3     = System.Convert.ToInt32(data["effect_param_3"]);

	    this.insert_date    	= System.Convert.ToInt32(data["insert_date"]);
		this.update_date    	= System.Convert.ToInt32(data["update_date"]);

	}
	/// <summary>
	/// Returns the id column as the record ID.
	/// </summary>
	public override int ID{
		get { return id; }
	}
}

// 管理テーブルクラス
public class DB_M_BadState : DB_Master<DB_M_BadState, M_BadStateRecord>
{
    public DB_M_BadState()
    {
    }

	/// <summary>
	/// Overrides the base hook with this table's name.
	/// </summary>
	public override string	GetXmlFileName()
	{
		return "m_bad_state";
	}
}
