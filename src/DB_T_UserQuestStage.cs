/*
 * Records each user's progress in quest stages, including clear state and five reward values,
 * parsed from a string-keyed row dictionary into a table grouped by user_data_id. Rows can be
 * copied out per user or found by row id or by stage_id. They can also be filtered by dungeon, by
 * resolving each stage_id through DB_M_QuestStage and comparing the master row's dungeon_id.
 */
using UnityEngine;
using System.Collections.Generic;

//------------------------------------------------------/
//           ユーザークエストステージのレコード         /
//------------------------------------------------------/
public class T_UserQuestStageRecord : RecordGroup
{
	public int 	id;
	public int 	user_data_id;
	public int 	stage_id;
	public int 	is_clear;
	/// <summary>
	/// Five reward values parsed as integers, in order from reward_get_1 to reward_get_5; nothing
	/// in this table reads them.
	/// </summary>
	public int 	reward_get_1;
	public int 	reward_get_2;
	public int 	reward_get_3;
	public int 	reward_get_4;
	public int 	reward_get_5;
	public int 	start_date;
	public int 	end_date;
	public int 	insert_date;
	public int 	update_date;

	//------------------------------------------------------/
	//                   コンストラクタ                     /
	//------------------------------------------------------/
	public T_UserQuestStageRecord(){}
	/// <summary>
	/// Every key must be present or the indexer throws KeyNotFoundException; null values become 0.
	/// </summary>
	public T_UserQuestStageRecord( Dictionary<string,object> data )
	{
		id = System.Convert.ToInt32( data[ "id" ] );
		user_data_id = System.Convert.ToInt32( data[ "user_data_id" ] );
		stage_id = System.Convert.ToInt32( data[ "stage_id" ] );
		is_clear = System.Convert.ToInt32( data[ "is_clear" ] );
		reward_get_1 = System.Convert.ToInt32( data[ "reward_get_1" ] );
		reward_get_2 = System.Convert.ToInt32( data[ "reward_get_2" ] );
		reward_get_3 = System.Convert.ToInt32( data[ "reward_get_3" ] );
		reward_get_4 = System.Convert.ToInt32( data[ "reward_get_4" ] );
		reward_get_5 = System.Convert.ToInt32( data[ "reward_get_5" ] );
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

public class DB_T_UserQuestStage : DB_Group<DB_T_UserQuestStage>
{
	//------------------------------------------------------/
	//                     コンストラクタ                   /
	//------------------------------------------------------/
	public DB_T_UserQuestStage(){}

	//------------------------------------------------------/
	//                          メソッド                    /
	//------------------------------------------------------/
	// ユーザーID指定でリストを取得
	public List<T_UserQuestStageRecord> GetByGroup( int userID )
	{
		// New list holding the user's rows, empty for an unknown user.
		List<T_UserQuestStageRecord> record = new List<T_UserQuestStageRecord>();
		if ( m_Record.ContainsKey( userID ) )
		{
			foreach( T_UserQuestStageRecord r in m_Record[ userID ] )
			{
				record.Add( r );
			}
		}
		return record;
	}

	//ユーザークエストステージを取得
	public virtual T_UserQuestStageRecord GetByID( int userID , int id )
	{
		// First row whose ID matches, or null when the user or the id is absent.
		if ( m_Record.ContainsKey( userID ) )
		{
			foreach( T_UserQuestStageRecord r in m_Record[ userID ] )
			{
				if( r.ID == id ) return r;
			}
		}
		
		return null;
	}

	public override void Add( Dictionary<string,object> recodeAdd )
	{
		Add( new T_UserQuestStageRecord( recodeAdd ) );
	}

	public List<T_UserQuestStageRecord> GetByDungeonID( int userID , int dungeonID )
	{
		// Stays empty when the user has no rows or none of their stages belongs to the dungeon.
		List<T_UserQuestStageRecord> get = new List<T_UserQuestStageRecord>();

		if ( !m_Record.ContainsKey( userID ) ) return get;

		for( int i = 0 ; i < m_Record[userID].Count ; i++ )
		{
			T_UserQuestStageRecord userdungeon = (T_UserQuestStageRecord)m_Record[userID][i];
			// The dungeon is taken from the master stage row, so a user row with stage_id 21 is
			// kept when master stage 21 has a dungeon_id equal to dungeonID.
			M_QuestStageRecord dungeon = DB_M_QuestStage.Instance.Get(userdungeon.stage_id);
			if( dungeon.dungeon_id == dungeonID )
			{
				get.Add( userdungeon );
			}
		}
		return get;
	}

	public T_UserQuestStageRecord GetByStageID( int userID , int stageID )
	{
		// An unknown user returns null at once, without scanning.
		if ( !m_Record.ContainsKey( userID ) ) return null;

		for( int i = 0 ; i < m_Record[userID].Count ; i++ )
		{
			T_UserQuestStageRecord stage = (T_UserQuestStageRecord)m_Record[userID][i];
			// Matches on stage_id rather than the row id; the first row in bucket order wins, and
			// null is returned when none match.
			if( stage.stage_id == stageID )
			{
				return stage;
			}
		}
		return null;
	}

}
