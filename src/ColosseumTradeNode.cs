/*
 * Shows one trade row's name and needed points and, when its button is pressed, passes the row's
 * id to the callback set with the data; SetData must run before OnBtn.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One trade row; it keeps its id for the button callback.
/// </summary>
public class ColosseumTradeNode : MonoBehaviour
{
    public UnityEngine.UI.Text textName;
    public UnityEngine.UI.Text textNeedpt;
    private int m_id;

    private System.Action<int> m_onBtnCallBack;

    public void SetData( Dictionary< string, object > data, System.Action< int > onBtnCallBack )
    {
        textName.text = data[ "name" ].ToString();
        // A need_point of 300 shows as "300P".
        textNeedpt.text = data[ "need_point" ].ToString() + "P";

        m_id = System.Convert.ToInt32( data[ "id" ] );

        m_onBtnCallBack = onBtnCallBack;
    }

    public void OnBtn()
    {
        m_onBtnCallBack( m_id );
    }
}
