// Stand-in for Unity's UnityEngine.UI.Selectable: interactable state and the target graphic.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour
	{
		public enum Transition
		{
			None,
			ColorTint,
			SpriteSwap,
			Animation
		}

		[SerializeField]
		private Transition m_Transition = Transition.ColorTint;

		[SerializeField]
		private bool m_Interactable = true;

		[SerializeField]
		private Graphic m_TargetGraphic;

		public Transition transition
		{
			get { return m_Transition; }
			set { m_Transition = value; }
		}

		public bool interactable
		{
			get { return m_Interactable; }
			set { m_Interactable = value; }
		}

		public Graphic targetGraphic
		{
			get { return m_TargetGraphic; }
			set { m_TargetGraphic = value; }
		}

		public Image image
		{
			get { return m_TargetGraphic as Image; }
		}

		// The editor gives a new Selectable the Graphic beside it as its target; there are no
		// scene files here, so that is done when the component wakes.
		protected override void Awake()
		{
			base.Awake();
			if (m_TargetGraphic == null)
				m_TargetGraphic = GetComponent<Graphic>();
		}

		public virtual bool IsInteractable()
		{
			return m_Interactable;
		}
	}
}
