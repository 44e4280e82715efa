/*
 * Tracks up to 32 clickable sprite objects and turns a pointer press and release into a click
 * index that lasts one frame. ButtonData holds one object, its normal sprite and an optional
 * select sprite index from SpriteMng. ButtonMng keeps these in the base class slots m_pBuf and
 * reuses each ButtonData across registrations. Each frame UpdateInputCheck gets the hit object
 * from GameInput and maps it to a slot through CheckTouch. It swaps in the select sprite while the
 * button is held and restores the normal sprite on release. A hit only counts while
 * SetAllCheckEnable has set the global flag and the slot's own m_checkEnable is true.
 */
using UnityEngine;

//------------------------------------
//オブジェクト、スプライト情報管理
//------------------------------------
public class ButtonData : UnityEngine.Object
{
    //一つ分のデータ
    public GameObject m_gobj = null;
    public Sprite m_spriteNormale = null;
    /// <summary>
    /// Index returned by SpriteMng; while it is -1 no select sprite is set, and ChangeSelect leaves
    /// the renderer alone.
    /// </summary>
    public int m_spriteWorkSelect = -1;
    /// <summary>
    /// When true, a completed click leaves the select sprite showing instead of restoring the
    /// normal one.
    /// </summary>
    public bool m_isSelectFix = false;
    public bool m_checkEnable = true;

    //コンストラクタ
    public ButtonData()
    {
        Init();
    }
    //データの初期化
    public void Init()
    {
        // Init leaves m_spriteNormale as it was; SetData replaces it only when the new object has
        // a SpriteRenderer.
        m_gobj = null;
        m_spriteWorkSelect = -1;
        m_isSelectFix = false;
        m_checkEnable = true;
    }

    public void ClearData()
    {
        Init();
    }
    //データのセット
    public void SetData(GameObject data)
    {

        m_gobj = data;
        
        // data must not be null, because GetComponent is called on it directly; the normal sprite
        // is captured here so ChageNormal can restore it after a select swap.
        SpriteRenderer renderer = m_gobj.GetComponent<SpriteRenderer>();
        if (renderer != null)
        {
            m_spriteNormale = renderer.sprite;
        }
    }

    //選択時に切り替えるテクスチャ
    public void SetSelectSprite(string name)
    {
        m_spriteWorkSelect = SingletonMonoBehaviour<SpriteMng>.Instance.Load(name, -1);
    }

    public void SetSelectSprite(string fileName , string name)
    {
        m_spriteWorkSelect = SingletonMonoBehaviour<SpriteMng>.Instance.LoadPack(fileName, name, -1);
    }

    public void SetIsSelectFix(bool flag)
    {
        m_isSelectFix = flag;
    }

    public bool GetIsSelectFix()
    {
        return m_isSelectFix;
    }

    //選択中にスプライト差し替え
    public void ChangeSelect()
    {
        if (m_spriteWorkSelect != -1)
        {
            SpriteRenderer renderer = m_gobj.GetComponent<SpriteRenderer>();
            renderer.sprite = SingletonMonoBehaviour<SpriteMng>.Instance.GetData(m_spriteWorkSelect);
        }
    }
    public void ChageNormal()
    {
        SpriteRenderer renderer = m_gobj.GetComponent<SpriteRenderer>();
        if (renderer != null)
        {
            renderer.sprite = m_spriteNormale;
        }
    }

    public void SetNormalSprite(int sprIndex)
    {
        SpriteRenderer renderer = m_gobj.GetComponent<SpriteRenderer>();
        renderer.sprite = SingletonMonoBehaviour<SpriteMng>.Instance.GetData(sprIndex);
        // Also stores the new sprite as the normal one, so a later ChageNormal returns to it
        // rather than to the sprite read in SetData.
        m_spriteNormale = renderer.sprite;
    }

}


//------------------------------------
//オブジェクト管理
//------------------------------------
public class ButtonMng : ResourcesMng<ButtonMng, ButtonData>
{
    //現在選択している物のインデックス
    private int m_selectIndex;
    //業アップしたオブジェクトのインデックス
    private int m_clickIndex;
    //全体のheck状態用フラグ
    private bool m_allEnable;

    //初期化
    void Awake()
    {
        // WORK_MAX is set before base.Awake runs; the loop after it gives each of the 32 slots its
        // own ButtonData, which ReleaseData clears and the Add methods reuse rather than replace.
        WORK_MAX = 32;

        m_selectIndex = -1;
        m_clickIndex = -1;
        m_allEnable = false;
        //親の初期化を呼び出しでデータ作成
        base.Awake();
        for (int i = 0; i < WORK_MAX; ++i)
        {
            m_pBuf[i].m_data = new ButtonData();
        }
    }

