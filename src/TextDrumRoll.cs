using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 数字のドラムロール
/// Shows m_strHead followed by m_number (whole part) in m_textNum every frame. SetAnime counts
/// m_number from one value to another at an even pace; Compleate jumps to the end value.
/// </summary>
public class TextDrumRoll : MonoBehaviour
{
	public Text		m_textNum;					// 表示先 (未設定なら子のText)
	public string	m_strHead = string.Empty;	// 数字の前に付ける文字列
	public float	m_number = 0.0f;			// 表示する値

	private float	m_time;
	private float	m_delay;
	private float	m_timeCount;
	private int		m_from;
	private int		m_to;
	private bool	m_isAnime = false;

	void Awake()
	{
		if( m_textNum == null ){
			m_textNum = GetComponentInChildren<Text>();
		}
	}

	void Update()
	{
		if( m_isAnime ){
			if( m_delay > 0.0f ){
				m_delay -= Time.deltaTime;
			}else{
				m_timeCount += Time.deltaTime;
				if( m_timeCount >= m_time ){
					Compleate();
				}else{
					m_number = m_from + ( m_to - m_from ) * ( m_timeCount / m_time );
				}
			}
		}
		m_textNum.text = m_strHead + ( (int)m_number ).ToString();
	}

	/// <summary>
	/// Counts from "from" to "to" over time seconds after delay seconds; m_number is "from" at
	/// once. For example (1, 0, 0, 100) shows about 50 after half a second.
	/// </summary>
	public void SetAnime(float time, float delay, int from, int to)
	{
		m_time = time;
		m_delay = delay;
		m_from = from;
		m_to = to;
		m_timeCount = 0.0f;
		m_number = from;
		m_isAnime = true;
	}

	/// <summary>
	/// Ends a running count at its end value; without one, m_number is left as it is.
	/// </summary>
	public void Compleate()
	{
		if( m_isAnime ){
			m_isAnime = false;
			m_number = m_to;
		}
	}
}
