/*
 * Holds each user's decks as rows with a name and twenty card slots, built either from a
 * string-keyed row dictionary or from explicit values, and keeps them in a table grouped by user.
 * T_UserDeckRecord exposes id as its ID and user_data_id as its groupID. DB_T_UserDeck's lookups
 * index m_Record by that user id and scan the bucket. GetCardList and GetLeaderSkill turn slot
 * values into user card records through DB_T_UserCard.Instance, passing the deck's own
 * user_data_id as the user.
 */
using UnityEngine;
using System.Collections.Generic;

//------------------------------------------------------/
//              ユーザーデッキのレコード                /
//------------------------------------------------------/
public class T_UserDeckRecord : RecordGroup
{
	/// <summary>
	/// Primary key returned by ID; GetByID compares its id argument against this, not against
	/// deck_id.
	/// </summary>
	public int 	id;
	/// <summary>
	/// Returned as groupID, and used as the user argument for every card lookup in GetCardList and
	/// GetLeaderSkill.
	/// </summary>
	public int 	user_data_id;
	public int 	deck_id;
	public string 	deck_name;
	/// <summary>
	/// Twenty slots holding user card ids; GetCardList treats 0 as an empty slot, and slot 1 alone
	/// feeds GetLeaderSkill.
	/// </summary>
	public int 	user_card_id_1;
	public int 	user_card_id_2;
	public int 	user_card_id_3;
	public int 	user_card_id_4;
	public int 	user_card_id_5;
	public int 	user_card_id_6;
	public int 	user_card_id_7;
	public int 	user_card_id_8;
	public int 	user_card_id_9;
	public int 	user_card_id_10;
	public int 	user_card_id_11;
	public int 	user_card_id_12;
	public int 	user_card_id_13;
	public int 	user_card_id_14;
	public int 	user_card_id_15;
	public int 	user_card_id_16;
	public int 	user_card_id_17;
	public int 	user_card_id_18;
	public int 	user_card_id_19;
	public int 	user_card_id_20;
	public int 	insert_date;
	public int 	update_date;

	//------------------------------------------------------/
	//                   コンストラクタ                     /
	//------------------------------------------------------/
	public T_UserDeckRecord(){}
	/// <summary>
	/// Every key read here must be present, or the dictionary indexer throws KeyNotFoundException.
	/// Convert.ToInt32 accepts boxed numbers or numeric strings, turns a null value into 0 and
	/// throws FormatException on other strings; for example, a "deck_id" value of "3" becomes 3.
	/// </summary>
	public T_UserDeckRecord( Dictionary<string,object> data )
	{
		id = System.Convert.ToInt32( data[ "id" ] );
		user_data_id = System.Convert.ToInt32( data[ "user_data_id" ] );
		deck_id = System.Convert.ToInt32( data[ "deck_id" ] );
		// Unlike the numeric fields, a null deck_name value makes ToString throw rather than yield
		// a default.
		deck_name = data[ "deck_name" ].ToString();
		user_card_id_1 = System.Convert.ToInt32( data[ "user_card_id_1" ] );
		user_card_id_2 = System.Convert.ToInt32( data[ "user_card_id_2" ] );
		user_card_id_3 = System.Convert.ToInt32( data[ "user_card_id_3" ] );
		user_card_id_4 = System.Convert.ToInt32( data[ "user_card_id_4" ] );
		user_card_id_5 = System.Convert.ToInt32( data[ "user_card_id_5" ] );
		user_card_id_6 = System.Convert.ToInt32( data[ "user_card_id_6" ] );
		user_card_id_7 = System.Convert.ToInt32( data[ "user_card_id_7" ] );
		user_card_id_8 = System.Convert.ToInt32( data[ "user_card_id_8" ] );
		user_card_id_9 = System.Convert.ToInt32( data[ "user_card_id_9" ] );
		user_card_id_10 = System.Convert.ToInt32( data[ "user_card_id_10" ] );
		user_card_id_11 = System.Convert.ToInt32( data[ "user_card_id_11" ] );
		user_card_id_12 = System.Convert.ToInt32( data[ "user_card_id_12" ] );
		user_card_id_13 = System.Convert.ToInt32( data[ "user_card_id_13" ] );
		user_card_id_14 = System.Convert.ToInt32( data[ "user_card_id_14" ] );
		user_card_id_15 = System.Convert.ToInt32( data[ "user_card_id_15" ] );
		user_card_id_16 = System.Convert.ToInt32( data[ "user_card_id_16" ] );
		user_card_id_17 = System.Convert.ToInt32( data[ "user_card_id_17" ] );
		user_card_id_18 = System.Convert.ToInt32( data[ "user_card_id_18" ] );
		user_card_id_19 = System.Convert.ToInt32( data[ "user_card_id_19" ] );
		user_card_id_20 = System.Convert.ToInt32( data[ "user_card_id_20" ] );
		insert_date = System.Convert.ToInt32( data[ "insert_date" ] );
		update_date = System.Convert.ToInt32( data[ "update_date" ] );

	}

