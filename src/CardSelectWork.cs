/// <summary>
/// Holds the settings for a card selection screen: a single pick, a multi-pick array with count and
/// limits, the deck slot being edited and the scene to return to.
/// </summary>
public class CardSelectWork {

	public SCENE_INDEX m_returnScene;
	public int m_oneID;
	public int[] m_multiID;
	public string m_oneMode;
	public string m_multiMode;
	public int m_multiCount;
	public int m_multiMin;
	public int m_multiMax;
	public int m_deckID;
	public int m_deckCardIndex;
	public bool m_isCardCatMode;

	public CardSelectWork() { Init(); }

	public void Init() {
		m_returnScene = SCENE_INDEX.HomeScene;
		m_oneID = 0;
		m_deckID = 1;
		// Twenty slots, matching the default m_multiMax of 20.
		m_multiID = new int[20];
		m_oneMode = "default";
		m_multiMode = "default";
		m_multiCount = 0;
		m_multiMin = 1;
		m_multiMax = 20;
		m_isCardCatMode = false;
	}

	public void ResetOne() {
		m_oneID = 0;
	}

	/// <summary>
	/// Clears only the multi-pick array and count; the min, max and mode settings stay as they are.
	/// </summary>
	public void ResetMulti() {
		m_multiID = new int[20];
		m_multiCount = 0;
	}
}
