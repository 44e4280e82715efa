using UnityEngine;

/// <summary>
/// チュートリアルガイド
/// Tutorial guide of the battle, result, deck, quest and gacha screens. It holds one page per
/// TUTO_STATE, a child named as the state (e.g. "BATTLE_START_01"), each with a "Message" and
/// optionally an "Arrow" pointing at what to do next. Open shows the page only when the user's
/// tuto_state is that step; a tap then hides the message, marks the step cleared (tuto_state
/// becomes the next step) and leaves the arrow shown until the next Open or Close.
/// </summary>
public class BattleTutorial : MonoBehaviour
{
	private TUTO_STATE	m_state;			// 表示中のステップ
	private bool		m_isUpdate = false;	// メッセージ表示中(ディレイ含む)
	private bool		m_isDisp = false;	// メッセージが出ている
	private float		m_delay = 0.0f;
	private GameObject	m_page = null;
	private GameObject	m_message = null;
	private GameObject	m_arrow = null;

	/// <summary>
	/// Opens the step after delay seconds; false (nothing opens) when the user is not at that
	/// step or a message is already up.
	/// </summary>
	public bool Open(TUTO_STATE state, float delay = 0)
	{
		if (m_isUpdate)
		{
			return false;
		}
		if (DB_T_UserData.Instance.GetMine().tuto_state != (int)state)
		{
			return false;
		}

		// 前のページ(矢印)を閉じる
		Close();

		m_state = state;
		m_delay = delay;
		m_isUpdate = true;
		m_isDisp = false;
		return true;
	}

	/// <summary>
	/// Tutorial message or delay running: the scenes stop their own update meanwhile.
	/// </summary>
	public bool IsUpdate()
	{
		return m_isUpdate;
	}

	/// <summary>
	/// Hides every page, the arrow too.
	/// </summary>
	public void Close()
	{
		foreach (Transform child in transform)
		{
			child.gameObject.SetActive(false);
		}
		m_page = null;
		m_message = null;
		m_arrow = null;
		m_isUpdate = false;
		m_isDisp = false;
	}

	public void SetArrowEnable(bool enable)
	{
		if (m_arrow != null)
		{
			m_arrow.SetActive(enable);
		}
	}

	void Update()
	{
		if (!m_isUpdate)
		{
			return;
		}

		if (!m_isDisp)
		{
			// ディレイ後に表示
			m_delay -= Time.deltaTime;
			if (m_delay <= 0.0f)
			{
				Transform page = transform.Find(m_state.ToString());
				if (page != null)
				{
					m_page = page.gameObject;
					m_page.SetActive(true);
					Transform message = page.Find("Message");
					m_message = (message != null) ? message.gameObject : null;
					if (m_message != null)
					{
						m_message.SetActive(true);
					}
					Transform arrow = page.Find("Arrow");
					m_arrow = (arrow != null) ? arrow.gameObject : null;
					SetArrowEnable(true);
				}
				m_isDisp = true;
			}
			return;
		}

		// タップでメッセージを閉じて次のステップへ
		if (GameInput.GetOnDown())
		{
			if (m_message != null)
			{
				m_message.SetActive(false);
			}
			DB_T_UserData.Instance.GetMine().ClearTutoState(m_state);
			m_isUpdate = false;
		}
	}
}
