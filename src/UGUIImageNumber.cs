using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 画像数字 (桁固定)
/// Each child Image is one place, the last child the ones place. Places above the value's
/// highest digit are hidden.
/// </summary>
public class UGUIImageNumber : MonoBehaviour
{
	public Sprite[]	numSprite = new Sprite[10];	// 0～9の画像

	private Image[]	m_imgDigit;

	void Awake()
	{
		m_imgDigit = new Image[transform.childCount];
		for( int i = 0; i < m_imgDigit.Length; i++ ){
			m_imgDigit[i] = transform.GetChild( i ).GetComponent<Image>();
		}
	}

	/// <summary>
	/// A negative value shows 0; digits beyond the number of places are dropped from the top.
	/// </summary>
	public void Setvalue(int value)
	{
		string str = Mathf.Max( 0, value ).ToString();

		for( int i = 0; i < m_imgDigit.Length; i++ ){
			// i = 0 is the ones place
			Image img = m_imgDigit[ m_imgDigit.Length - 1 - i ];
			if( i < str.Length ){
				img.gameObject.SetActive( true );
				img.sprite = numSprite[ str[ str.Length - 1 - i ] - '0' ];
			}else{
				img.gameObject.SetActive( false );
			}
		}
	}
}
