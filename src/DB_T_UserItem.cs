/*
 * Keeps each user's item holdings as rows of user, item id and count, parsed from a string-keyed
 * row dictionary and stored in a table grouped by user_data_id. Lookups index m_Record by user id
 * and scan that bucket, either by row id or by item_id.
 */
using UnityEngine;
using System.Collections.Generic;

//------------------------------------------------------/
//              ユーザーアイテムのレコード              /
//------------------------------------------------------/
public class T_UserItemRecord : RecordGroup
{
	public int 	id;
	public int 	user_data_id;
	public int 	item_id;
	/// <summary>
	/// Held count as parsed; no cap or range check is applied here.
	/// </summary>
	public int 	num;
	public int 	insert_date;
	public int 	update_date;


	//------------------------------------------------------/
	//                   コンストラクタ                     /
	//------------------------------------------------------/
	public T_UserItemRecord(){}
	/// <summary>
	/// Every key must be present or the indexer throws KeyNotFoundException; null values become 0
	/// through Convert.ToInt32.
	/// </summary>
	public T_UserItemRecord( Dictionary<string,object> data )
	{
		id = System.Convert.ToInt32( data[ "id" ] );
		user_data_id = System.Convert.ToInt32( data[ "user_data_id" ] );
		item_id = System.Convert.ToInt32( data[ "item_id" ] );
		num = System.Convert.ToInt32( data[ "num" ] );
		insert_date = System.Convert.ToInt32( data[ "insert_date" ] );
		update_date = System.Convert.ToInt32( data[ "update_date" ] );

	}

	// プライマリーID
	public override int ID { get { return id; } }
	// グループID
	public override int groupID { get { return user_data_id; } }

}

public class DB_T_UserItem : DB_Group<DB_T_UserItem>
{
	//------------------------------------------------------/
	//                     コンストラクタ                   /
	//------------------------------------------------------/
	public DB_T_UserItem(){}

	//------------------------------------------------------/
	//                          メソッド                    /
	//------------------------------------------------------/
	// ユーザーID指定でリストを取得
	public List<T_UserItemRecord> GetByGroup( int userID )
	{
		// Copies the user's bucket into a new list; an unknown user gives an empty list.
		List<T_UserItemRecord> record = new List<T_UserItemRecord>();
		if ( m_Record.ContainsKey( userID ) )
		{
			foreach( T_UserItemRecord r in m_Record[ userID ] )
			{
				record.Add( r );
			}
		}
		return record;
	}

	//ユーザーアイテムを取得
	public virtual T_UserItemRecord GetByID( int userID , int id )
	{
		if ( m_Record.ContainsKey( userID ) )
		{
			foreach( T_UserItemRecord r in m_Record[ userID ] )
			{
				if( r.ID == id ) return r;
			}
		}

		return null;
	}

	public override void Add( Dictionary<string,object> recodeAdd )
	{
		Add( new T_UserItemRecord( recodeAdd ) );
	}

	//アイテムID指定でユーザーアイテムを取得
	public T_UserItemRecord GetByItemID( int userID , int itemID )
	{
		// Matches on item_id rather than on the row id; if several rows share one item_id, the
		// first in bucket order is returned, and null comes back when none match.
		if ( m_Record.ContainsKey( userID ) )
		{
			foreach( T_UserItemRecord r in m_Record[ userID ] )
			{
				if( r.item_id == itemID ) return r;
			}
		}
		
		return null;
	}

}
