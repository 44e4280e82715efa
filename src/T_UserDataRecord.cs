/*
 * Holds one user's profile, currencies, stamina, tutorial progress and friend limits, read from a
 * field dictionary. Coins come as a free balance and a paid balance, and UseCoin spends them in
 * that order. Stamina is stored as a value plus the time it was last updated, and each call
 * derives the current value and the wait for the next point from the clock. Tutorial progress is
 * one integer, where 255 means finished and clearing a step stores that step plus one.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

//-------------------------------------
//		ユーザーデータ.
//-------------------------------------
public class T_UserDataRecord : RecordLine
{
	public int id;	
    public int user_id;
    public string user_code;
    public string name;
    public string comment;
    public int vital;
    public int vital_max;
    public int money;
    public int point;
    public int coin;
    public int pay_coin;
    public int medal;
    public int exp;
    public int level;
    public int base_hp;
    public int leader_card_id;
    public int card_num;
    public int card_num_max;
    public int deck_num;
    public int last_deck_id;
    public int friend_num;
    public int friend_num_max;
    public int friend_num_max_ex_pay;
    public int tuto_state;
    public int last_vital_update;
    public int last_login_date;
    public int insert_date;
    public int update_date;

    //--------------------------------------------
    // コンストラクタ.
    //--------------------------------------------
    public T_UserDataRecord()
    {

    }

    /// <summary>
    /// Numeric columns go through Convert.ToInt32 and text columns through ToString, so a missing
    /// key or a null text value throws.
    /// </summary>
    public T_UserDataRecord(Dictionary<string, object> data)
    {
        this.id = Convert.ToInt32( data["id"]);
        this.user_id = Convert.ToInt32( data["user_id"]);
        this.user_code = data["user_code"].ToString();
        this.name = data["name"].ToString();
        this.comment = data["comment"].ToString();
        this.vital =Convert.ToInt32( data["vital"]);
        this.vital_max = Convert.ToInt32( data["vital_max"]);
        this.money = Convert.ToInt32( data["money"]);
        this.point = Convert.ToInt32( data["point"]);
        this.coin = Convert.ToInt32( data["coin"]);
        this.pay_coin = Convert.ToInt32( data["pay_coin"]);
        this.medal = Convert.ToInt32( data["medal"]);
        this.exp = Convert.ToInt32( data["exp"]);
        this.level = Convert.ToInt32( data["level"]);
        this.base_hp = Convert.ToInt32( data["base_hp"]);
        this.leader_card_id = Convert.ToInt32( data["leader_card_id"]);
        this.card_num = Convert.ToInt32( data["card_num"]);
        this.card_num_max = Convert.ToInt32( data["card_num_max"]);
        this.deck_num = Convert.ToInt32( data["deck_num"]);
        this.last_deck_id = Convert.ToInt32( data["last_deck_id"]);
        this.friend_num = Convert.ToInt32( data["friend_num"]);
        this.friend_num_max = Convert.ToInt32( data["friend_num_max"]);
        this.friend_num_max_ex_pay = Convert.ToInt32( data["friend_num_max_ex_pay"]);
        this.tuto_state = Convert.ToInt32( data["tuto_state"]);
        this.last_vital_update = Convert.ToInt32( data["last_vital_update"]);
        this.last_login_date = Convert.ToInt32( data["last_login_date"]);
        this.insert_date = Convert.ToInt32( data["insert_date"]);
        this.update_date = Convert.ToInt32( data["update_date"]);
    }

	public override int CustomKey
	{
		get { return id; }
	}

	//----------------------------------------------
	// アイテム系
	//----------------------------------------------
	// コイン数を取得する. 種別指定
	public int GetCoin(int type = -1)
	{
		// Type 0 is the free balance and 1 the paid balance; any other value, including the
		// default -1, gives their sum.
		if (type == 0)
		{
			return this.coin;
		}
		else if (type == 1)
		{
			return this.pay_coin;
		}
		else
		{
			return (this.coin + this.pay_coin);
		}
	}

	// コインを消費する
	public int UseCoin(int value)
	{
		int minusCoin;
		int freeCoin;
		int underCoin;
		// Free coins are spent first, and only the shortfall comes out of pay_coin; both results
		// are clamped to 0 through 999999999. With coin 30, pay_coin 100 and a value of 50, coin
		// becomes 0, pay_coin becomes 80, and 80 is returned. A value above both balances leaves
		// both at 0.
		if (this.coin >= value)
		{
			underCoin = Math.Min(999999999, Math.Max(0, this.coin - value));
			minusCoin = 0;
		}
		else
		{
			minusCoin = value - this.coin;
			underCoin = 0;
		}
		this.coin = underCoin;
		if (minusCoin != 0)
		{
			freeCoin = Math.Min(999999999, Math.Max(0, this.pay_coin - minusCoin));
			this.pay_coin = freeCoin;
		}
		return GetCoin();
	}

	// 無料コインを追加する
	public void AddCoin(int value)
	{
		coin = coin + value;
	}
	// 課金コインを追加する
	public void AddPayCoin(int value)
	{
		pay_coin = pay_coin + value;
	}

	//----------------------------------------------
	//　　スタミナ
	//----------------------------------------------
	// 現在スタミナ取得
	public int GetVital()
	{
		int recovVital = 0;
		int retVital = 0;
		if (this.vital >= this.vital_max) { retVital = this.vital; }
		else
		{
			DateTime convDate = ComFunc.UnixTimestamp2DateTime(this.last_vital_update);
			// Recovers one point per full 5 minutes since last_vital_update, capped at vital_max,
			// so vital 10 of 20 after 23 minutes gives 10 + 4 = 14; a stored vital already at or
			// above the maximum is returned as it is.
			recovVital = (int)((DateTime.Now - convDate).TotalMinutes / 5);
			retVital = Math.Min(this.vital + recovVital, this.vital_max);
		}
		return retVital;
	}

	// 次のスタミナ回復を取得
	public int GetNextHealTime()
	{
		int nextHealTime = 0;
		if (this.vital >= this.vital_max) { nextHealTime = 0; }
		else
		{
			DateTime convDate = ComFunc.UnixTimestamp2DateTime(this.last_vital_update);
			TimeSpan time = DateTime.Now - convDate;
			// Gives the seconds until the next 300-second tick: 1390 seconds since the update
			// gives 1390 % 300 = 190 and a result of 110. Exactly on a tick it returns 300, and it
			// returns 0 only when the stored vital is already full.
			nextHealTime = 300 - ((int)time.TotalSeconds % 300);
		}
		return nextHealTime;
	}

	//----------------------------------------------
	// チュートリアル
	//----------------------------------------------
	// チュートリアル完了のショートカット
	public bool CheckTutoClear()
	{
		return (this.tuto_state == 255);
	}
	// ユーザのチュートリアルが完了しているかのチェック
	public bool CheckTutoClear(TUTO_STATE state)
	{
		int nowTuto = (int)state;
		// The test is strictly greater, so a step counts as cleared once tuto_state reaches that
		// step plus one, which is the value ClearTutoState writes.
		bool chk = (this.tuto_state > nowTuto);
		return chk;
	}

	// チュートリアルの完了ステータスを更新
	public void ClearTutoState(TUTO_STATE state)
	{
		// Clearing a step whose value is 4 stores 5, after which CheckTutoClear for 4 is true and
		// CheckTutoClear for 5 is false.
		this.tuto_state = (int)state + 1;
	}

	//--------------------------------------------
	//		フレンド.
	//--------------------------------------------
	// フレンド上限取得
	public int GetFreindNumMax()
	{
		return friend_num_max + friend_num_max_ex_pay;
	}

}
