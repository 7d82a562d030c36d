// Stand-in for UnityEngine.UI.LayoutElement: sizes set by hand that override the other layout elements on the object (-1 = not set).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>
	/// Unity's LayoutElement also has an ignoreLayout flag that takes its object out of a parent
	/// group's layout; this stub lacks it.
	/// </summary>
	public class LayoutElement : UIBehaviour, ILayoutElement
	{
		[SerializeField] private float m_MinWidth = -1;
		[SerializeField] private float m_MinHeight = -1;
		[SerializeField] private float m_PreferredWidth = -1;
		[SerializeField] private float m_PreferredHeight = -1;
		[SerializeField] private float m_FlexibleWidth = -1;
		[SerializeField] private float m_FlexibleHeight = -1;
		[SerializeField] private int m_LayoutPriority = 1;

		public virtual float minWidth { get { return m_MinWidth; } set { Set(ref m_MinWidth, value); } }
		public virtual float minHeight { get { return m_MinHeight; } set { Set(ref m_MinHeight, value); } }
		public virtual float preferredWidth { get { return m_PreferredWidth; } set { Set(ref m_PreferredWidth, value); } }
		public virtual float preferredHeight { get { return m_PreferredHeight; } set { Set(ref m_PreferredHeight, value); } }
		public virtual float flexibleWidth { get { return m_FlexibleWidth; } set { Set(ref m_FlexibleWidth, value); } }
		public virtual float flexibleHeight { get { return m_FlexibleHeight; } set { Set(ref m_FlexibleHeight, value); } }
		public virtual int layoutPriority { get { return m_LayoutPriority; } set { if (m_LayoutPriority != value) { m_LayoutPriority = value; SetDirty(); } } }

		public virtual void CalculateLayoutInputHorizontal() { }
		public virtual void CalculateLayoutInputVertical() { }

		private void Set(ref float field, float value)
		{
			if (field == value)
				return;
			field = value;
			SetDirty();
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			SetDirty();
		}

		protected override void OnDisable()
		{
			LayoutRebuilder.MarkLayoutForRebuild(transform as RectTransform);
			base.OnDisable();
		}

		protected override void OnTransformParentChanged()
		{
			SetDirty();
		}

		protected void SetDirty()
		{
			if (!IsActive())
				return;
			LayoutRebuilder.MarkLayoutForRebuild(transform as RectTransform);
		}
	}
}
