/// <summary>
/// Holds a user's numeric ID and social ID, which Init resets to 0 and an empty string.
/// </summary>
public class UserData {

	public int						m_id;					// ユーザーID
	public string					m_social_id;			// Social ID

	public UserData() { Init(); }

	public void Init() {
		m_id = 0;
		m_social_id = string.Empty;
	}
}