	/// <summary>
	/// userCard needs at least twenty elements, mapped in order so that userCard[0] fills slot 1; a
	/// shorter array throws IndexOutOfRangeException and extra elements are ignored. insert_date
	/// and update_date are not set and stay 0.
	/// </summary>
	public T_UserDeckRecord(int id,int userDataID,int deckID,string deckName,int[] userCard)
	{
		this.id = id;
		user_data_id = userDataID;
		deck_id = deckID;
		deck_name = deckName;
		user_card_id_1 = userCard[0];
		user_card_id_2 = userCard[1];
		user_card_id_3 = userCard[2];
		user_card_id_4 = userCard[3];
		user_card_id_5 = userCard[4];
		user_card_id_6 = userCard[5];
		user_card_id_7 = userCard[6];
		user_card_id_8 = userCard[7];
		user_card_id_9 = userCard[8];
		user_card_id_10 = userCard[9];
		user_card_id_11 = userCard[10];
		user_card_id_12 = userCard[11];
		user_card_id_13 = userCard[12];
		user_card_id_14 = userCard[13];
		user_card_id_15 = userCard[14];
		user_card_id_16 = userCard[15];
		user_card_id_17 = userCard[16];
		user_card_id_18 = userCard[17];
		user_card_id_19 = userCard[18];
		user_card_id_20 = userCard[19];
	}

	// プライマリーID
	public override int ID { get { return id; } }
	// グループID
	public override int groupID { get { return user_data_id; } }

