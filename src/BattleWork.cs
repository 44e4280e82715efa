/// <summary>
/// Holds the state of one battle and its quest stage as public fields, which the constructor clears
/// through Init.
/// </summary>
public class BattleWork {

	public bool m_isEnable;
	public bool m_isContinue;
	public byte m_win;
	public bool m_isRetire;
	public uint m_useCoin;
	public bool m_isSkip;
	public uint m_battleType;
	public uint m_battleID;
	public int m_turn;
	public int m_questAreaID;
	public int m_questDungeonID;
	public int m_questStageID;
	public int m_useDeckID;
	public int m_questFriendUserID;
    public int m_questMapPosX;
    public int m_questMapPosY;
    public string m_questType;

	public BattleWork() { Init(); }

	/// <summary>
	/// Resets the enable flag, result, battle ID, coin count, skip flag, quest IDs and type;
	/// continue, retire, turn, battle type, friend and map position keep their values.
	/// </summary>
	public void Init() {
		m_isEnable = false;
		m_win = 0;
		m_battleID = 0;
		m_useCoin = 0;
		m_isSkip = false;
		m_questAreaID = 0;
		m_questDungeonID = 0;
		m_questStageID = 0;
		m_useDeckID = 0;
		m_questType = string.Empty;
	}
}
