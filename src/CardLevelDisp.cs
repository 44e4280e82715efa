/*
 * Shows a card record's level string in the attached Text once Set supplies a record, switching
 * between two forms every 1.5 seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardLevelDisp : MonoBehaviour {

	private T_UserCardRecord	m_recUserCard;

	private Text	text;
	private	float	counter;
	private	float	interval = 1.5f;

	public CardLevelDisp() {
	}

	void Start () {
		text = GetComponent<Text>();
	}
	
	void Update () {
		if (text != null && m_recUserCard != null) {
			// The counter cycles from 0 to 3 seconds, so the flag is false for the first 1.5
			// seconds and true for the next.
			text.text = m_recUserCard.GetLevelString(counter > interval);
			counter += Time.deltaTime;
			if (counter > interval*2.0f) {
				counter -= interval*2.0f;
			}
		}
	}

	public void Set(T_UserCardRecord recUserCard) {
		m_recUserCard = recUserCard;
		counter = 0.0f;
	}
}
