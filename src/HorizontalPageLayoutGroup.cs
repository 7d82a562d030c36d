/*
 * Lays out the PageViewItem children in a horizontal row, one full-parent-sized page per slot, and
 * resizes its own RectTransform to hold them all. During the horizontal input pass it drops and
 * deactivates children without a PageViewItem. It then writes the parent's rect size into every
 * remaining page's min and preferred sizes before the base class sums them along X. In the set
 * passes it drives its own sizeDelta to that summed preferred size, then positions the children.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// 版面视图的Layout
/// </summary>
public class HorizontalPageLayoutGroup : HorizontalOrVerticalLayoutGroup {
	#region Public variables

	#endregion

	#region Private variables

	#endregion

	#region Public methods
	/// <summary>
	/// Calculates the layout input horizontal.
	/// </summary>
	public override void CalculateLayoutInputHorizontal() {
		// The base call rebuilds rectChildren. Stripping and page sizing must follow it and must
		// run before CalcAlongAxis, so the totals are computed from page-only children with their
		// new sizes.
		base.CalculateLayoutInputHorizontal();
		StripNotPageViewItem();
		CalculateLayoutInputHorizontalPage();
		CalcAlongAxis(0, false);
	}

	/// <summary>
	/// Calculates the layout input vertical.
	/// </summary>
	public override void CalculateLayoutInputVertical() {
		CalcAlongAxis(1, false);
	}

	/// <summary>
	/// Sets the layout horizontal.
	/// </summary>
	public override void SetLayoutHorizontal() {
		HandleSelfFittingAlongAxis(0);
		SetChildrenAlongAxis(0, false);
	}

	/// <summary>
	/// Sets the layout vertical.
	/// </summary>
	public override void SetLayoutVertical() {
		HandleSelfFittingAlongAxis(1);
		SetChildrenAlongAxis(1, false);
	}
	#endregion

	#region Private methods

	/// <summary>
	/// Reads the parent of this transform, so the group must sit under a RectTransform parent. For
	/// example, a 800x600 parent gives every page min and preferred sizes of 800x600.
	/// </summary>
	private void CalculateLayoutInputHorizontalPage() {
		// 首先获得Parent的size
		RectTransform parent = transform.parent.GetComponent<RectTransform>();
		Vector2 parentSize = parent.rect.size;
		for (int i = 0; i < rectChildren.Count; i++) {
			RectTransform child = rectChildren[i];
			PageViewItem pageItem = child.GetComponent<PageViewItem>();
			// 设置page宽高
			pageItem.preferredWidth = parentSize.x;
			pageItem.preferredHeight = parentSize.y;
			pageItem.minWidth = parentSize.x;
			pageItem.minHeight = parentSize.y;
		}

	}

	/// <summary>
	/// 过滤掉非Page的元素
	/// </summary>
	private void StripNotPageViewItem() {
		// 首先抽离match不到的List
		List<RectTransform> removeList = new List<RectTransform>();
		// Collects the children first and removes them afterwards, so rectChildren is not modified
		// while it is being enumerated.
		foreach (RectTransform child in rectChildren) {
			if (child.GetComponent<PageViewItem>() == null) {
				removeList.Add(child);
			}
		}
		// 然后从可操作list中毕业不可操作的List
		foreach (RectTransform removeItem in removeList) {
			rectChildren.Remove(removeItem);
			// Removed children are also deactivated, so they stay hidden even though the group no
			// longer positions them.
			removeItem.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// 从rect_Transform中驱动尺寸
	/// </summary>
	/// <param name="axis">0->X、1->Y</param>
	private void HandleSelfFittingAlongAxis(int axis) {
		// Registering with m_Tracker marks sizeDelta on this axis as driven by the layout, so the
		// Inspector does not treat it as freely editable.
		m_Tracker.Add(this, rectTransform,
			axis == 0 ? DrivenTransformProperties.SizeDeltaX : DrivenTransformProperties.SizeDeltaY);

		// The preferred size is the value CalcAlongAxis produced. With three 800-wide pages, no
		// padding and no spacing, the content becomes 2400 wide.
		rectTransform.SetSizeWithCurrentAnchors(
			(RectTransform.Axis)axis, LayoutUtility.GetPreferredSize(rectTransform, axis));
	}

	protected override void OnRectTransformDimensionsChange() {
		base.OnRectTransformDimensionsChange();
		
	}
	#endregion
}
