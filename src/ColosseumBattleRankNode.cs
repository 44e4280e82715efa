/*
 * Shows one rank row and reports its id back through a callback when its button is pressed.
 * SetData fills the name and point labels from a server dictionary and stores the id, category and
 * callback. OnBtn hands the stored id to that callback, and EnableCategory shows or hides the row
 * by comparing its stored category.
 */
using UnityEngine;
using System.Collections.Generic;

public class ColosseumBattleRankNode : MonoBehaviour
{
    public UnityEngine.UI.Text textName;
    public UnityEngine.UI.Text textGetpt;
    private int m_id;
    private int m_category;

    private System.Action<int> m_onBtnCallBack;

    //=============================================
    // Use this for initialization
    //=============================================
    void Start()
    {

    }

    //=============================================
    // Update is called once per frame
    //=============================================
    void Update()
    {

    }

    public void SetData( Dictionary< string, object > data, System.Action< int > onBtnCallBack )
    {
        textName.text = data[ "name" ].ToString();
        // A get_point of 150 is shown as 150P.
        textGetpt.text = data[ "get_point" ].ToString() + "P";

        m_id = System.Convert.ToInt32( data[ "id" ] );
        m_category = System.Convert.ToInt32( data[ "category" ] );

        m_onBtnCallBack = onBtnCallBack;
    }

    public void OnBtn()
    {
        // SetData must run first, because until then the callback is null.
        m_onBtnCallBack( m_id );
    }

    public void EnableCategory( int category )
    {
        if ( m_category == category ) {
            gameObject.SetActive( true );
        } else {
            gameObject.SetActive( false );
        }
    }
}
