/*
 * Records, per user, which quest areas are cleared and their start and end values, parsed from a
 * string-keyed row dictionary into a table grouped by user_data_id. Lookups index the table by
 * user id and either copy that user's rows or scan them for one row id.
 */
using UnityEngine;
using System.Collections.Generic;

//------------------------------------------------------/
//            ユーザークエストエリアのレコード          /
//------------------------------------------------------/
public class T_UserQuestAreaRecord : RecordGroup
{
	public int 	id;
	public int 	user_data_id;
	public int 	area_id;
	/// <summary>
	/// Parsed as an integer from the row; nothing in this table interprets it.
	/// </summary>
	public int 	is_clear;
	public int 	start_date;
	public int 	end_date;
	public int 	insert_date;
	public int 	update_date;

	//------------------------------------------------------/
	//                   コンストラクタ                     /
	//------------------------------------------------------/
	public T_UserQuestAreaRecord(){}
	/// <summary>
	/// Every key must be present or the indexer throws KeyNotFoundException; null values become 0
	/// via Convert.ToInt32.
	/// </summary>
	public T_UserQuestAreaRecord( Dictionary<string,object> data )
	{
		id = System.Convert.ToInt32( data[ "id" ] );
		user_data_id = System.Convert.ToInt32( data[ "user_data_id" ] );
		area_id = System.Convert.ToInt32( data[ "area_id" ] );
		is_clear = System.Convert.ToInt32( data[ "is_clear" ] );
		start_date = System.Convert.ToInt32( data[ "start_date" ] );
		end_date = System.Convert.ToInt32( data[ "end_date" ] );
		insert_date = System.Convert.ToInt32( data[ "insert_date" ] );
		update_date = System.Convert.ToInt32( data[ "update_date" ] );

	}

	// プライマリーID
	public override int ID { get { return id; } }
	// グループID
	public override int groupID { get { return user_data_id; } }

}

public class DB_T_UserQuestArea : DB_Group<DB_T_UserQuestArea>
{
	//------------------------------------------------------/
	//                     コンストラクタ                   /
	//------------------------------------------------------/
	public DB_T_UserQuestArea(){}

	//------------------------------------------------------/
	//                          メソッド                    /
	//------------------------------------------------------/
	// ユーザーID指定でリストを取得
	public List<T_UserQuestAreaRecord> GetByGroup( int userID )
	{
		// Returns a new list, empty for an unknown user, holding the same record objects as the
		// table.
		List<T_UserQuestAreaRecord> record = new List<T_UserQuestAreaRecord>();
		if ( m_Record.ContainsKey( userID ) )
		{
			foreach( T_UserQuestAreaRecord r in m_Record[ userID ] )
			{
				record.Add( r );
			}
		}
		return record;
	}

	//ユーザークエストエリアを取得
	public virtual T_UserQuestAreaRecord GetByID( int userID , int id )
	{
		// First row in the user's bucket with a matching ID, or null when the user or the id is
		// absent.
		if ( m_Record.ContainsKey( userID ) )
		{
			foreach( T_UserQuestAreaRecord r in m_Record[ userID ] )
			{
				if( r.ID == id ) return r;
			}
		}
		
		return null;
	}

	public override void Add( Dictionary<string,object> recodeAdd )
	{
		// Builds a record from the raw row and forwards it to the base class's record-taking Add.
		Add( new T_UserQuestAreaRecord( recodeAdd ) );
	}
}
