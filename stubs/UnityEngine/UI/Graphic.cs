// Stand-in for UnityEngine.UI.Graphic and MaskableGraphic: a UI element's colour, material and raycast flag; nothing is drawn, layout changes are reported.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField] private Color m_Color = Color.white;
		[SerializeField] private bool m_RaycastTarget = true;

		private RectTransform m_RectTransform;

		public virtual Color color
		{
			get { return m_Color; }
			set {
				if (m_Color == value)
					return;
				m_Color = value;
				SetVerticesDirty();
			}
		}

		public bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }

		public RectTransform rectTransform
		{
			get {
				if (ReferenceEquals(m_RectTransform, null))
					m_RectTransform = transform as RectTransform;
				return m_RectTransform;
			}
		}

		public virtual void SetAllDirty()
		{
			SetLayoutDirty();
			SetVerticesDirty();
		}

		public virtual void SetLayoutDirty()
		{
			if (!IsActive())
				return;
			LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
		}

		// Geometry would be rebuilt here for drawing; nothing is drawn.
		public virtual void SetVerticesDirty() { }

		protected override void OnEnable()
		{
			base.OnEnable();
			SetAllDirty();
		}

		protected override void OnDisable()
		{
			LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
			base.OnDisable();
		}

		protected override void OnRectTransformDimensionsChange()
		{
			SetVerticesDirty();
		}
	}

	public abstract class MaskableGraphic : Graphic
	{
	}
}
