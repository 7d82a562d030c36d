// Stand-in for UnityEngine.UI.Text: a text element; with no font to measure, its preferred size is estimated from the characters and the font size.
namespace UnityEngine.UI
{
	public class Text : MaskableGraphic, ILayoutElement
	{
		// Average glyph advance and line height of a UI font, in units of the font size.
		private const float CharWidth = 0.55f;
		private const float LineHeight = 1.15f;

		[SerializeField] protected string m_Text = string.Empty;
		[SerializeField] private int m_FontSize = 14;

		public virtual string text
		{
			get { return m_Text; }
			set {
				string v = value ?? string.Empty;
				if (m_Text == v)
					return;
				m_Text = v;
				SetVerticesDirty();
				SetLayoutDirty();
			}
		}

		public virtual void CalculateLayoutInputHorizontal() { }
		public virtual void CalculateLayoutInputVertical() { }

		public virtual float minWidth { get { return 0; } }

		public virtual float preferredWidth
		{
			get {
				int longest = 0;
				foreach (string line in m_Text.Split('\n'))
					longest = Mathf.Max(longest, line.Length);
				return longest * m_FontSize * CharWidth;
			}
		}

		public virtual float flexibleWidth { get { return -1; } }
		public virtual float minHeight { get { return 0; } }
		public virtual float preferredHeight { get { return m_Text.Length == 0 ? 0 : m_Text.Split('\n').Length * m_FontSize * LineHeight; } }
		public virtual float flexibleHeight { get { return -1; } }
		public virtual int layoutPriority { get { return 0; } }
	}
}
