// Stand-in for UnityEngine.UI.LayoutGroup: padding, alignment, the laid-out children, the totals reported upward, child placement.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class LayoutGroup : UIBehaviour, ILayoutElement, ILayoutGroup
	{
		[SerializeField] protected RectOffset m_Padding = new RectOffset();
		[SerializeField] protected TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;

		protected DrivenRectTransformTracker m_Tracker;

		private RectTransform m_Rect;
		private Vector2 m_TotalMinSize = Vector2.zero;
		private Vector2 m_TotalPreferredSize = Vector2.zero;
		private Vector2 m_TotalFlexibleSize = Vector2.zero;
		private readonly List<RectTransform> m_RectChildren = new List<RectTransform>();

		public RectOffset padding { get { return m_Padding; } set { SetProperty(ref m_Padding, value); } }

		protected RectTransform rectTransform
		{
			get {
				if (ReferenceEquals(m_Rect, null))
					m_Rect = transform as RectTransform;
				return m_Rect;
			}
		}

		// The active RectTransform children, refreshed at the start of the horizontal input pass.
		protected List<RectTransform> rectChildren { get { return m_RectChildren; } }

		public virtual void CalculateLayoutInputHorizontal()
		{
			// Unity also drops children whose layout ignorers all set ignoreLayout; here every
			// active RectTransform child stays.
			m_RectChildren.Clear();
			for (int i = 0; i < rectTransform.childCount; i++) {
				RectTransform child = rectTransform.GetChild(i) as RectTransform;
				if (child != null && child.gameObject.activeInHierarchy)
					m_RectChildren.Add(child);
			}
			m_Tracker.Clear();
		}

		public abstract void CalculateLayoutInputVertical();
		public abstract void SetLayoutHorizontal();
		public abstract void SetLayoutVertical();

		public virtual float minWidth { get { return GetTotalMinSize(0); } }
		public virtual float preferredWidth { get { return GetTotalPreferredSize(0); } }
		public virtual float flexibleWidth { get { return GetTotalFlexibleSize(0); } }
		public virtual float minHeight { get { return GetTotalMinSize(1); } }
		public virtual float preferredHeight { get { return GetTotalPreferredSize(1); } }
		public virtual float flexibleHeight { get { return GetTotalFlexibleSize(1); } }
		public virtual int layoutPriority { get { return 0; } }

		protected float GetTotalMinSize(int axis) { return m_TotalMinSize[axis]; }
		protected float GetTotalPreferredSize(int axis) { return m_TotalPreferredSize[axis]; }
		protected float GetTotalFlexibleSize(int axis) { return m_TotalFlexibleSize[axis]; }

		protected void SetLayoutInputForAxis(float totalMin, float totalPreferred, float totalFlexible, int axis)
		{
			m_TotalMinSize[axis] = totalMin;
			m_TotalPreferredSize[axis] = totalPreferred;
			m_TotalFlexibleSize[axis] = totalFlexible;
		}

		// 0 for left/upper, 0.5 for centre, 1 for right/lower.
		protected float GetAlignmentOnAxis(int axis)
		{
			int anchor = (int)m_ChildAlignment;
			return axis == 0 ? (anchor % 3) * 0.5f : (anchor / 3) * 0.5f;
		}

		// Where content of the given size starts (from the left or top edge) once the space left over is shared out by the alignment.
		protected float GetStartOffset(int axis, float requiredSpaceWithoutPadding)
		{
			float padded = requiredSpaceWithoutPadding + (axis == 0 ? m_Padding.horizontal : m_Padding.vertical);
			float surplus = rectTransform.rect.size[axis] - padded;
			return (axis == 0 ? m_Padding.left : m_Padding.top) + surplus * GetAlignmentOnAxis(axis);
		}

		protected void SetChildAlongAxis(RectTransform rect, int axis, float pos)
		{
			if (rect == null)
				return;
			SetChildAlongAxis(rect, axis, pos, rect.sizeDelta[axis]);
		}

		// Anchors the child to the left (x) or top (y) edge and puts its near edge pos units in.
		protected void SetChildAlongAxis(RectTransform rect, int axis, float pos, float size)
		{
			if (rect == null)
				return;
			// Unity also records the driven anchors, position and size in m_Tracker here; this
			// stub does not.
			rect.SetInsetAndSizeFromParentEdge(axis == 0 ? RectTransform.Edge.Left : RectTransform.Edge.Top, pos, size);
		}

		private bool isRootLayoutGroup
		{
			get {
				Transform parent = transform.parent;
				// Unity counts any layout group on the parent, even a disabled one; this counts
				// only enabled ones.
				return parent == null || !(parent is RectTransform) || LayoutRebuilder.Live<ILayoutGroup>((RectTransform)parent).Count == 0;
			}
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			SetDirty();
		}

		protected override void OnDisable()
		{
			m_Tracker.Clear();
			LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
			base.OnDisable();
		}

		// A nested group is sized by its parent's layout, which already runs it.
		protected override void OnRectTransformDimensionsChange()
		{
			base.OnRectTransformDimensionsChange();
			if (isRootLayoutGroup)
				SetDirty();
		}

		protected virtual void OnTransformChildrenChanged()
		{
			SetDirty();
		}

		protected void SetProperty<T>(ref T currentValue, T newValue)
		{
			if (EqualityComparer<T>.Default.Equals(currentValue, newValue))
				return;
			currentValue = newValue;
			SetDirty();
		}

		protected void SetDirty()
		{
			if (!IsActive())
				return;
			// During a layout rebuild Unity defers this mark to a coroutine; this stub always
			// marks at once.
			LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
		}
	}
}
