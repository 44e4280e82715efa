// Stand-in for Unity's UnityEngine.UI.ScrollRect: the scrollbar reference only, no scrolling.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : UIBehaviour
	{
		[SerializeField]
		private Scrollbar m_VerticalScrollbar;

		public Scrollbar verticalScrollbar
		{
			get { return m_VerticalScrollbar; }
			set { m_VerticalScrollbar = value; }
		}
	}
}
