/*
 * Coordinates the three cut-in slots named Mask01 to Mask03 and one shared `GoTweenFlow`. The
 * `Exec` methods fill a new flow and set a wait time while pausing the countdown, so the caller
 * can wait for `IsLoading` to become false and then call `Play`. `Play` starts the flow and
 * releases the countdown, and `IsUpdate` reports true until the wait time reaches zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleCutInMng : MonoBehaviour
{
    private BattleCutIn[] m_CutIn;
    /// <summary>
    /// Seconds until the effect counts as finished; it only counts down after `Play` clears
    /// `m_PlayWait`.
    /// </summary>
    private float m_WaitTime;                           // 演出の為に待つ時間
    GoTweenFlow m_goTween = null;
    private bool m_PlayWait;
    void Awake()
    {
        m_PlayWait = false;
        m_CutIn = new BattleCutIn[3];
        m_goTween = null;
        m_WaitTime = 0f;
    }

    // Use this for initialization
    void Start()
    {
        for (int i = 0; i < 3; ++i)
        {
            m_CutIn[i] = GameObject.Find(string.Format("Mask{0:D2}", i + 1)).GetComponent<BattleCutIn>();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (m_PlayWait){
            return;
        }
        if (m_WaitTime > 0f)
        {
            m_WaitTime -= Time.deltaTime;

            if (0f>m_WaitTime)
            {
                m_WaitTime = 0f;
            }
        }
    }

    public bool IsUpdate()
    {
        // Exactly zero once finished, because `Update` clamps negative values to 0.
        return m_WaitTime != 0f;
    }

    public bool IsLoading()
    {
        for (int i = 0; i < 3; ++i)
        {
            if (m_CutIn[i].IsLoading())
            {
                return true;
            }
        }
        return false;
    }

    public void Play()
    {
        if (m_goTween != null)
        {
            m_goTween.play();
            m_PlayWait = false;
        }
        else
        {
            // With no flow prepared there is nothing to wait for, so the wait is cleared.
            m_WaitTime = 0f;
        }
    }

    public void ExecCardSet(T_UserCardRecord userCard)
    {
        // Card cut-ins always use the middle slot (index 1) and wait 2 seconds after `Play`.
        int type = 1;
        m_goTween = new GoTweenFlow();
        StartCoroutine( m_CutIn[ type ].ExecCardObjectSet( m_goTween, userCard ) );

        m_WaitTime = 2.0f;
        m_PlayWait = true;
    }

    public void ExecAttackUnit(List<GameUnitObject> listExecUnit)
    {
        int i;
        int max = listExecUnit.Count;
        float delay = 0;
        m_goTween = new GoTweenFlow();

        // Row max-1 maps each shown unit to a slot. One unit uses slot 1; two use slots 0 and 2;
        // three use 0, 1, 2.
        int[,] order = new int[,]{{1,0,2},{0,2,1},{0,1,2}};   // 3体は真ん中

        if (max > 3)
        {
            max = 3;
        }

        for (i = 0; i < max; ++i)
        {
            // Units are taken from the end of the list, last one first.
            GameUnitObject unit = listExecUnit[listExecUnit.Count-1-i];
            m_CutIn[order[max-1,i]].ExecAttackUnit(m_goTween, unit, ref delay);
            delay += 0.3f;
        }

        for (; i < 3; ++i)
        {
            // Unused slots have their component disabled. With no units the table is skipped and
            // slots 0 to 2 are disabled directly.
            m_CutIn[max > 0 ? order[max-1,i] : i].enabled = false;
        }

        if (delay > 0)
        {
            // Each `BattleCutIn` resets `delay` and returns 0.3, and the loop adds 0.3, so any
            // non-empty list ends with 0.6 and waits 1.85s.
            m_WaitTime = delay + 1.25f;
            m_PlayWait = true;
        }
    }
}
