// Stand-in for Unity's UnityEngine.UI.Scrollbar: the value only.
namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class Scrollbar : Selectable
	{
		[SerializeField]
		private float m_Value;

		// Kept within 0..1, as Unity does.
		public float value
		{
			get { return m_Value; }
			set { m_Value = value < 0f ? 0f : (value > 1f ? 1f : value); }
		}
	}
}
