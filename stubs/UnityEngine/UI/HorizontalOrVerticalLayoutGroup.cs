// Stand-in for Unity's UnityEngine.UI.HorizontalOrVerticalLayoutGroup: spacing only.
namespace UnityEngine.UI
{
	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
		[SerializeField]
		protected float m_Spacing = 0;

		public float spacing
		{
			get { return m_Spacing; }
		}
	}
}
