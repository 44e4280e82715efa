/*
 * Slides a panel of rank entries in and out and fills it with one node per server row. Start
 * records the window's resting position and loads the node prefab. SetList creates a node for each
 * dictionary and parents it under the content transform. Open activates the panel, shows only the
 * nodes of one category and tweens the window back to its resting position. Close tweens the
 * window 960 units to the right and deactivates the panel once that tween completes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ColosseumBattleRankList : MonoBehaviour
{
    public RectTransform rtranWindow;
    public RectTransform rtranContent;

    /// <summary>
    /// Resting local position captured in Start; Open returns the window here and Close offsets
    /// from it, so both rely on Start having run first.
    /// </summary>
    protected Vector3 m_posWindowDef;
    protected GameObject m_gobjNode;

    protected System.Action< int > m_onBtnCallBack;

    //=============================================
    // Use this for initialization
    //=============================================
    protected void Start()
    {
        m_posWindowDef = rtranWindow.localPosition;

        m_gobjNode = SingletonMonoBehaviour< GameObjMng >.Instance.GetLoad( "LocalTex/Colosseum/BattleRankNode" );
    }

    //=============================================
    // Update is called once per frame
    //=============================================
    void Update()
    {
    }

    public void Open( int category, float time = 0.001f )
    {
        gameObject.SetActive( true );

        // Hides every child whose category differs from the argument, so only one category's rows
        // are visible; each child must carry a ColosseumBattleRankNode.
        for ( int i = 0; i < rtranContent.childCount; i++ ) {
            rtranContent.GetChild( i ).GetComponent< ColosseumBattleRankNode >().EnableCategory( category );
        }

        Go.to( rtranWindow, time, new GoTweenConfig().localPosition( m_posWindowDef, false ).setEaseType( GoEaseType.QuartOut ) );
    }

    public void Close( float time = 0.001f )
    {
        Vector3 posWindowOut = m_posWindowDef;
        // Target is 960 units to the right of the resting spot.
        posWindowOut.x += 960.0f;

        // The panel is deactivated only in the completion callback, so IsOpen keeps returning true
        // while the slide-out runs.
        Go.to( rtranWindow, time, new GoTweenConfig().localPosition( posWindowOut, false ).onComplete( ( tween ) => { gameObject.SetActive( false ); } ).setEaseType( GoEaseType.QuartOut ) );
    }

    public bool IsOpen()
    {
        return gameObject.activeSelf;
    }

    public void SetList( IList list, System.Action< int > onBtnCallBack )
    {
        // Each element is cast to a string-keyed dictionary, and a non-dictionary element throws.
        // New nodes are appended after any existing children.
        foreach ( Dictionary< string, object > data in list ) {

            GameObject obj = GameObject.Instantiate( m_gobjNode );
            ColosseumBattleRankNode node = obj.GetComponent< ColosseumBattleRankNode >();
            node.SetData( data, onBtnCallBack );
            obj.transform.SetParent( rtranContent, false );
        }
    }
}
