// Stand-in for UnityEngine.UI.GridLayoutGroup: equal cells filled row by row from the upper left, the block aligned in the group.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>
	/// Unity's grid adds startCorner and startAxis settings and public properties for cell size,
	/// spacing and constraint. This stub has none of them, so only the serialized values can change
	/// the grid.
	/// </summary>
	public class GridLayoutGroup : LayoutGroup
	{
		public enum Constraint
		{
			Flexible = 0,
			FixedColumnCount = 1,
			FixedRowCount = 2
		}

		[SerializeField] protected Vector2 m_CellSize = new Vector2(100, 100);
		[SerializeField] protected Vector2 m_Spacing = Vector2.zero;
		[SerializeField] protected Constraint m_Constraint = Constraint.Flexible;
		[SerializeField] protected int m_ConstraintCount = 2;

		public override void CalculateLayoutInputHorizontal()
		{
			base.CalculateLayoutInputHorizontal();
			int count = rectChildren.Count;
			int minColumns = 1, preferredColumns;
			if (m_Constraint == Constraint.FixedColumnCount)
				minColumns = preferredColumns = m_ConstraintCount;
			else if (m_Constraint == Constraint.FixedRowCount)
				minColumns = preferredColumns = Mathf.CeilToInt(count / (float)m_ConstraintCount);
			else
				preferredColumns = Mathf.CeilToInt(Mathf.Sqrt(count));
			SetLayoutInputForAxis(Extent(0, minColumns), Extent(0, preferredColumns), -1, 0);
		}

		public override void CalculateLayoutInputVertical()
		{
			int rows = Mathf.CeilToInt(rectChildren.Count / (float)ColumnCount());
			SetLayoutInputForAxis(Extent(1, rows), Extent(1, rows), -1, 1);
		}

		public override void SetLayoutHorizontal() { SetCellsAlongAxis(0); }
		public override void SetLayoutVertical() { SetCellsAlongAxis(1); }

		// Padding plus n cells and the spacing between them.
		private float Extent(int axis, int cells)
		{
			float pad = axis == 0 ? padding.horizontal : padding.vertical;
			return pad + cells * m_CellSize[axis] + Mathf.Max(0, cells - 1) * m_Spacing[axis];
		}

		// A flexible grid fits as many columns as the width takes.
		private int ColumnCount()
		{
			int count = rectChildren.Count;
			int columns;
			if (m_Constraint == Constraint.FixedColumnCount)
				columns = m_ConstraintCount;
			else if (m_Constraint == Constraint.FixedRowCount)
				columns = Mathf.CeilToInt(count / (float)m_ConstraintCount);
			else
				columns = Mathf.FloorToInt((rectTransform.rect.width - padding.horizontal + m_Spacing.x + 0.001f) / (m_CellSize.x + m_Spacing.x));
			return Mathf.Clamp(columns, 1, Mathf.Max(1, count));
		}

		private void SetCellsAlongAxis(int axis)
		{
			int columns = ColumnCount();
			int cells = axis == 0 ? columns : Mathf.CeilToInt(rectChildren.Count / (float)columns);
			float pad = axis == 0 ? padding.horizontal : padding.vertical;
			float start = GetStartOffset(axis, Extent(axis, cells) - pad);
			float step = m_CellSize[axis] + m_Spacing[axis];
			for (int i = 0; i < rectChildren.Count; i++) {
				int index = axis == 0 ? i % columns : i / columns;
				SetChildAlongAxis(rectChildren[i], axis, start + index * step, m_CellSize[axis]);
			}
		}
	}
}
