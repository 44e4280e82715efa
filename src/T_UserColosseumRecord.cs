/*
 * Holds one user's colosseum standing read from a field dictionary, with each column converted
 * through Convert.ToInt32 and the owner's id used as the line key.
 */
using UnityEngine;
using System.Collections.Generic;

//-------------------------------------
//			個人天のプロフィール.
//-------------------------------------
public class T_UserColosseumRecord : RecordLine
{
	public int id;						
	public int user_data_id;			
	public int point;					
	public int last_battle_cnt_1;		
	public int last_battle_cnt_2;		
	public int battle_cnt_recover_time;
	public int insert_date;			
	public int update_date;	
	
	public T_UserColosseumRecord()
    {
    }
    /// <summary>
    /// Every key must be present, or the Dictionary indexer throws KeyNotFoundException.
    /// </summary>
    public T_UserColosseumRecord(Dictionary<string, object> data)
    {
		this.id = System.Convert.ToInt32( data["id"]);
		this.user_data_id = System.Convert.ToInt32( data["user_data_id"]);
		this.point = System.Convert.ToInt32( data["point"]);
		this.last_battle_cnt_1 = System.Convert.ToInt32( data["last_battle_cnt_1"]);
		this.last_battle_cnt_2 = System.Convert.ToInt32( data["last_battle_cnt_2"]);
		this.battle_cnt_recover_time = System.Convert.ToInt32( data["battle_cnt_recover_time"]);
		this.insert_date = System.Convert.ToInt32( data["insert_date"]);
		this.update_date = System.Convert.ToInt32( data["update_date"]);
    }
    /// <summary>
    /// CustomKey is user_data_id rather than id, so anything keyed by it finds the record through
    /// its owner.
    /// </summary>
    public override int CustomKey
    {
        get {return this.user_data_id; }
    }
}
