/*
テーブル：ホームキャラクターのセリフ[M_HomeCharacter]
*/
using System.Collections.Generic;

// 管理テーブルレコード
public class M_HomeCharacterRecord : RecordMaster
{
	public int id;
	public string scene;						//表示するシーン(HomeCharacter.scene)
	public string message;						//セリフ
	public string voice;						//ボイス名。無い場合は空

	// Construct
	public M_HomeCharacterRecord(){}

	/// <summary>
	/// ID exposes the id column as the record's key.
	/// </summary>
	public override int ID{
		get { return id; }
	}
}

// 管理テーブルクラス
public class DB_M_HomeCharacter : DB_Master<DB_M_HomeCharacter, M_HomeCharacterRecord>
{
	public DB_M_HomeCharacter()
	{
	}

	public override string	GetXmlFileName()
	{
		return "m_home_character";
	}

	/// <summary>
	/// 指定シーンのセリフを表の順で取得する.
	/// </summary>
	public List<M_HomeCharacterRecord> GetGroup(string scene)
	{
		// FindAll keeps the table's order and gives an empty list, not null, when no record has
		// that scene; the match is exact and case-sensitive.
		return this.m_Record.FindAll(rec => rec.scene == scene);
	}
}
