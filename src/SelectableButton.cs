using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// 選択ボタン
/// A button that is switched on and off by clicking it. selectObj (a mark shown while selected)
/// follows the state.
/// </summary>
[RequireComponent(typeof(Button))]
public class SelectableButton : MonoBehaviour
{
	public GameObject selectObj;	// 選択中に表示

	/// <summary>
	/// Called after a click has switched the button, e.g. by RadioButtonGroup.
	/// </summary>
	public Action<SelectableButton> clickCallback;

	private bool m_isSelect = false;

	void Awake()
	{
		GetComponent<Button>().onClick.AddListener( OnClick );
	}

	public void OnClick()
	{
		Switch( !m_isSelect );
		if( clickCallback != null ){
			clickCallback( this );
		}
	}

	public void Switch(bool select)
	{
		m_isSelect = select;
		if( selectObj != null ){
			selectObj.SetActive( select );
		}
	}

	public bool IsSelect()
	{
		return m_isSelect;
	}
}
