/// <summary>
/// Keeps card list filter and sort settings. filters holds three lists of id/enable pairs, all
/// enabled by Init. The private SetFilter and GetFilter do the lookup, and the public pairs fix the
/// list index: 0 for type, 1 for aura, 2 for tribe. sortTypeID picks the sort, and GetSortTypeText
/// turns it into a display label.
/// </summary>
public class CardSortWork {

	public struct CardSortKeyValue {
		public int id;
		public bool enable;

		public CardSortKeyValue(int _id, bool _enable) {
			id = _id;
			enable = _enable;
		}
	}

	/// <summary>
	/// List 0 holds ids 1–5, list 1 holds ids 1–4, list 2 holds ids 1–9.
	/// </summary>
	public CardSortKeyValue[][]		filters;
	public int						sortTypeID;

	public CardSortWork() { Init(); }

	public void Init() {
		filters = new CardSortKeyValue[3][];
		filters[0] = new CardSortKeyValue[]{
			new CardSortKeyValue(1, true),
			new CardSortKeyValue(2, true),
			new CardSortKeyValue(3, true),
			new CardSortKeyValue(4, true),
			new CardSortKeyValue(5, true)
		};
		filters[1] = new CardSortKeyValue[]{
			new CardSortKeyValue(1, true),
			new CardSortKeyValue(2, true),
			new CardSortKeyValue(3, true),
			new CardSortKeyValue(4, true)
		};
		filters[2] = new CardSortKeyValue[]{
			new CardSortKeyValue(1, true),
			new CardSortKeyValue(2, true),
			new CardSortKeyValue(3, true),
			new CardSortKeyValue(4, true),
			new CardSortKeyValue(5, true),
			new CardSortKeyValue(6, true),
			new CardSortKeyValue(7, true),
			new CardSortKeyValue(8, true),
			new CardSortKeyValue(9, true)
		};
		sortTypeID = 1;
	}

	/// <summary>
	/// Maps sort IDs 1–10 to Japanese labels; any other value gives an empty string. The Init
	/// default of 1 gives the first label.
	/// </summary>
	public string GetSortTypeText() {

		string str = string.Empty;

		switch(GetSortType()) {
		case 1  : str = "レア度";  break;
		case 2  : str = "オーラ";  break;
		case 3  : str = "マナ";    break;
		case 4  : str = "名前";    break;
		case 5  : str = "入手";    break;
		case 6  : str = "レベル";  break;
		case 7  : str = "ＨＰ";    break;
		case 8  : str = "ＡＴＫ";  break;
		case 9  : str = "ＭＰ";    break;
		case 10 : str = "ＩＮＴ";  break;
		default :					 break;
		}

		return str;
	}

	/// <summary>
	/// Updates every entry whose id matches; an unknown id changes nothing. A type outside 0–2
	/// throws IndexOutOfRangeException.
	/// </summary>
	private void SetFilter(int type, int id, bool enable) {
		for(int i = 0; i < filters[type].Length; ++i) {
			if(filters[type][i].id == id) {
				filters[type][i].enable = enable;
			}
		}
	}

	/// <summary>
	/// Returns the enable flag of the last matching entry, or false if no id matches; for example
	/// GetTypeFilter(6) is false because list 0 only holds 1–5.
	/// </summary>
	private bool GetFilter(int type, int id) {
		bool ret = false;
		for(int i = 0; i < filters[type].Length; ++i) {
			if(filters[type][i].id == id) {
				ret = filters[type][i].enable;
			}
		}
		return ret;
	}

	public void SetTypeFilter(int id, bool enable) {
		SetFilter(0, id, enable);
	}

	public bool GetTypeFilter(int id) {
		return GetFilter(0, id);
	}

	public void SetAuraFilter(int id, bool enable) {
		SetFilter(1, id, enable);
	}

	public bool GetAuraFilter(int id) {
		return GetFilter(1, id);
	}

	public void SetTribeFilter(int id, bool enable) {
		SetFilter(2, id, enable);
	}

	public bool GetTribeFilter(int id) {
		return GetFilter(2, id);
	}

	/// <summary>
	/// Stores the value unchecked, so an ID outside 1–10 makes GetSortTypeText return an empty
	/// string.
	/// </summary>
	public void SetSortType(int id) {
		sortTypeID = id;
	}

	public int GetSortType() {
		return sortTypeID;
	}
}
