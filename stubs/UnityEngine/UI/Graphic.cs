// Stand-in for Unity's UnityEngine.UI.Graphic: colour and raycast state only, no drawing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField]
		protected Color m_Color = Color.white;

		[SerializeField]
		private bool m_RaycastTarget = true;

		private RectTransform m_RectTransform;

		public virtual Color color
		{
			get { return m_Color; }
			// Only stores the colour; Unity also marks the vertices dirty for a redraw.
			set { m_Color = value; }
		}

		public virtual bool raycastTarget
		{
			get { return m_RaycastTarget; }
			set { m_RaycastTarget = value; }
		}

		public RectTransform rectTransform
		{
			get
			{
				if (ReferenceEquals(m_RectTransform, null))
					m_RectTransform = GetComponent<RectTransform>();
				return m_RectTransform;
			}
		}

		public virtual void SetNativeSize()
		{
		}
	}
}
