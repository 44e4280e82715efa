/*
 * Reveals a TextMesh string one character at a time. SetTextMessage clears the text and starts the
 * reveal after an optional delay, Update appends one character per m_interval seconds, and
 * FoceDisp shows everything at once. The TextMesh is found in Start, so that must run first.
 */
using UnityEngine;

public class TextMess : MonoBehaviour {

	float m_counter;
	string m_orgMess = string.Empty;
	float m_interval = 0.08f;
	int m_dispPos;
	bool m_enable;
	float m_delay;
	
	TextMesh m_component;

	// Use this for initialization
	void Start () {
		m_component = GetComponent<TextMesh>();
	}
	
	// Update is called once per frame
	void Update () {
		if(m_enable)
		{
			if(m_delay > 0.0f)
			{
				m_delay -= Time.deltaTime;
				if(0.0f >= m_delay)
				{
					m_delay = 0.0f;
				}
				else
				{
					return;
				}
			}

			m_counter += Time.deltaTime;
			// A long frame can add several characters: 0.2 s at a 0.08 s interval appends two and
			// carries 0.04 s over.
			while(m_counter >= m_interval)
			{
				m_component.text += m_orgMess.Substring(m_dispPos, 1);
				m_dispPos++;
				if(m_dispPos >= m_orgMess.Length)
				{
					m_enable = false;
					break;
				}
				m_counter -= m_interval;
			}
		}
	}

	public bool IsEnable()
	{
		return m_enable;
	}

	public void SetTextMessage(string mess, float delay = 0.0f)
	{
		m_component.text = string.Empty;
		m_orgMess = mess;
		m_counter = 0.0f;
		m_dispPos = 0;
		m_delay = delay;
		m_enable = true;
	}

	public void FoceDisp()
	{
		m_component.text = m_orgMess;
		m_dispPos = m_orgMess.Length;
		m_enable = false;
	}
}
