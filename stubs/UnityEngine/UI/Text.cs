// Stand-in for Unity's UnityEngine.UI.Text: text state only, no drawing; sizes are rough (one fontSize per character).
namespace UnityEngine.UI
{
	public class Text : MaskableGraphic
	{
		[SerializeField]
		protected string m_Text = string.Empty;

		[SerializeField]
		private int m_FontSize = 14;

		[SerializeField]
		private TextAnchor m_Alignment = TextAnchor.UpperLeft;

		private TextGenerator m_TextCacheForLayout;

		// null is kept as "", as Unity does.
		public virtual string text
		{
			get { return m_Text; }
			set { m_Text = value ?? string.Empty; }
		}

		public int fontSize
		{
			get { return m_FontSize; }
			set { m_FontSize = value; }
		}

		public TextAnchor alignment
		{
			get { return m_Alignment; }
			set { m_Alignment = value; }
		}

		public TextGenerator cachedTextGeneratorForLayout
		{
			get { return m_TextCacheForLayout ?? (m_TextCacheForLayout = new TextGenerator()); }
		}

		// No canvas scaling here: one pixel per unit.
		public float pixelsPerUnit
		{
			get { return 1f; }
		}

		public TextGenerationSettings GetGenerationSettings(Vector2 extents)
		{
			TextGenerationSettings settings = new TextGenerationSettings();
			settings.fontSize = m_FontSize;
			return settings;
		}

		// The widest line, one fontSize per character.
		public virtual float preferredWidth
		{
			get
			{
				int longest = 0;
				foreach (string line in m_Text.Split('\n'))
				{
					if (line.Length > longest)
						longest = line.Length;
				}
				return longest * m_FontSize;
			}
		}

		// One fontSize per line, lines wrapped at the rect's width when it has one.
		public virtual float preferredHeight
		{
			get
			{
				float width = rectTransform != null ? rectTransform.rect.width : 0f;
				int lines = 0;
				foreach (string line in m_Text.Split('\n'))
				{
					float lineWidth = line.Length * m_FontSize;
					if (width > 0f && lineWidth > width)
						lines += (int)System.Math.Ceiling(lineWidth / width);
					else
						lines += 1;
				}
				return lines * m_FontSize;
			}
		}
	}
}
