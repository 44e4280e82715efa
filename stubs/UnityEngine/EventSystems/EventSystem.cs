// Stand-in for Unity's UnityEngine.EventSystems.EventSystem: current and the drag threshold.
namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		public static EventSystem current { get; set; }

		[SerializeField]
		private int m_DragThreshold = 10;

		public int pixelDragThreshold
		{
			get { return m_DragThreshold; }
			set { m_DragThreshold = value; }
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			// The latest enabled wins here; Unity keeps the earliest.
			current = this;
		}

		protected override void OnDisable()
		{
			if (current == this)
				current = null;
			base.OnDisable();
		}
	}
}
