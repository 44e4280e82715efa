/*
 * Tracks each user's state for adventure quests, recording whether each is released and played,
 * and combines it with master data from DB_M_QuestAdv. Rows are grouped by user_data_id. Get,
 * IsNotPlayed and SetPlayed all work from the copy that GetByGroup returns, so they see the user's
 * rows in bucket order. SetPlayed changes records in place and passes each one through Add again.
 */
using UnityEngine;
using System.Collections.Generic;

//------------------------------------------------------/
//          ユーザーアドベントクエストのレコード        /
//------------------------------------------------------/
public class T_UserQuestAdvRecord : RecordGroup
{
	public int 	id;
	public int 	user_data_id;
	public int 	quest_adv_id;
	/// <summary>
	/// released and played are read as 1/0 flags by IsNotPlayed and written as 1 by SetPlayed.
	/// </summary>
	public int 	released;
	public int 	played;
	public int 	insert_date;
	public int 	update_date;

	//------------------------------------------------------/
	//                   コンストラクタ                     /
	//------------------------------------------------------/
	public T_UserQuestAdvRecord(){}
	public T_UserQuestAdvRecord( Dictionary<string,object> data )
	{
		id = System.Convert.ToInt32( data[ "id" ] );
		user_data_id = System.Convert.ToInt32( data[ "user_data_id" ] );
		quest_adv_id = System.Convert.ToInt32( data[ "quest_adv_id" ] );
		released = System.Convert.ToInt32( data[ "released" ] );
		played = System.Convert.ToInt32( data[ "played" ] );
		insert_date = System.Convert.ToInt32( data[ "insert_date" ] );
		update_date = System.Convert.ToInt32( data[ "update_date" ] );

	}

	// プライマリーID
	public override int ID { get { return id; } }
	// グループID
	public override int groupID { get { return user_data_id; } }

}

public class DB_T_UserQuestAdv : DB_Group<DB_T_UserQuestAdv>
{
	//------------------------------------------------------/
	//                     コンストラクタ                   /
	//------------------------------------------------------/
	public DB_T_UserQuestAdv(){}

	//------------------------------------------------------/
	//                          メソッド                    /
	//------------------------------------------------------/
	// ユーザーID指定でリストを取得
	public List<T_UserQuestAdvRecord> GetByGroup( int userID )
	{
		List<T_UserQuestAdvRecord> record = new List<T_UserQuestAdvRecord>();
		if ( m_Record.ContainsKey( userID ) )
		{
			foreach( T_UserQuestAdvRecord r in m_Record[ userID ] )
			{
				record.Add( r );
			}
		}
		return record;
	}

	//ユーザーアドベントクエストを取得
	public virtual T_UserQuestAdvRecord GetByID( int userID , int id )
	{
		if ( m_Record.ContainsKey( userID ) )
		{
			foreach( T_UserQuestAdvRecord r in m_Record[ userID ] )
			{
				if( r.ID == id ) return r;
			}
		}
		
		return null;
	}

	public override void Add( Dictionary<string,object> recodeAdd )
	{
		Add( new T_UserQuestAdvRecord( recodeAdd ) );
	}

	//アドベントクエストを取得
	public T_UserQuestAdvRecord Get( int userID , int advID )
	{
		// Matches on quest_adv_id, not the row id; the first match wins, and null means the user
		// has no row for that quest.
		List<T_UserQuestAdvRecord> record = GetByGroup( userID );

		foreach ( T_UserQuestAdvRecord r in record )
		{
			if ( r.quest_adv_id != advID ) continue;

			return r;
		}

		return null;
	}

	//未プレイのオープンアドベントクエストが有るか
	public bool IsNotPlayed( int userID )
	{
		// Holds the quest_adv_ids already seen, so only the first row per quest is judged. With
		// rows (adv 4, played) then (adv 4, released, unplayed), the second row is skipped and adv
		// 4 counts as played.
		List<int> list = new List<int>();
		
		foreach ( T_UserQuestAdvRecord r in GetByGroup( userID ) )
		{
			//すでにリストに含まれていたらスルー
			if ( list.Contains( r.quest_adv_id ) ) continue;
			
			list.Add( r.quest_adv_id );

			M_QuestAdvRecord adv = DB_M_QuestAdv.Instance.Get( r.quest_adv_id );

			// Returns true at the first row that is released, unplayed and whose master type is
			// not 3; type 3 quests never count.
			if (( r.released == 1 ) && ( r.played == 0 ) && ( adv.type != 3 ))
			{
				return true;
			}
		}

		return false;
	}

	//アドベントクエストをプレイ済みにする
	public void SetPlayed( int userID , int advID )
	{
		// Every row matching advID is updated, not just the first, and both flags are set to 1
		// even if the quest was never released.
		foreach ( T_UserQuestAdvRecord r in GetByGroup( userID) )
		{
			//同じじゃなかったらスルー
			if ( r.quest_adv_id != advID ) continue;
				
			r.released = 1;
			r.played = 1;
			
			//アドベントクエストを更新
			Add( r );
		}
	}

}
