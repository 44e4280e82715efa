/*
 * The loading icon is reference-counted. Each Open raises a count and shows a transparent
 * full-screen backdrop holding a pulsing icon. Each Close lowers the count, and Update hides the
 * backdrop once the count reaches zero. The icon shows the connecting sprite while WWW_Wrapper is
 * executing and the loading sprite otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingIcon : SingletonMonoBehaviour<LoadingIcon> 
{
	Image m_imgIcon;

	Image m_imgBG;
	int m_openCount;
	float m_minDispTime;
	float m_closeDelay;

	Sprite m_sprConnecting;
	Sprite m_sprLoading;

	void Awake()
	{
		m_imgIcon = null;
		m_openCount = 0;
		m_minDispTime = 0.0f;
		m_closeDelay = 0.0f;

		m_sprConnecting = SingletonMonoBehaviour<SpriteMng>.Instance.GetLoadPack( "Sprite/Common/Common", "Common_39", -1 );
		m_sprLoading = SingletonMonoBehaviour<SpriteMng>.Instance.GetLoadPack( "Sprite/Common/Common", "Common_38", -1 );

	}

	// Update is called once per frame
	void Update () 
	{
		if( m_imgBG != null && m_imgBG.gameObject.activeSelf == true ) {
			if( m_minDispTime > 0.0f ) {
				m_minDispTime -= Time.deltaTime;
			} else {
				SetDisp();
			}

			// After two Opens and one Close the count is 1, so the backdrop stays. Close(true)
			// zeroes the count and hides it at once.
			if( 0 >= m_openCount && 0.0f >= m_closeDelay ) {
				m_imgBG.gameObject.SetActive( false );
			}
		}
	}

	void OnDestroy()
	{
		m_imgIcon = null;
		m_openCount = 0;
	}

	/// <summary>
	/// ロードアイコンを1つ表示する
	/// </summary>
	public void Open()
	{
		// The backdrop and icon are built on the first Open and reused. The tween loops forever,
		// ping-ponging alpha between 0.5 and 1.
		if( m_imgIcon == null ) {
			GameObject gobj = new GameObject();
			m_imgBG = gobj.AddComponent<Image>();
			m_imgBG.rectTransform.sizeDelta = new Vector2( 960.0f, 540.0f );
			m_imgBG.color = new Color( 0.0f, 0.0f, 0.0f, 0.0f );

			// アイコン表示
			gobj = new GameObject();
			m_imgIcon = gobj.AddComponent<Image>();
			m_imgIcon.SetNativeSize();
			m_imgIcon.rectTransform.SetParent( m_imgBG.transform, false );
			m_imgIcon.rectTransform.anchoredPosition = new Vector2( 302.0f, -228.0f );
			m_imgIcon.color = new Color( 1.0f, 1.0f, 1.0f, 0.5f );

			// アニメーション追加
			Go.to( m_imgIcon, 1.0f, new GoTweenConfig().
			       colorProp( "color", new Color( 1.0f, 1.0f, 1.0f, 1.0f ), false ).
			       setEaseType( GoEaseType.BackOut ).
			       setIterations( -1, GoLoopType.PingPong )
			);
		}

		SetDisp();

		m_imgBG.gameObject.SetActive( true );

		m_openCount++;
	}

	/// <summary>
	/// 現在表示しているアイコンを閉じる
	/// </summary>
	public void Close( bool flag = false )
	{
		if( m_imgBG != null ) {
			// アイコン
			if( flag == false ) {
				--m_openCount;
				if( m_closeDelay > 0.0f ) {
					m_closeDelay = 0.1f;
				}
			} else {
				m_openCount = 0;
				m_imgBG.gameObject.SetActive( false );
			}
		} else {
			m_openCount = 0;
			m_closeDelay = 0.0f;
		}
	}

	public void SetParent( Transform parent )
	{
		// m_imgBG exists only after Open, so SetParent needs Open called first.
		m_imgBG.rectTransform.SetParent( parent, false );
		m_imgBG.rectTransform.anchoredPosition = new Vector2( 0, 0 );
	}

	public void SetDisp()
	{
		Sprite spr = m_sprLoading;
		if( WWW_Wrapper.m_state == WWW_Wrapper.STATE.EXEC ) {
			spr = m_sprConnecting;
		}
		if( m_imgIcon.sprite != spr ) {
			m_imgIcon.sprite = spr;
			m_imgIcon.SetNativeSize();
			// Update skips SetDisp until this hold counts down, so the sprite changes at most once
			// per 0.2 s.
			m_minDispTime = 0.2f;
		}
	}
}
