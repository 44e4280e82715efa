/*
 * Stores user colosseum records in a DB_Line table and turns each incoming field dictionary into a
 * T_UserColosseumRecord before passing it to the typed Add overload.
 */
using UnityEngine;
using System.Collections.Generic;

//-------------------------------------
//			個人天のプロフィール.
//-------------------------------------
public class DB_T_UserColosseum : DB_Line<DB_T_UserColosseum, T_UserColosseumRecord>
{
	//--------------------------------------------------
	//コンストラクタ.
	//--------------------------------------------------
	public DB_T_UserColosseum()
    {
    }

	//--------------------------------------------------
	public override void Add(Dictionary<string, object> recodeAdd)
	{
		Add(new T_UserColosseumRecord(recodeAdd));
	}
}
