/*
 * Stores gifts waiting for each user, each with item_type and item_value, a comment text and
 * receive, delete and timestamp fields, parsed from a string-keyed row dictionary. The table
 * groups rows by user_data_id, and its two lookups return either every row of a user or one row by
 * id.
 */
using UnityEngine;
using System.Collections.Generic;

//------------------------------------------------------/
//              ユーザープレゼントのレコード            /
//------------------------------------------------------/
public class T_UserPresentRecord : RecordGroup
{
	public int 	id;
	public int 	user_data_id;
	public int 	item_type;
	public int 	item_value;
	public string 	comment;
	public int 	receive_date;
	/// <summary>
	/// Parsed as an integer like the other fields; neither lookup filters on it or on receive_date,
	/// so callers get rows whatever their value.
	/// </summary>
	public int 	delete_flag;
	public int 	insert_date;
	public int 	update_date;

	//------------------------------------------------------/
	//                   コンストラクタ                     /
	//------------------------------------------------------/
	public T_UserPresentRecord(){}
	/// <summary>
	/// Every key must be present or the indexer throws; a null comment value makes ToString throw,
	/// while null numeric values become 0.
	/// </summary>
	public T_UserPresentRecord( Dictionary<string,object> data )
	{
		id = System.Convert.ToInt32( data[ "id" ] );
		user_data_id = System.Convert.ToInt32( data[ "user_data_id" ] );
		item_type = System.Convert.ToInt32( data[ "item_type" ] );
		item_value = System.Convert.ToInt32( data[ "item_value" ] );
		comment = data[ "comment" ].ToString();
		receive_date = System.Convert.ToInt32( data[ "receive_date" ] );
		delete_flag = System.Convert.ToInt32( data[ "delete_flag" ] );
		insert_date = System.Convert.ToInt32( data[ "insert_date" ] );
		update_date = System.Convert.ToInt32( data[ "update_date" ] );

	}

	// プライマリーID
	public override int ID { get { return id; } }
	// グループID
	public override int groupID { get { return user_data_id; } }

}

public class DB_T_UserPresent : DB_Group<DB_T_UserPresent>
{
	//------------------------------------------------------/
	//                     コンストラクタ                   /
	//------------------------------------------------------/
	public DB_T_UserPresent(){}

	//------------------------------------------------------/
	//                          メソッド                    /
	//------------------------------------------------------/
	// ユーザーID指定でリストを取得
	public List<T_UserPresentRecord> GetByGroup( int userID )
	{
		// New list over the user's bucket, empty for an unknown user; the records are shared with
		// the table.
		List<T_UserPresentRecord> record = new List<T_UserPresentRecord>();
		if ( m_Record.ContainsKey( userID ) )
		{
			foreach( T_UserPresentRecord r in m_Record[ userID ] )
			{
				record.Add( r );
			}
		}
		return record;
	}

	//ユーザープレゼントを取得
	public virtual T_UserPresentRecord GetByID( int userID , int id )
	{
		// First record in the user's bucket whose ID equals id, or null when the user or the id is
		// absent.
		if ( m_Record.ContainsKey( userID ) )
		{
			foreach( T_UserPresentRecord r in m_Record[ userID ] )
			{
				if( r.ID == id ) return r;
			}
		}
		
		return null;
	}

	public override void Add( Dictionary<string,object> recodeAdd )
	{
		Add( new T_UserPresentRecord( recodeAdd ) );
	}
}
