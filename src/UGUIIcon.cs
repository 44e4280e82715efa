/*
 * Shows a small card icon built from a master card record and an optional user card record.
 * `Awake` caches the number displays, images and panels by child path. The `UpdateDisp` coroutine
 * fills four stats and the mana cost, then loads the frame and character icon. Each refresh hides
 * the stats panel, so callers that want the numbers visible call `SetDispParam(true)` after it
 * finishes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UGUIIcon : MonoBehaviour
{
    public M_CardRecord m_masterData = null;
    public T_UserCardRecord m_userData = null;
    UGUIImageNumber m_numMana;
    UGUIImageNumber m_numAtk;
    UGUIImageNumber m_numHp;
    UGUIImageNumber m_numMp;
    UGUIImageNumber m_numInt;

    Image m_imgChara;
    Image m_imgFrame;
    GameObject m_gobjFillter;
    /// <summary>
    /// The panel holding the four corner stat numbers, toggled by `SetDispParam`.
    /// </summary>
    GameObject m_gobjParam;

    void Awake()
    {
        m_numMana = transform.Find("CardBase/ManaNum").GetComponent<UGUIImageNumber>();
        m_numAtk = transform.Find("CardBase/Param/LeftTop").GetComponent<UGUIImageNumber>();
        m_numHp = transform.Find("CardBase/Param/RightTop").GetComponent<UGUIImageNumber>();
        m_numMp = transform.Find("CardBase/Param/LeftBottom").GetComponent<UGUIImageNumber>();
        m_numInt = transform.Find("CardBase/Param/RightBottom").GetComponent<UGUIImageNumber>();

        m_imgChara = transform.Find("Image").GetComponent<Image>();
        m_imgFrame = transform.Find("CardBase").GetComponent<Image>();
        m_gobjFillter = transform.Find("Filter").gameObject;
        m_gobjParam = transform.Find("CardBase/Param").gameObject;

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
        // Only the card id is taken from the user record; display values still come from
        // `UpdateDisp`.
        m_masterData = DB_M_Card.Instance.Get(userData.card_id);
    }
    public IEnumerator UpdateDisp()
    {
        if (m_masterData != null)
        {
            int Atk;
            int Hp;
            int Mp;
            int Int;

            // The four stats come entirely from the user record when present, otherwise from the
            // master values. Mana always uses the master cost.
            if (m_userData != null)
            {
                Atk = m_userData.GetAtk();
                Hp = m_userData.GetHp();
                Mp = m_userData.GetMp();
                Int = m_userData.GetInt();
            }
            else
            {
                Atk = m_masterData.prm_atk;
                Hp = m_masterData.prm_hp;
                Mp = m_masterData.prm_mp;
                Int = m_masterData.prm_int;
            }

            m_numMana.Setvalue(m_masterData.cost);
            m_numAtk.Setvalue(Atk);
            m_numHp.Setvalue(Hp);
            m_numMp.Setvalue(Mp);
            m_numInt.Setvalue(Int);

            // The frame sprite is chosen by aura_id, e.g. aura_id 1 gives "IconFrame_1".
            int index = SpriteMng.Instance.LoadPack("Sprite/Card/IconFrame", string.Format("IconFrame_{0}", m_masterData.aura_id));
            m_imgFrame.sprite = SpriteMng.Instance.GetData(index);

            IEnumerator coroutine = SpriteMng.Instance.LoadAsync("Sprite/Icon/Icon" + m_masterData.GetImageName());
            yield return StartCoroutine(coroutine);
            // A last yielded value of -1 means no icon was found, and the dummy icon is used
            // instead.
            if (((int)coroutine.Current) != -1)
            {
                m_imgChara.sprite = SpriteMng.Instance.GetData((int)coroutine.Current);
            }
            else
            {
                m_imgChara.sprite = SpriteMng.Instance.GetLoad("Sprite/Card/Dummy/IconDummy");
            }
            // Hidden on each refresh, even when the panel was visible before.
            SetDispParam(false);
        }
        // With no master record set, nothing on the icon changes.
        yield return null;
    }

    public void SetGrayOut(bool value)
    {
        m_gobjFillter.SetActive(value);
    }

    public bool IsGrayOut()
    {
        return m_gobjFillter.activeSelf;
    }

    public void SetActiveCol(bool value)
    {
    }

    public void SetDispParam(bool value)
    {
        m_gobjParam.SetActive(value);
    }
}
