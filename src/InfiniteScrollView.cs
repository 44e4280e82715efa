using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ループするスクロールビュー
/// Shows dataNum entries on nodeNum reused nodes laid side by side under nodeRoot, the middle node
/// (selectIndex) showing the current entry. The arrow buttons slide the row by one node; the node
/// that leaves one edge moves to the other and is refilled through UpdateDisp, so the entries
/// wrap around. With 3 nodes on entries 0..n-1 the row shows n-1, 0, 1 at first.
/// </summary>
public class InfiniteScrollView<T> : MonoBehaviour where T : MonoBehaviour
{
	public enum ScrollState
	{
		NONE,			// スクロールしない
		HORIZONTAL,		// 横スクロール
	}

	const float SCROLL_TIME = 0.3f;	// 1ノード分の移動時間

	public Button leftArrowBtn;
	public Button rightArrowBtn;

	protected Transform		nodeRoot;
	protected T[]			nodeList = new T[0];
	protected int			selectIndex = 0;
	protected bool			isPlayTween = false;

	private ScrollState	m_scrollState = ScrollState.NONE;
	private int			m_dataNum = 0;
	private int			m_dataIndex = 0;	// 真ん中のノードのデータ
	private float		m_nodeSpan = 0.0f;
	private Vector3		m_posRoot;

	protected virtual void Awake()
	{
		nodeRoot = transform;
		leftArrowBtn.onClick.AddListener( () => { Scroll( false ); } );
		rightArrowBtn.onClick.AddListener( () => { Scroll( true ); } );
	}

	/// <summary>
	/// Lays out nodeNum copies of nodePrefab (the nodes it has when their number is already nodeNum,
	/// else new ones), one node width apart, centred on nodeRoot. Node i starts on entry
	/// (i - selectIndex) wrapped into 0..dataNum-1; filling them is the caller's.
	/// </summary>
	protected void InitLoop(int nodeNum, int dataNum, GameObject nodePrefab, ScrollState state)
	{
		if( nodeList.Length != nodeNum ){
			for( int i = 0; i < nodeList.Length; i++ ){
				Destroy( nodeList[i].gameObject );
			}
			nodeList = new T[nodeNum];
			for( int i = 0; i < nodeNum; i++ ){
				GameObject obj = Instantiate( nodePrefab );
				obj.transform.SetParent( nodeRoot, false );
				nodeList[i] = obj.GetComponent<T>();
			}
		}

		m_scrollState = state;
		m_dataNum = dataNum;
		m_dataIndex = 0;
		selectIndex = nodeNum / 2;
		isPlayTween = false;
		m_posRoot = nodeRoot.localPosition;
		m_nodeSpan = nodePrefab.GetComponent<RectTransform>().sizeDelta.x;
		SetNodePosition();
	}

	private void SetNodePosition()
	{
		for( int i = 0; i < nodeList.Length; i++ ){
			nodeList[i].transform.localPosition = new Vector3( ( i - selectIndex ) * m_nodeSpan, 0.0f, 0.0f );
		}
	}

	/// <summary>
	/// The entry one step from the current one, next or back, wrapping at both ends.
	/// </summary>
	protected int GetUpdateDataIndex(bool next)
	{
		return ( m_dataIndex + ( next ? 1 : -1 ) + m_dataNum ) % m_dataNum;
	}

	/// <summary>
	/// 矢印の表示: the arrows show only while the view scrolls.
	/// </summary>
	protected virtual void UpdateArrowBtn()
	{
		bool enable = ( m_scrollState != ScrollState.NONE );
		leftArrowBtn.gameObject.SetActive( enable );
		rightArrowBtn.gameObject.SetActive( enable );
	}

	/// <summary>
	/// Called when updateNode has moved to an edge and is to show entry nodeDataIndex.
	/// </summary>
	protected virtual void UpdateDisp(T updateNode, int nodeDataIndex)
	{
	}

	/// <summary>
	/// Slides the row one node (left for next). Ignored while a slide is playing.
	/// </summary>
	private void Scroll(bool next)
	{
		if( isPlayTween || m_scrollState == ScrollState.NONE ){
			return;
		}
		isPlayTween = true;

		Vector3 to = m_posRoot + new Vector3( next ? -m_nodeSpan : m_nodeSpan, 0.0f, 0.0f );
		Go.to( nodeRoot, SCROLL_TIME, new GoTweenConfig()
			.localPosition( to )
			.setEaseType( GoEaseType.SineOut )
			.onComplete( ( tween ) => { EndScroll( next ); } ) );
	}

	private void EndScroll(bool next)
	{
		m_dataIndex = GetUpdateDataIndex( next );

		// 端から出たノードを反対側へ
		int last = nodeList.Length - 1;
		T node;
		if( next ){
			node = nodeList[0];
			for( int i = 0; i < last; i++ ){
				nodeList[i] = nodeList[i + 1];
			}
			nodeList[last] = node;
		}else{
			node = nodeList[last];
			for( int i = last; i > 0; i-- ){
				nodeList[i] = nodeList[i - 1];
			}
			nodeList[0] = node;
		}
		nodeRoot.localPosition = m_posRoot;
		SetNodePosition();

		UpdateDisp( node, GetUpdateDataIndex( next ) );

		isPlayTween = false;
		UpdateArrowBtn();
	}
}
