/*
 * Stores user data records and finds the local player's record through m_indexMine, which callers
 * must set before calling GetMine or UpdateTutoState. UpdateTutoState is a coroutine that posts
 * the requested tutorial step to the server and waits for the reply. It then writes either that
 * step or the server's restore_state into the player's record and re-adds the record. Only on "OK"
 * does it update and save the local player data; it finishes by calling the matching callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//-------------------------------------
//		ユーザーデータ.
//-------------------------------------
public class DB_T_UserData : DB_Line<DB_T_UserData, T_UserDataRecord>
{
	/// <summary>
	/// The key that GetMine passes to Get; nothing in this class assigns it.
	/// </summary>
	public int m_indexMine;

	//--------------------------------------------
	//  キー固有メソッド
	//--------------------------------------------
	public DB_T_UserData()
    {
    }
	public override void Add(Dictionary<string, object> recodeAdd)
	{
		Add(new T_UserDataRecord(recodeAdd));
	}

	//--------------------------------------------
	//　　基本メソッド
	//--------------------------------------------
	// 次の回復までの時間
	public int GetNextHealTime(int id)
	{
		T_UserDataRecord recode = this.Get(id);
		return recode.GetNextHealTime();
	}
	
	// 自分のレコードを返却
	public T_UserDataRecord GetMine()
	{
		return Get(this.m_indexMine);
	}

	//-------------------------------------------
	//  基本コードを共通化
	//-------------------------------------------
	// チュートリアルのステータスを更新する
	public IEnumerator UpdateTutoState
	(
		WWW_Array www, 
		TUTO_STATE tutoState, 
		System.Action onCompOK = null,
		System.Action onCompNG = null
	)
	{

		//---------------------------------------------
		//  ユーザーデータにチュートリアルのステータス格納
		//---------------------------------------------
		T_UserDataRecord ud = this.GetMine();
		{
			int tutoIndex = (int)tutoState;

			//--- 
			//	サーバ送信
			www.AddField("tuto_state", tutoIndex);  
			yield return StartCoroutine(www.Access(GameDefine.URL_DOMAIN_API + "user/update_tutorial_state/",true));
			Debug.Log ("UpdateTutoState " + www.m_Dict["state"]);

			// For example, an NG reply with restore_state 3 leaves tuto_state at 3, skips the
			// local save and calls onCompNG.
			if (www.m_Dict["state"].ToString() == "OK")
			{
				Debug.Log ("OK ");
			}
			else
			{
				// ダメだったら戻ってくるサーバのステータスを入れる
				tutoIndex = System.Convert.ToInt32(www.m_Dict["restore_state"]);
				Debug.Log ("NG ");
			}

			//---
			// 戻ったりダメだった値入れる
			ud.tuto_state = tutoIndex;
		}
		// Re-adding passes the edited record back into the table on both outcomes, before any
		// callback runs.
		this.Add(ud);

		// 成功か失敗によって
		if (www.m_Dict["state"].ToString() == "OK")
		{
			//-----------------------------------
			//	戻りを確認して一致していたら上書き
			//-----------------------------------
			GameWork.PlayerData.SetTutoState(tutoState);
			GameWork.Save();
			if (onCompOK != null)
			{
				onCompOK();
			}
		}
		else
		{
			if (onCompNG != null)
			{
				onCompNG();
			}
		}
	}
}
