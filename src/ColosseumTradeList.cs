/*
 * Reuses the rank list's sliding panel for trade entries, with a trade node prefab and node type
 * of its own. Start runs the base setup and then replaces the loaded prefab. SetList and Open hide
 * the base methods rather than overriding them, so calls made through a ColosseumBattleRankList
 * reference still run the rank-node versions.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ColosseumTradeList : ColosseumBattleRankList
{
    //=============================================
    // Use this for initialization
    //=============================================
    new void Start()
    {
        base.Start();

        // Replaces the rank node prefab that base.Start just loaded, so SetList creates trade
        // nodes.
        m_gobjNode = SingletonMonoBehaviour< GameObjMng >.Instance.GetLoad( "LocalTex/Colosseum/TradeNode" );
    }

    //=============================================
    // Update is called once per frame
    //=============================================
    void Update()
    {
    }

    new public void SetList( IList list, System.Action< int > onBtnCallBack )
    {
        foreach ( Dictionary< string, object > data in list ) {

            GameObject obj = GameObject.Instantiate( m_gobjNode );
            ColosseumTradeNode node = obj.GetComponent< ColosseumTradeNode >();
            node.SetData( data, onBtnCallBack );
            obj.transform.SetParent( rtranContent, false );
        }
    }

    /// <summary>
    /// Unlike the base Open, this applies no category filter, so all trade nodes keep their current
    /// visibility.
    /// </summary>
    public void Open( float time = 0.001f )
    {
        gameObject.SetActive( true );

        Go.to( rtranWindow, time, new GoTweenConfig().localPosition( m_posWindowDef, false ).setEaseType( GoEaseType.QuartOut ) );
    }
}
