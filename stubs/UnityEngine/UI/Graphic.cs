// Stand-in for UnityEngine.UI.Graphic and MaskableGraphic: a UI element's colour, material and raycast flag; nothing is drawn, layout changes are reported.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField] protected Material m_Material;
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

		public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }

		public virtual Material material { get { return m_Material; } set { m_Material = value; } }

		public RectTransform rectTransform
		{
			get {
				if (ReferenceEquals(m_RectTransform, null))
					m_RectTransform = transform as RectTransform;
				return m_RectTransform;
			}
		}

		// The nearest enabled canvas at or above this object.
		public Canvas canvas
		{
			get {
				for (Transform t = transform; t != null; t = t.parent) {
					Canvas c = t.GetComponent<Canvas>();
					if (c != null && c.enabled)
						return c;
				}
				return null;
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
		[SerializeField] private bool m_Maskable = true;

		public bool maskable { get { return m_Maskable; } set { m_Maskable = value; } }
	}
}
