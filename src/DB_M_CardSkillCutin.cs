/*
テーブル：カードスキルカットイン[M_CardSkillCutin]
*/
// 管理テーブルレコード
public class M_CardSkillCutinRecord : RecordMaster
{
	public int id;
	public int card_id;							//カードID
	public string message;						//カットインのセリフ

	// Construct
	public M_CardSkillCutinRecord(){}

	public override int ID{
		get { return id; }
	}
}

// 管理テーブルクラス
public class DB_M_CardSkillCutin : DB_Master<DB_M_CardSkillCutin, M_CardSkillCutinRecord>
{
	public DB_M_CardSkillCutin()
	{
	}

	public override string	GetXmlFileName()
	{
		return "m_card_skill_cutin";
	}

	/// <summary>
	/// 指定カードのカットインを取得する. Returns null when the card has none.
	/// </summary>
	public M_CardSkillCutinRecord GetByCardID(int cardID)
	{
		// Linear scan; if several records share a card_id, the first in table order wins.
		foreach (M_CardSkillCutinRecord rec in this.m_Record) {
			if (rec.card_id == cardID) {
				return rec;
			}
		}
		return null;
	}
}
