// Stand-in for Unity's UnityEngine.UI.Image: sprite and fill state only, no drawing.
namespace UnityEngine.UI
{
	public class Image : MaskableGraphic
	{
		[SerializeField]
		private Sprite m_Sprite;

		[SerializeField]
		private float m_FillAmount = 1.0f;

		public Sprite sprite
		{
			get { return m_Sprite; }
			set { m_Sprite = value; }
		}

		// Kept within 0..1, as Unity does.
		public float fillAmount
		{
			get { return m_FillAmount; }
			set { m_FillAmount = value < 0f ? 0f : (value > 1f ? 1f : value); }
		}

		// The rect takes the sprite's own size.
		public override void SetNativeSize()
		{
			if (m_Sprite == null)
				return;
			Rect r = m_Sprite.rect;
			RectTransform rt = rectTransform;
			if (rt != null)
				rt.sizeDelta = new Vector2(r.width, r.height);
		}
	}
}
