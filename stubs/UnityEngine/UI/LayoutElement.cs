// Stand-in for Unity's UnityEngine.UI.LayoutElement: the layout sizes the game sets, no layout pass.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class LayoutElement : UIBehaviour
	{
		[SerializeField]
		private float m_MinHeight = -1;

		public virtual float minHeight
		{
			get { return m_MinHeight; }
			set { m_MinHeight = value; }
		}
	}
}