    //入力のチェック
    public void UpdateInputCheck()
    {
        // Cleared on every call, so GetClickIndex reports a click only in the frame of the
        // release.
        m_clickIndex = -1;

        //現在押している物を押す
        if (GameInput.GetOnDown())
        {
            // A press replaces any earlier selection; a miss stores -1, and the release branch
            // below is then skipped.
            m_selectIndex = CheckTouch();
            if (m_selectIndex != -1)
            {
                m_pBuf[m_selectIndex].m_data.ChangeSelect();
            }
        }

        //押していたパーツを離す
        if (GameInput.GetOnUp() && m_selectIndex != -1)
        {
            // A click needs the release to land on the same slot as the press; for example, a
            // press on slot 3 and a release on slot 5 or on empty space restores slot 3 without a
            // click.
            if (m_selectIndex == CheckTouch()) 
            {
                m_clickIndex = m_selectIndex;
                if (m_pBuf[m_selectIndex].m_data.GetIsSelectFix() == false) {
                    m_pBuf[m_selectIndex].m_data.ChageNormal();
                }
            }
            else
            {
                m_pBuf[m_selectIndex].m_data.ChageNormal();
            }
            m_selectIndex = -1;
        }
    }

    //bクリックしていたインデックスをゲット
    public int GetClickIndex()
    {
        return m_clickIndex;
    }
    //アプしているインデックスゲット
    public int GetDownIndex()
    {
        return m_selectIndex;
    }

    //タッチしているかチェック
    private int CheckTouch()
    {
        // m_allEnable starts false and is set by MainSceneBase.Update after each input check, so a
        // change there takes effect from the next frame's check.
        if (m_allEnable == false) {
            return -1;
        }

        int i;
        GameObject obj = GameInput.GetHitObject();
        if (obj != null)
        {
            for (i = 0; i < WORK_MAX; ++i)
            {
                // Released slots hold a null m_gobj, which never equals the non-null hit object;
                // the first matching slot wins.
                if( obj == GetData(i) && m_pBuf[i].m_data.m_checkEnable == true)
                {
                    return i;
                }
            }
        }
        return -1;
    }


    //ボタンのデータを探して登録
    public int AddFindButton(string name)
    {
        // A -1 from GetEmptyIndex is returned unchanged, so callers must check it before using the
        // index with the other methods.
        int idx = GetEmptyIndex();
        if (idx != -1)
        {
            // GameObject.Find must find the object, because SetData reads a component from it.
            m_pBuf[idx].m_data.SetData(GameObject.Find(name));
            if ((object)m_pBuf[idx].m_data != null)
            {
                m_pBuf[idx].m_enable = true;
            }
        }
        
        return idx;
    }
    //ボタンのデータを登録
    public int AddObjButton(GameObject obj)
    {
        int idx = GetEmptyIndex();
        if (idx != -1)
        {
            m_pBuf[idx].m_data.SetData(obj);
            if ((object)m_pBuf[idx].m_data != null)
            {
                m_pBuf[idx].m_enable = true;
            }
        }

        return idx;
    }

    //選択時に切り替えるテクスチャ
    public void AddSelectSprite(int index , string name)
    {
        m_pBuf[index].m_data.SetSelectSprite(name);
        // Also marks the slot as in use.
        m_pBuf[index].m_enable = true;
    }
    public void AddSelectSprite(int index, string fileName, string name)
    {
        m_pBuf[index].m_data.SetSelectSprite(fileName,name);
        m_pBuf[index].m_enable = true;
    }

    // ボタンを取得
    public GameObject GetData(int index) 
    {
        return m_pBuf[index].m_data.m_gobj;
    }

    public void SetIsSelectFix(int index,bool flag)
    {
        m_pBuf[index].m_data.m_isSelectFix = flag;
    }

    //情報の解除
    public override void ReleaseData(int index)
    {
        // The ButtonData instance stays in the slot and is filled again by the next Add call.
        m_pBuf[index].m_data.ClearData();
        m_pBuf[index].m_enable = false;
    }

    public void ChangeSelect(int index)
    {
        m_pBuf[index].m_data.ChangeSelect();
    }
    public void ChageNormal(int index)
    {
        m_pBuf[index].m_data.ChageNormal();
    }

    public void SetNormalSprite(int index, int sprIndex)
    {
        m_pBuf[index].m_data.SetNormalSprite(sprIndex);
    }

    //Check有効状態セット
    public void SetCheckEnable(int index,bool flag)
    {
        m_pBuf[index].m_data.m_checkEnable = flag;
    }

    //全体のCheck有効状態セット
    public void SetAllCheckEnable(bool flag)
    {
        m_allEnable = flag;
    }
}
