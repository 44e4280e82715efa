// Stand-in for Unity's UnityEngine.UI.Toggle: isOn, and onValueChanged when it changes.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class Toggle : Selectable, IPointerClickHandler
	{
		public class ToggleEvent : UnityEvent<bool>
		{
		}

		public ToggleEvent onValueChanged = new ToggleEvent();

		[SerializeField]
		private bool m_IsOn;

		public bool isOn
		{
			get { return m_IsOn; }
			set { Set(value, true); }
		}

		private void Set(bool value, bool sendCallback)
		{
			if (m_IsOn == value)
				return;
			m_IsOn = value;
			if (sendCallback)
				onValueChanged.Invoke(m_IsOn);
		}

		/// <summary>
		/// eventData is never read here; Unity's Toggle reacts only to a left-button click.
		/// </summary>
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (!IsActive() || !IsInteractable())
				return;
			isOn = !isOn;
		}
	}
}
