/*
 * Layout element whose minimum and preferred size match the bounding box of its direct
 * RectTransform children. Each child's box comes from its anchored position, rect size and pivot.
 * Width and height are computed in separate passes, as the layout system requests them.
 */
using UnityEngine;
using UnityEngine.UI;

public class WrapChildrenElement : LayoutElement {
    public override void CalculateLayoutInputHorizontal() {
		float minX = float.MaxValue;
		float maxX = float.MinValue;
		foreach (var child in transform) {
            var childRectTransform = child as RectTransform;
            if (childRectTransform == null)
                continue;

            // Left edge is the anchored x minus the width times the pivot. For example, x 50,
            // width 100 and pivot 0.5 span 0 to 100.
            var leftSideX = childRectTransform.anchoredPosition.x - childRectTransform.rect.size.x * childRectTransform.pivot.x;
            var rightSideX = leftSideX + childRectTransform.rect.size.x;
			if (minX > leftSideX) minX = leftSideX;
			if (maxX < rightSideX) maxX = rightSideX;
        }

        // Minimum and preferred width are both the full span, so a parent layout gives this
        // element at least the children's extent.
        minWidth = preferredWidth = maxX - minX;
    }

    public override void CalculateLayoutInputVertical() {
		float maxY = float.MinValue;
		float minY = float.MaxValue;
		foreach (var child in transform) {
            var childRectTransform = child as RectTransform;
            if (childRectTransform == null)
                continue;

            // The same pivot-based bound on the Y axis.
            var bottomSideY = childRectTransform.anchoredPosition.y - childRectTransform.rect.size.y * childRectTransform.pivot.y;
            var topSideY = bottomSideY + childRectTransform.rect.size.y;
			if (minY > bottomSideY) minY = bottomSideY;
			if (maxY < topSideY) maxY = topSideY;
        }

        minHeight = preferredHeight = maxY - minY;
    }
}
