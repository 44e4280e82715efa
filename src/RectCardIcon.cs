/*
 * Keeps a child CardIconObject scaled to this object's RectTransform every frame, taking the first
 * one in the children when none is assigned.
 */
using UnityEngine;

public class RectCardIcon : MonoBehaviour {

	private const int BASE_W = 140;
	private const int BASE_H = 140;

	public RectTransform m_Rect;

	public CardIconObject m_cardIon;

	public CardIconObject CardIcon { get { return m_cardIon; } }

	// Use this for initialization
	protected virtual void Awake()
	{
		m_Rect = GetComponent<RectTransform>();

		if(m_cardIon == null)
		{
			m_cardIon = transform.GetComponentInChildren<CardIconObject>();
		}
	}

	// Update is called once per frame
	void Update () {
		// If either part is missing the icon isn't resized.
		if(m_Rect != null && m_cardIon != null)
		{
			m_cardIon.SetFit(m_Rect);
		}
	}
}
