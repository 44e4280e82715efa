// Stand-in for Unity's UnityEngine.UI.InputField: text, and onValueChanged when it changes.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class InputField : Selectable
	{
		public class OnChangeEvent : UnityEvent<string>
		{
		}

		[SerializeField]
		protected string m_Text = string.Empty;

		[SerializeField]
		private OnChangeEvent m_OnValueChanged = new OnChangeEvent();

		public string text
		{
			get { return m_Text; }
			set
			{
				if (m_Text == value)
					return;
				m_Text = value ?? string.Empty;
				m_OnValueChanged.Invoke(m_Text);
			}
		}

		public OnChangeEvent onValueChanged
		{
			get { return m_OnValueChanged; }
		}
	}
}
