/*
 * Finds two child number displays on wake, reskins the point display when a unit is bound, and
 * shows that unit's HP whenever UpdateDisp runs.
 */
using UnityEngine;

public class UnitParam : MonoBehaviour {

	ImageNumber m_numHP;
	ImageNumber m_numPoint;

	GameUnitObject m_unit;

	void Awake(){

		// ImageNumberの参照
		m_numHP = transform.Find("HpNum").GetComponent<ImageNumber>();
		m_numPoint = transform.Find("PointNum").GetComponent<ImageNumber>();
	}

	public void SetUnit(GameUnitObject unit)
	{
		string strHeader = string.Empty;

		m_unit = unit;

		strHeader = "num_r_m_";

		// Only the sprite set changes here, so HP stays stale until UpdateDisp.
		m_numPoint.ChangeNumSprite("Sprite/Card/CardParts", strHeader);
	}

	public void UpdateDisp()
	{
		// Without a bound unit, HP keeps its previous value.
		if (m_unit != null)
		{
			m_numHP.Setvalue(m_unit.GetHp());
		}
	}

}