	//------------------------------------------------------/
	//                        メソッド                      /
	//------------------------------------------------------/
	//デッキのカードリストを取得
	public List<T_UserCardRecord> GetCardList()
	{
		// Slots are visited from 1 to 20 and only non-zero ones are looked up, so the list keeps
		// slot order with the gaps closed: slots 1=12, 2=0, 3=7 give the cards for 12 then 7.
		// Whatever GetByID returns is added without a check.
		List<T_UserCardRecord> get = new List<T_UserCardRecord>();

		if ( user_card_id_1 != 0 ) get.Add( DB_T_UserCard.Instance.GetByID( user_data_id , user_card_id_1 ) );
		if ( user_card_id_2 != 0 ) get.Add( DB_T_UserCard.Instance.GetByID( user_data_id , user_card_id_2 ) );
		if ( user_card_id_3 != 0 ) get.Add( DB_T_UserCard.Instance.GetByID( user_data_id , user_card_id_3 ) );
		if ( user_card_id_4 != 0 ) get.Add( DB_T_UserCard.Instance.GetByID( user_data_id , user_card_id_4 ) );
		if ( user_card_id_5 != 0 ) get.Add( DB_T_UserCard.Instance.GetByID( user_data_id , user_card_id_5 ) );
		if ( user_card_id_6 != 0 ) get.Add( DB_T_UserCard.Instance.GetByID( user_data_id , user_card_id_6 ) );
		if ( user_card_id_7 != 0 ) get.Add( DB_T_UserCard.Instance.GetByID( user_data_id , user_card_id_7 ) );
		if ( user_card_id_8 != 0 ) get.Add( DB_T_UserCard.Instance.GetByID( user_data_id , user_card_id_8 ) );
		if ( user_card_id_9 != 0 ) get.Add( DB_T_UserCard.Instance.GetByID( user_data_id , user_card_id_9 ) );
		if ( user_card_id_10 != 0 ) get.Add( DB_T_UserCard.Instance.GetByID( user_data_id , user_card_id_10 ) );

		if ( user_card_id_11 != 0 ) get.Add( DB_T_UserCard.Instance.GetByID( user_data_id , user_card_id_11 ) );
		if ( user_card_id_12 != 0 ) get.Add( DB_T_UserCard.Instance.GetByID( user_data_id , user_card_id_12 ) );
		if ( user_card_id_13 != 0 ) get.Add( DB_T_UserCard.Instance.GetByID( user_data_id , user_card_id_13 ) );
		if ( user_card_id_14 != 0 ) get.Add( DB_T_UserCard.Instance.GetByID( user_data_id , user_card_id_14 ) );
		if ( user_card_id_15 != 0 ) get.Add( DB_T_UserCard.Instance.GetByID( user_data_id , user_card_id_15 ) );
		if ( user_card_id_16 != 0 ) get.Add( DB_T_UserCard.Instance.GetByID( user_data_id , user_card_id_16 ) );
		if ( user_card_id_17 != 0 ) get.Add( DB_T_UserCard.Instance.GetByID( user_data_id , user_card_id_17 ) );
		if ( user_card_id_18 != 0 ) get.Add( DB_T_UserCard.Instance.GetByID( user_data_id , user_card_id_18 ) );
		if ( user_card_id_19 != 0 ) get.Add( DB_T_UserCard.Instance.GetByID( user_data_id , user_card_id_19 ) );
		if ( user_card_id_20 != 0 ) get.Add( DB_T_UserCard.Instance.GetByID( user_data_id , user_card_id_20 ) );

		return get;
	}

	//リーダースキル取得
	public int GetLeaderSkill()
	{
		// Only slot 1 is consulted; when this lookup returns null the method returns 0 instead of
		// a skill id.
		T_UserCardRecord user = DB_T_UserCard.Instance.GetByID( user_data_id , user_card_id_1 );
		if( user != null )
		{
			return user.leader_skill_id;
		}
		return 0;
	}

}

public class DB_T_UserDeck : DB_Group<DB_T_UserDeck>
{
	//------------------------------------------------------/
	//                     コンストラクタ                   /
	//------------------------------------------------------/
	public DB_T_UserDeck(){}

	//------------------------------------------------------/
	//                          メソッド                    /
	//------------------------------------------------------/
	// ユーザーID指定でリストを取得
	public List<T_UserDeckRecord> GetByGroup( int userID )
	{
		// Returns a fresh list, so adding or removing entries leaves the table alone, though the
		// records themselves are shared; an unknown user gives an empty list.
		List<T_UserDeckRecord> record = new List<T_UserDeckRecord>();
		if ( m_Record.ContainsKey( userID ) )
		{
			foreach( T_UserDeckRecord r in m_Record[ userID ] )
			{
				record.Add( r );
			}
		}
		return record;
	}

	//ユーザーデッキを取得
	public virtual T_UserDeckRecord GetByID( int userID , int id )
	{
		// Linear scan of one user's bucket; the first record whose ID matches wins, and null is
		// returned when the user or the id is absent.
		if ( m_Record.ContainsKey( userID ) )
		{
			foreach( T_UserDeckRecord r in m_Record[ userID ] )
			{
				if( r.ID == id ) return r;
			}
		}

		return null;
	}

	public override void Add( Dictionary<string,object> recodeAdd )
	{
		// Converts the raw row with the dictionary constructor, then hands the record to the base
		// class's record-taking Add.
		Add( new T_UserDeckRecord( recodeAdd ) );
	}
}
