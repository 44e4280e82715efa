/*
テーブル：カード好感度[M_CardFav]
*/
// 管理テーブルレコード
public class M_CardFavRecord : RecordMaster
{
	public int id;				
	public int card_id;
	public int fav_level;
	public int fav_exp;
	public int card_img_ex;
	public int param_bonus;
	public int enable;
	public int insert_date;
	public int update_date;

	// Construct
	public M_CardFavRecord(){}

	/// <summary>
	/// Copies each column by name. A missing key throws, and a null column becomes 0 through
	/// Convert.ToInt32.
	/// </summary>
	public M_CardFavRecord(System.Collections.Generic.Dictionary<string, object> data){
		this.id 					= System.Convert.ToInt32(data["id"]);
		this.card_id 				= System.Convert.ToInt32(data["card_id"]);
		this.fav_level 				= System.Convert.ToInt32(data["fav_level"]);
		this.fav_exp 				= System.Convert.ToInt32(data["fav_exp"]);
		this.card_img_ex 			= System.Convert.ToInt32(data["card_img_ex"]);
		this.param_bonus 			= System.Convert.ToInt32(data["param_bonus"]);
		this.enable 				= System.Convert.ToInt32(data["enable"]);
		this.insert_date 			= System.Convert.ToInt32(data["insert_date"]);
		this.update_date 			= System.Convert.ToInt32(data["update_date"]);
	}

	public override int ID{
		get { return id; }
	}
}

// 管理テーブルクラス
public class DB_M_CardFav : DB_Master<DB_M_CardFav, M_CardFavRecord>
{
	public DB_M_CardFav()
	{
	}

	public override string	GetXmlFileName()
	{
		return "m_card_fav";
	}

	/// <summary>
	/// 指定したカードの好感度レベル指定で好感度レコードを取得する.
	/// </summary>
	/// <param name="cardId">カードID.</param>
	/// <param name="level">レベル.</param>
	public M_CardFavRecord GetByLevel (int cardId, int level){

		// Scans records in stored order and returns the first one for cardId at exactly the given
		// level. No match, including an unknown card, gives null.
		foreach (M_CardFavRecord rec in this.m_Record) {
			if (rec.card_id != cardId) {
				continue;		// カードが違うとスキップ.
			}

			if (rec.fav_level == level) {
				return rec;
			}
		}

		// 見つからなかったならば、nullを返す.
		return null;
	}

	/// <summary>
	/// 指定したカードの指定好感度レベルに到達するに必要なパラメータボーナスを取得する.
	/// </summary>
	/// <returns>The param bonus.</returns>
	/// <param name="cardId">Card identifier.</param>
	/// <param name="level">Level.</param>
	public int GetParamBonus (int cardId, int level){

		// Starts at 0, so a card with no records, or a level below every record, yields 0.
		int bonus = 0;

		foreach (M_CardFavRecord rec in this.m_Record) {
			if (rec.card_id != cardId) {
				continue;		// カードが違うとスキップ.
			}

			// Adds the bonus of every level up to and including level. With levels 1, 2 and 3
			// carrying 5, 10 and 20, level 2 returns 15. Two records at the same level are both
			// added.
			if (rec.fav_level > level) {
				continue;		// 指定のレベル以下ではない.
			}

			// ボーナス値を加算.
			bonus += rec.param_bonus;
		}

		return bonus;
	}

}
