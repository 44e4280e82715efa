/*
 * Records each user's progress in quest dungeons, parsed from a string-keyed row dictionary into a
 * table grouped by user_data_id. Besides copying a user's rows or finding one by id, it can filter
 * them by area. Each row's dungeon_id is looked up in DB_M_QuestDungeon, and the master row's
 * area_id decides whether the row is kept.
 */
using UnityEngine;
using System.Collections.Generic;

//------------------------------------------------------/
//          ユーザークエストダンジョンのレコード        /
//------------------------------------------------------/
public class T_UserQuestDungeonRecord : RecordGroup
{
	public int 	id;
	public int 	user_data_id;
	public int 	dungeon_id;
	public int 	is_clear;
	public int 	start_date;
	public int 	end_date;
	public int 	insert_date;
	public int 	update_date;

	//------------------------------------------------------/
	//                   コンストラクタ                     /
	//------------------------------------------------------/
	public T_UserQuestDungeonRecord(){}
	/// <summary>
	/// Every key must be present or the indexer throws KeyNotFoundException; null values become 0.
	/// </summary>
	public T_UserQuestDungeonRecord( Dictionary<string,object> data )
	{
		id = System.Convert.ToInt32( data[ "id" ] );
		user_data_id = System.Convert.ToInt32( data[ "user_data_id" ] );
		dungeon_id = System.Convert.ToInt32( data[ "dungeon_id" ] );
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

public class DB_T_UserQuestDungeon : DB_Group<DB_T_UserQuestDungeon>
{
	//------------------------------------------------------/
	//                     コンストラクタ                   /
	//------------------------------------------------------/
	public DB_T_UserQuestDungeon(){}

	//------------------------------------------------------/
	//                          メソッド                    /
	//------------------------------------------------------/
	// ユーザーID指定でリストを取得
	public List<T_UserQuestDungeonRecord> GetByGroup( int userID )
	{
		// New list with the user's rows, empty for an unknown user.
		List<T_UserQuestDungeonRecord> record = new List<T_UserQuestDungeonRecord>();
		if ( m_Record.ContainsKey( userID ) )
		{
			foreach( T_UserQuestDungeonRecord r in m_Record[ userID ] )
			{
				record.Add( r );
			}
		}
		return record;
	}

	//ユーザークエストダンジョンを取得
	public virtual T_UserQuestDungeonRecord GetByID( int userID , int id )
	{
		// First row whose ID matches, or null when the user or the id is absent.
		if ( m_Record.ContainsKey( userID ) )
		{
			foreach( T_UserQuestDungeonRecord r in m_Record[ userID ] )
			{
				if( r.ID == id ) return r;
			}
		}
		
		return null;
	}

	public override void Add( Dictionary<string,object> recodeAdd )
	{
		Add( new T_UserQuestDungeonRecord( recodeAdd ) );
	}

	public List<T_UserQuestDungeonRecord> GetByAreaID( int userID , int areaID )
	{
		// Starts empty, so an unknown user and a user with no dungeon in the area both give an
		// empty list.
		List<T_UserQuestDungeonRecord> get = new List<T_UserQuestDungeonRecord>();

		if ( !m_Record.ContainsKey( userID ) ) return get;

		for( int i = 0 ; i < m_Record[userID].Count ; i++ )
		{
			// Bucket entries are cast back from the base record type; an entry of another type
			// would throw InvalidCastException.
			T_UserQuestDungeonRecord userdungeon = (T_UserQuestDungeonRecord)m_Record[userID][i];
			M_QuestDungeonRecord dungeon = DB_M_QuestDungeon.Instance.Get(userdungeon.dungeon_id);
			// The area comes from the master dungeon row, not from the user row: a user row with
			// dungeon_id 5 is kept when master dungeon 5 has an area_id equal to areaID. Kept rows
			// stay in bucket order.
			if( dungeon.area_id == areaID )
			{
				get.Add( userdungeon );
			}
		}
		return get;
	}
}
