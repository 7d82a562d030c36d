// Stand-in for UnityEngine.UI.HorizontalOrVerticalLayoutGroup: children in a row or column sized from their min, preferred and flexible sizes.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
		[SerializeField] protected float m_Spacing;
		[SerializeField] protected bool m_ChildForceExpandWidth = true;
		[SerializeField] protected bool m_ChildForceExpandHeight = true;
		[SerializeField] protected bool m_ChildControlWidth = true;
		[SerializeField] protected bool m_ChildControlHeight = true;

		// A child whose size the group does not control counts with its current size and no flexibility;
		// force expand makes every child at least flexible 1.
		private void GetChildSizes(RectTransform child, int axis, out float min, out float preferred, out float flexible)
		{
			bool control = axis == 0 ? m_ChildControlWidth : m_ChildControlHeight;
			bool forceExpand = axis == 0 ? m_ChildForceExpandWidth : m_ChildForceExpandHeight;
			if (control) {
				min = LayoutUtility.GetMinSize(child, axis);
				preferred = LayoutUtility.GetPreferredSize(child, axis);
				flexible = LayoutUtility.GetFlexibleSize(child, axis);
			}
			else {
				min = child.sizeDelta[axis];
				preferred = min;
				flexible = 0;
			}
			if (forceExpand)
				flexible = Mathf.Max(flexible, 1);
		}

		// Along the row the children's sizes add up with the spacing between them; across it the largest counts.
		protected void CalcAlongAxis(int axis, bool isVertical)
		{
			bool alongRow = isVertical == (axis == 1);
			float min = 0, preferred = 0, flexible = 0;
			foreach (RectTransform child in rectChildren) {
				float childMin, childPreferred, childFlexible;
				GetChildSizes(child, axis, out childMin, out childPreferred, out childFlexible);
				if (alongRow) {
					min += childMin;
					preferred += childPreferred;
					flexible += childFlexible;
				}
				else {
					min = Mathf.Max(min, childMin);
					preferred = Mathf.Max(preferred, childPreferred);
					flexible = Mathf.Max(flexible, childFlexible);
				}
			}
			if (alongRow && rectChildren.Count > 1) {
				min += m_Spacing * (rectChildren.Count - 1);
				preferred += m_Spacing * (rectChildren.Count - 1);
			}
			float pad = axis == 0 ? padding.horizontal : padding.vertical;
			SetLayoutInputForAxis(min + pad, Mathf.Max(min, preferred) + pad, flexible, axis);
		}

		// Below the preferred total every child gets the same share of the way from min to preferred;
		// above it the surplus goes to the flexible children, or with none the row is aligned in the group.
		protected void SetChildrenAlongAxis(int axis, bool isVertical)
		{
			bool control = axis == 0 ? m_ChildControlWidth : m_ChildControlHeight;
			float size = rectTransform.rect.size[axis];
			float alignment = GetAlignmentOnAxis(axis);
			float pad = axis == 0 ? padding.horizontal : padding.vertical;

			if (isVertical != (axis == 1)) {
				float inner = size - pad;
				foreach (RectTransform child in rectChildren) {
					float min, preferred, flexible;
					GetChildSizes(child, axis, out min, out preferred, out flexible);
					float space = Mathf.Clamp(inner, min, flexible > 0 ? size : preferred);
					float start = GetStartOffset(axis, space);
					if (control)
						SetChildAlongAxis(child, axis, start, space);
					else
						SetChildAlongAxis(child, axis, start + (space - child.sizeDelta[axis]) * alignment);
				}
				return;
			}

			float totalMin = GetTotalMinSize(axis);
			float totalPreferred = GetTotalPreferredSize(axis);
			float totalFlexible = GetTotalFlexibleSize(axis);
			float pos = axis == 0 ? padding.left : padding.top;
			float share = totalPreferred > totalMin ? Mathf.Clamp01((size - totalMin) / (totalPreferred - totalMin)) : 1f;
			float perFlexible = 0;
			float surplus = size - totalPreferred;
			if (surplus > 0) {
				if (totalFlexible > 0)
					perFlexible = surplus / totalFlexible;
				else
					pos = GetStartOffset(axis, totalPreferred - pad);
			}
			foreach (RectTransform child in rectChildren) {
				float min, preferred, flexible;
				GetChildSizes(child, axis, out min, out preferred, out flexible);
				float childSize = Mathf.Lerp(min, preferred, share) + flexible * perFlexible;
				if (control)
					SetChildAlongAxis(child, axis, pos, childSize);
				else
					SetChildAlongAxis(child, axis, pos + (childSize - child.sizeDelta[axis]) * alignment);
				pos += childSize + m_Spacing;
			}
		}
	}
}
