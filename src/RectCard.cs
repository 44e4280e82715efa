using UnityEngine;

public class RectCard : MonoBehaviour {

	private const int BASE_W = 256;
	private const int BASE_H = 358;

	private RectTransform m_Rect;

	public CardObject m_card;

	public CardObject Card { get { return m_card; } }

	// Use this for initialization
	void Start () {
		m_Rect = GetComponent<RectTransform>();

		if(m_card == null)
		{
			m_card = transform.GetComponentInChildren<CardObject>();
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Refitting every frame keeps the card matched to the rect while layout or animation
		// changes its size.
		m_card.SetFit(m_Rect);
	}
}
