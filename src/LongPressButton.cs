using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

/// <summary>
/// ボタン (クリック・押下・長押し)
/// Every callback gets param. A press held for longPressTime seconds calls longPressCallback
/// once, and the click that ends that press is then not passed on to clickCallback.
/// </summary>
[RequireComponent(typeof(Button))]
public class LongPressButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler, IPointerClickHandler
{
	public float longPressTime = 0.5f;	// 長押しと判定する秒数

	public int param;
	public Action<int> clickCallback;
	public Action<int> pressCallback;
	public Action<int> longPressCallback;

	private Button m_btn;
	private bool m_isPress = false;
	private bool m_isLongPress = false;
	private float m_pressTime = 0.0f;

	public Button btn {
		get { return m_btn; }
	}

	void Awake()
	{
		m_btn = GetComponent<Button>();
	}

	void Update()
	{
		if( !m_isPress || m_isLongPress ){
			return;
		}
		m_pressTime += Time.deltaTime;
		if( m_pressTime >= longPressTime ){
			m_isLongPress = true;
			if( longPressCallback != null ){
				longPressCallback( param );
			}
		}
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		m_isPress = true;
		m_isLongPress = false;
		m_pressTime = 0.0f;
		if( pressCallback != null ){
			pressCallback( param );
		}
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		m_isPress = false;
	}

	/// <summary>
	/// Leaving the button cancels the long press still being counted.
	/// </summary>
	public void OnPointerExit(PointerEventData eventData)
	{
		m_isPress = false;
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if( m_isLongPress ){
			m_isLongPress = false;
			return;
		}
		if( clickCallback != null ){
			clickCallback( param );
		}
	}
}
