using UnityEngine;
using System;

/// <summary>
/// ラジオボタン
/// Exactly one of the buttons is selected: the one whose id was selected last, by Select or by a
/// click.
/// </summary>
public class RadioButtonGroup : MonoBehaviour
{
	[Serializable]
	public struct RadioButton
	{
		public int id;
		public SelectableButton button;
	}

	public RadioButton[] buttons;

	private int m_selectID;

	void Start()
	{
		for( int i = 0; i < buttons.Length; i++ ){
			int id = buttons[i].id;
			buttons[i].button.clickCallback = (btn) => { Select( id ); };
		}
	}

	public void Select(int id)
	{
		m_selectID = id;
		for( int i = 0; i < buttons.Length; i++ ){
			buttons[i].button.Switch( buttons[i].id == id );
		}
	}

	public int GetSelectID()
	{
		return m_selectID;
	}
}
