using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// 画像数字
/// Draws an int with one digit sprite per place. imageOrigin is the digit image laid out in the
/// prefab; the other places are copies of it, and the digits are centred on its position.
/// </summary>
public class ImageNumber : MonoBehaviour
{
	public Sprite[]	numSprite = new Sprite[10];	// 0～9の画像
	public Image	imageOrigin;				// 桁の元画像
	public float	space = 0.0f;				// 桁の間隔 (画像の幅に足す)

	private List<Image>	m_listImage = new List<Image>();
	private Vector3		m_posOrigin;
	private int			m_number;
	private bool		m_isInit = false;

	void Awake()
	{
		Init();
	}

	/// <summary>
	/// Takes imageOrigin (the first child Image when none is set) as the first place. Calling it
	/// again does nothing, so callers may call it on a fresh copy before Setvalue.
	/// </summary>
	public void Init()
	{
		if( m_isInit ){
			return;
		}
		m_isInit = true;

		if( imageOrigin == null ){
			imageOrigin = GetComponentInChildren<Image>();
		}
		m_posOrigin = imageOrigin.rectTransform.localPosition;
		m_listImage.Clear();
		m_listImage.Add( imageOrigin );
	}

	/// <summary>
	/// Shows value; a negative value is drawn as 0 but GetNumber still returns it.
	/// For example 205 shows three places 2, 0, 5.
	/// </summary>
	public void Setvalue(int value)
	{
		Init();
		m_number = value;

		string str = Mathf.Max( 0, value ).ToString();

		// 足りない桁を元画像から作る
		while( m_listImage.Count < str.Length ){
			GameObject obj = Instantiate( imageOrigin.gameObject );
			obj.transform.SetParent( imageOrigin.transform.parent, false );
			m_listImage.Add( obj.GetComponent<Image>() );
		}

		float width = imageOrigin.rectTransform.sizeDelta.x + space;
		float left = m_posOrigin.x - width * ( str.Length - 1 ) / 2.0f;

		for( int i = 0; i < m_listImage.Count; i++ ){
			Image img = m_listImage[i];
			if( i < str.Length ){
				img.gameObject.SetActive( true );
				img.sprite = numSprite[ str[i] - '0' ];
				img.rectTransform.localPosition = new Vector3( left + width * i, m_posOrigin.y, m_posOrigin.z );
			}else{
				img.gameObject.SetActive( false );
			}
		}
	}

	public int GetNumber()
	{
		return m_number;
	}

	/// <summary>
	/// 数字画像の差し替え (0～9 の順)
	/// </summary>
	public void ChangeNumSprite(Sprite[] sprites)
	{
		numSprite = sprites;
		Setvalue( m_number );
	}

	/// <summary>
	/// 数字画像をパックから差し替え: the sprites are header + "0" to header + "9" in the pack.
	/// </summary>
	public void ChangeNumSprite(string packName, string header)
	{
		Sprite[] sprites = new Sprite[10];
		for( int i = 0; i < sprites.Length; i++ ){
			sprites[i] = SingletonMonoBehaviour<SpriteMng>.Instance.GetLoadPack( packName, header + i );
		}
		ChangeNumSprite( sprites );
	}

	public void SetActive(bool active)
	{
		gameObject.SetActive( active );
	}

	public void SetScale(Vector3 scale)
	{
		transform.localScale = scale;
	}

	/// <summary>
	/// Tweens to a uniform scale over time seconds.
	/// </summary>
	public void ScaleTo(float time, float scale)
	{
		Go.to( transform, time, new GoTweenConfig().scale( scale ) );
	}
}
