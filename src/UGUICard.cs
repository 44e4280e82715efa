/*
 * Shows a full card on the UI from a master card record and an optional user card record. `Awake`
 * caches the child parts by path, so the prefab must contain every one of them. After
 * `SetMasterData` or `SetUserData`, running the `UpdateDisp` coroutine fills the numbers and loads
 * the sprites. The Filter child serves as the grayed-out state.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UGUICard : MonoBehaviour
{
    public M_CardRecord m_masterData = null;
    /// <summary>
    /// When set, its stats override the master values on display; `SetUserData` also resolves the
    /// master record from its `card_id`.
    /// </summary>
    public T_UserCardRecord m_userData = null;

    ImageNumber m_numMana;
    ImageNumber m_numAtk;
    ImageNumber m_numHp;
    ImageNumber m_numPoint;

    Image m_imgChara;
    Image m_imgFrame;
    Image m_imgTypeIcon;
    Image m_imgTribeIcon;
    Image m_imgSkillIcon;
    Image m_imgPointName;
    Image m_imgAbilityIcon;
    GameObject m_gobjFillter;

    BoxCollider2D m_col;

    void Awake()
    {
        m_numMana = transform.Find("CardBase/ManaNum").GetComponent<ImageNumber>();
        m_numAtk = transform.Find("CardBase/AtkNum").GetComponent<ImageNumber>();
        m_numHp = transform.Find("CardBase/HpNum").GetComponent<ImageNumber>();
        m_numPoint = transform.Find("CardBase/PointNum").GetComponent<ImageNumber>();

        m_imgChara = transform.Find("Image").GetComponent<Image>();
        m_imgFrame = transform.Find("CardBase").GetComponent<Image>();
        m_imgTypeIcon = transform.Find("CardBase/TypeIcon").GetComponent<Image>();
        m_imgTribeIcon = transform.Find("CardBase/TribeIcon").GetComponent<Image>();
        m_imgSkillIcon = transform.Find("CardBase/SkillIcon").GetComponent<Image>();
        m_imgPointName = transform.Find("CardBase/PointName").GetComponent<Image>();
        m_imgAbilityIcon = transform.Find("CardBase/AbilityIcon").GetComponent<Image>();
        m_gobjFillter = transform.Find("Filter").gameObject;

        SetGrayOut(false);
    }

    // Use this for initialization
    void Start()
    {

    }
    // Update is called once per frame
    void Update()
    {
    }

    public void SetMasterData(M_CardRecord masterData)
    {
        m_masterData = masterData;
    }

    public void SetUserData(T_UserCardRecord userData)
    {
        m_userData = userData;
        m_masterData = DB_M_Card.Instance.Get(userData.card_id);
    }

    public void SetUnit(GameUnitObject unit)
    {
    }

    public IEnumerator UpdateDisp()
    {
        if (m_masterData != null)
        {
            // Master stats are the defaults; a user record replaces attack, HP and points with its
            // own getters. Mana always comes from the master cost.
            int atk = m_masterData.prm_atk;
            int hp = m_masterData.prm_hp;
            int point = m_masterData.prm_mp;

            if (m_userData != null)
            {
                atk = m_userData.GetAtk();
                hp = m_userData.GetHp();
                point = m_userData.GetMp();
            }

            m_numMana.Setvalue(m_masterData.cost);
            m_numAtk.Setvalue(atk);
            m_numHp.Setvalue(hp);
            m_numPoint.Setvalue(point);

            // The frame sprite name comes from aura_id, e.g. aura_id 2 gives
            // "CardParts_Frame_L_2".
            int index = SpriteMng.Instance.LoadPack("Sprite/Card/CardParts", string.Format("CardParts_Frame_L_{0}", m_masterData.aura_id));
            m_imgFrame.sprite = SpriteMng.Instance.GetData(index);

            IEnumerator coroutine = SpriteMng.Instance.LoadAsync("Sprite/Card/Card" + m_masterData.GetImageName());
            // The load's last yielded value is a sprite index, or -1 when no image exists, in
            // which case the dummy card image is used.
            yield return StartCoroutine(coroutine);
            if (((int)coroutine.Current) != -1)
            {
                m_imgChara.sprite = SpriteMng.Instance.GetData((int)coroutine.Current);
            }
            else
            {
                m_imgChara.sprite = SpriteMng.Instance.GetLoad("Sprite/Card/Dummy/CardDummy");
            }

            index = SpriteMng.Instance.LoadPack("Sprite/Card/CardParts", string.Format("CardParts_Type{0:D2}", m_masterData.action_type_id));
            m_imgTypeIcon.sprite = SpriteMng.Instance.GetData(index);

            // The ids are zero-padded to two digits, e.g. tribe_id 3 gives "CardParts_Tribe03".
            index = SpriteMng.Instance.LoadPack("Sprite/Card/CardParts", string.Format("CardParts_Tribe{0:D2}", m_masterData.tribe_id));
            m_imgTribeIcon.sprite = SpriteMng.Instance.GetData(index);

            // The point label is shown only when the master card has points (prm_mp > 0). This
            // uses the master value, not the user's.
            if (m_masterData.prm_mp > 0)
            {
                index = SpriteMng.Instance.LoadPack("Sprite/Card/CardParts", "CardParts_Int");
                m_imgPointName.sprite = SpriteMng.Instance.GetData(index);
            }
            else
            {
                m_imgPointName.gameObject.SetActive(false);
            }

            // Skill and ability icons are hidden after every refresh.
            m_imgSkillIcon.gameObject.SetActive(false);
            m_imgAbilityIcon.gameObject.SetActive(false);
        }
        // With no master record set, nothing on the card changes.
        yield return null;
    }

    public void SetGrayOut(bool value)
    {
        m_gobjFillter.SetActive(value);
    }

    public bool IsGrayOut()
    {
        // Reads the Filter object's own active flag, so it reports the gray-out state even while a
        // parent is inactive.
        return m_gobjFillter.activeSelf;
    }

    public void SetActiveCol(bool value)
    {
    }
}
