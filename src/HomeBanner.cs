/*
 * Runs a two-slot banner carousel over a list of banner dictionaries. The two HomeBannerNode
 * objects swap roles on each slide. The main node moves out by one banner width while the sub
 * node, filled with the neighbouring banner and placed just off-screen, moves to the centre, and
 * CompTween then swaps the references. While idle with data set, Update counts m_wait down and
 * slides left each time it reaches zero. m_isUpdate marks a running slide and m_dir its direction
 * (0 left, 1 right), which the arrow handlers use to finish or reverse it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ホーム画面マスタ
/// </summary>
public class HomeBanner : MonoBehaviour
{
	private float   m_wait;
	private bool	m_isUpdate;
	private int		m_dir;
	private int     m_selectNode;

	// ノード
	private HomeBannerNode m_nodeMain;
	private HomeBannerNode m_nodeSub;

	private float	m_nodeSize;

	// フロー
	private GoTweenFlow m_goFlow;

	// リスト
	private System.Collections.IList m_listBannerData;
	private int m_listCount;

	// 移動時間の属性
	private const float SLIDE_TIME	= 0.5f;

	// バナー更新時間
	private const float WAIT_TIME	= 5.0f;

	//-----------------------------.
	//Code
	//-----------------------------.

    private void Awake()
    {
		//info swingから自動遷移するまでの時間
		m_wait = WAIT_TIME;
		//info バナー１つの幅
		m_nodeSize = 432f;
		m_dir = 0;

		m_listCount = 0;
		m_nodeMain = transform.FindChild("BannerNode1").GetComponent<HomeBannerNode>();
		m_nodeSub = transform.FindChild("BannerNode2").GetComponent<HomeBannerNode>();
    }

    // Update is called once per frame
    void Update()
    {
		if(!m_isUpdate && m_listBannerData != null)
		{
			m_wait -= Time.deltaTime;
			if(m_wait <= 0)
			{
				MoveToLeft(true);
			}
		}
    }

	/// <summary>
	/// バナーリスト設定
	/// </summary>
	/// <param name="list">list.</param>
	public void SetList (System.Collections.IList list){
		m_listBannerData = list;
		m_selectNode = 0;
		m_listCount = list.Count;

		// With one banner or none, both arrow buttons are hidden, and MoveToLeft and MoveToRight
		// also refuse to run below two banners.
		if(m_listCount > 0){
			m_nodeMain.SetData((Dictionary<string, object>)m_listBannerData[0]);
		}
		if(m_listCount > 1){
			m_nodeSub.SetData((Dictionary<string, object>)m_listBannerData[1]);
		}
		else{
			GameObject.Find("BannerL").SetActive(false);
			GameObject.Find("BannerR").SetActive(false);
		}
	}

	private void MoveToRight(bool resetPos = true){

		// This guard also keeps the modulo below from dividing by zero.
		if(m_listCount <= 1){
			return;
		}

		m_goFlow = new GoTweenFlow();

		if(resetPos){
			m_nodeMain.rextTran.anchoredPosition = new Vector2(0f, 0f);
		}

		m_goFlow.insert(0.0f, new GoTween(m_nodeMain.rextTran, SLIDE_TIME, new GoTweenConfig().anchoredPosition(new Vector2(m_nodeSize, 0f)).setEaseType(GoEaseType.QuadOut)));

		if(resetPos){
			// Steps back with wraparound: with 3 banners and index 0, (3 + 0 - 1) % 3 = 2.
			m_selectNode = ((m_listCount + m_selectNode) - 1) % m_listCount;
			m_nodeSub.SetData((Dictionary<string,object>)m_listBannerData[m_selectNode]);
			m_nodeSub.rextTran.anchoredPosition = new Vector2(-m_nodeSize, 0f);
		}

		m_goFlow.insert(0.0f, new GoTween(m_nodeSub.rextTran, SLIDE_TIME, new GoTweenConfig().anchoredPosition(new Vector2(0f, 0f)).setEaseType(GoEaseType.QuadOut)));

		m_goFlow.setOnCompleteHandler( ( x ) => { CompTween();});

		m_dir = 1;
		m_isUpdate = true;
		m_goFlow.play();
	}

	private void MoveToLeft(bool resetPos = true){

		if(m_listCount <= 1){
			return;
		}

		m_goFlow = new GoTweenFlow();
		if(resetPos){
			m_nodeMain.rextTran.anchoredPosition = new Vector2(0f, 0f);
		}
		m_goFlow.insert(0.0f, new GoTween(m_nodeMain.rextTran, SLIDE_TIME, new GoTweenConfig().anchoredPosition(new Vector2(-m_nodeSize, 0f)).setEaseType(GoEaseType.QuadOut)));
		if(resetPos){
			// Steps forward with wraparound: with 3 banners, index 2 becomes (2 + 1) % 3 = 0.
			m_selectNode = (m_selectNode + 1) % m_listCount;
			m_nodeSub.SetData((Dictionary<string,object>)m_listBannerData[m_selectNode] );
			m_nodeSub.rextTran.anchoredPosition = new Vector2(m_nodeSize, 0f);
		}
		m_goFlow.insert( 0.0f, new GoTween( m_nodeSub.rextTran, SLIDE_TIME, new GoTweenConfig().anchoredPosition( new Vector2(0f, 0f) ).setEaseType( GoEaseType.QuadOut ) ) );
		m_goFlow.setOnCompleteHandler(( x ) => { CompTween();});

		m_dir = 0;
		m_isUpdate = true;
		m_goFlow.play();
	}

    public void OnButtonRight()
    {
        //info 矢印を押したときの音
        SoundManager.Instance.PlaySE("0207", false, 0f);
        // The arrow for the running direction jumps the slide to its end and swaps the nodes at
        // once. The opposite arrow sets a negative time scale so the flow plays backwards, and the
        // carousel is marked idle with its timer reset.
        if (m_isUpdate)
		{
			if(m_dir == 1){
				//add 一時止め
				m_goFlow.complete();
				CompTween();
			}
			else{
				m_goFlow.timeScale = -1f;
				m_isUpdate = false;
				m_wait = WAIT_TIME;
			}
		}
		else
		{
			MoveToRight(true);
		}
    }

    public void OnButtonLeft()
    {
        //info 矢印を押したときの音
        SoundManager.Instance.PlaySE("0207", false, 0f);
        // Mirror of OnButtonRight with the two directions exchanged.
        if (m_isUpdate)
		{
			if(m_dir == 0){
				//add 一時止め
				m_goFlow.complete();
				CompTween();
			}else{
				m_goFlow.timeScale = -1f;
				m_isUpdate = false;
				m_wait = WAIT_TIME;
			}
		}
		else
		{
			MoveToLeft(true);
		}
    }

	private void CompTween(){
		if(m_goFlow != null){
			m_goFlow.destroy();
		}

		// Swap so that m_nodeMain refers to the node now in the centre, which is the one the next
		// slide moves out.
		HomeBannerNode temp = m_nodeMain;
		m_nodeMain = m_nodeSub;
		m_nodeSub = temp;
		m_isUpdate = false;
		m_wait = WAIT_TIME;
	}
}
