/*
 * Shows a card information view. Open moves every CardIconObject in the scene and the mode button
 * under this panel, clears gray-out and shows parameters; Close puts each card back under its
 * saved parent with its saved gray-out state. The per-card arrays run parallel to m_cardObjects
 * and exist only between Open and Close. Tapping the panel itself closes it.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardInfoSelect : MonoBehaviour {

	private CardIconObject[] m_cardObjects;
	private Transform[] m_parents;
	/// <summary>
	/// Gray-out state of each card before Open, restored by Close.
	/// </summary>
	private bool[] m_enable;
	private Transform m_button;
	private Transform m_btnParent;
	private Image m_imgBtn;
	// Use this for initialization
	void Start () {
	    m_button = GameObject.Find("BtnModeChange").transform;
	    m_btnParent = m_button.parent;
	    m_imgBtn = m_button.transform.Find("Image").GetComponent<Image>();
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (GameInput.GetOnDown())
        {
            if (GameInput.GetHitObject() == gameObject)
            {
                Close();
            }
        }
    }

	public void Open() {
		// The arrays below share this result's indexing.
		m_cardObjects = FindObjectsOfType(typeof(CardIconObject)) as CardIconObject[];

		m_parents = new Transform[m_cardObjects.Length];
		m_enable = new bool[m_cardObjects.Length];
		for(int i = 0; i < m_cardObjects.Length; i++) {
			m_parents[i] = m_cardObjects[i].gameObject.transform.parent;
			m_cardObjects[i].gameObject.transform.parent = transform;
			m_enable[i] = m_cardObjects[i].IsGrayOut();
			m_cardObjects[i].SetGrayOut(false);
			m_cardObjects[i].SetButtonEnable(true);
			m_cardObjects[i].SetDispParam(true);
        }
		m_button.SetParent(transform);
		m_imgBtn.sprite = SingletonMonoBehaviour<SpriteMng>.Instance.GetLoadPack("Sprite/Battle/battle2","battle2_13");
    	gameObject.SetActive(true);
		SingletonMonoBehaviour<UIEventCtr>.Instance.RefLesh();
	}

	public void Close() {
		if(m_cardObjects != null) {
			for(int i = 0; i < m_cardObjects.Length; i++) {
				if(m_cardObjects[i] != null) {
					m_cardObjects[i].gameObject.transform.parent = m_parents[i];
					// Each restored card is placed first among its former parent's children.
					m_cardObjects[i].gameObject.transform.SetAsFirstSibling();
					if(m_enable[i]) {
						m_cardObjects[i].SetGrayOut(true);
					} else {
						m_cardObjects[i].SetGrayOut(false);
					}
					// Cards whose unit belongs to player 1 have their buttons disabled again.
					if((m_cardObjects[i].m_unit != null)&&(m_cardObjects[i].m_unit.GetPlayer() == 1)) {
						m_cardObjects[i].SetButtonEnable(false);
					}
					m_cardObjects[i].SetDispParam(false);
				}
			}
		}
		m_button.SetParent(m_btnParent);
		m_cardObjects = null;
		m_parents = null;
		m_enable = null;
		m_imgBtn.sprite = SingletonMonoBehaviour<SpriteMng>.Instance.GetLoadPack("Sprite/Battle/battle2","battle2_4");
    	gameObject.SetActive(false);
		SingletonMonoBehaviour<UIEventCtr>.Instance.RefLesh();
	}

	public bool IsActive()
	{
		return gameObject.activeSelf;
	}
}
