/*
テーブル：図鑑[M_CardLibrary]
*/
// 管理テーブルレコード
public class M_CardLibraryRecord : RecordMaster
{
	public int id;
	public string name;
    /// <summary>
    /// A value of 0 keeps the card out of DB_M_Card.GetLiblalyAll. Other values set its place in
    /// that list in ascending order.
    /// </summary>
    public int sort_id;
	public string explanation;
	public string message;
	public int insert_date;
	public int update_date;

	// Construct
	public M_CardLibraryRecord(){
	}

	/// <summary>
	/// Copies each column by name. A missing key throws, and a null text column throws on ToString.
	/// </summary>
	public M_CardLibraryRecord(System.Collections.Generic.Dictionary<string, object> data){
		this.id 			= System.Convert.ToInt32(data["id"]);
		this.name 			= data["name"].ToString();
        this.sort_id      = System.Convert.ToInt32(data["sort_id"]);
		this.explanation 	= data["explanation"].ToString();
		this.message 		= data["message"].ToString();
		this.insert_date 	= System.Convert.ToInt32(data["insert_date"]);
		this.update_date 	= System.Convert.ToInt32(data["update_date"]);
	}

	public override int ID{
		get { return id; }
	}
}

// 管理テーブルクラス
public class DB_M_CardLibrary : DB_Master<DB_M_CardLibrary, M_CardLibraryRecord>
{
	public DB_M_CardLibrary()
	{
	}
	
	/// <summary>
	/// Overrides the base hook with this table's name.
	/// </summary>
	public override string	GetXmlFileName()
	{
		return "m_card_library";
	}
}
