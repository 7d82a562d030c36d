// Stand-in for UnityEngine.UI.Image: a sprite element with fill amount; its preferred size is the sprite's size.
namespace UnityEngine.UI
{
	/// <summary>
	/// Unity's Image types (sliced, tiled and filled) are absent here. Preferred and native sizes
	/// use the sprite rect in pixels, where Unity divides by pixels per unit.
	/// </summary>
	public class Image : MaskableGraphic, ILayoutElement
	{
		[SerializeField] private Sprite m_Sprite;
		[SerializeField] private float m_FillAmount = 1f;

		private Sprite m_OverrideSprite;

		public Sprite sprite
		{
			get { return m_Sprite; }
			set {
				if (m_Sprite == value)
					return;
				m_Sprite = value;
				SetAllDirty();
			}
		}

		// Reads back the sprite actually shown: the override when set, else the sprite.
		public Sprite overrideSprite
		{
			get { return m_OverrideSprite != null ? m_OverrideSprite : m_Sprite; }
			set {
				if (m_OverrideSprite == value)
					return;
				m_OverrideSprite = value;
				SetAllDirty();
			}
		}

		public float fillAmount
		{
			get { return m_FillAmount; }
			set {
				float v = Mathf.Clamp01(value);
				if (m_FillAmount == v)
					return;
				m_FillAmount = v;
				SetVerticesDirty();
			}
		}

		public void SetNativeSize()
		{
			Sprite shown = overrideSprite;
			if (shown == null)
				return;
			rectTransform.anchorMax = rectTransform.anchorMin;
			rectTransform.sizeDelta = new Vector2(shown.rect.width, shown.rect.height);
			SetAllDirty();
		}

		public virtual void CalculateLayoutInputHorizontal() { }
		public virtual void CalculateLayoutInputVertical() { }

		public virtual float minWidth { get { return 0; } }
		public virtual float preferredWidth { get { return overrideSprite == null ? 0 : overrideSprite.rect.width; } }
		public virtual float flexibleWidth { get { return -1; } }
		public virtual float minHeight { get { return 0; } }
		public virtual float preferredHeight { get { return overrideSprite == null ? 0 : overrideSprite.rect.height; } }
		public virtual float flexibleHeight { get { return -1; } }
		public virtual int layoutPriority { get { return 0; } }
	}
}
