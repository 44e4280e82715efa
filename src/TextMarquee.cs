using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 流れる文字
/// A text (the child Text) wider than this area scrolls left after waitTime until its end is in
/// view, rests waitTime, and starts again from the beginning. A text that fits stays still.
/// </summary>
public class TextMarquee : MonoBehaviour
{
	public float speed = 60.0f;		// 1秒に流れるピクセル
	public float waitTime = 1.0f;	// 端で止まる秒数

	private Text			m_text;
	private RectTransform	m_rtArea;
	private Vector2			m_posStart;
	private float			m_wait;
	private bool			m_isEnd;

	/// <summary>
	/// Setting the text puts it back at its start.
	/// </summary>
	public string text {
		set { SetText( value ); }
	}

	void Awake()
	{
		Init();
	}

	// The owner may set the text from its own Awake, before this one has run.
	private void Init()
	{
		if( m_text != null ){
			return;
		}
		m_text = GetComponentInChildren<Text>();
		m_rtArea = GetComponent<RectTransform>();
		m_posStart = m_text.rectTransform.anchoredPosition;
		m_wait = waitTime;
	}

	void Update()
	{
		float over = m_text.preferredWidth - m_rtArea.rect.width;
		if( over <= 0.0f ){
			return;
		}

		if( m_wait > 0.0f ){
			m_wait -= Time.deltaTime;
			return;
		}
		// 最後まで流れたら先頭から
		if( m_isEnd ){
			ResetPos();
			return;
		}

		Vector2 pos = m_text.rectTransform.anchoredPosition;
		pos.x -= speed * Time.deltaTime;
		if( pos.x <= m_posStart.x - over ){
			pos.x = m_posStart.x - over;
			m_isEnd = true;
			m_wait = waitTime;
		}
		m_text.rectTransform.anchoredPosition = pos;
	}

	public void SetText(string text)
	{
		Init();
		m_text.text = text;
		ResetPos();
	}

	public void ResetPos()
	{
		Init();
		m_text.rectTransform.anchoredPosition = m_posStart;
		m_wait = waitTime;
		m_isEnd = false;
	}
}
