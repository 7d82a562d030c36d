/*
 * Lazily created shared grid of GridSpaceDef cells backed by a GridList, addressed either by
 * offset coordinates or by hex points that GameUtil converts to offsets. Public add, replace,
 * remove and swap calls funnel into the protected AddGrid, ReplaceGrid and RemoveGrid, which pass
 * the GridList's success result back up. Row bounds come straight from the GridList.
 */
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    internal class LevelData
    {
        public const int INVALID_HEIGHT = int.MinValue;


        private static LevelData _instance;

        protected GridList<GridSpaceDef> m_listData;

        public LevelData()
        {
            m_listData = new GridList<GridSpaceDef>();
        }

        public static LevelData Instance
        {
            get
            {
                // Created on first access; Reset empties the grid but keeps the same instance.
                if (_instance == null) _instance = new LevelData();
                return _instance;
            }
        }


        public bool AttachItemToGrid(GridSpaceDef item, HexPoint hexpoint)
        {
            return AddGrid(hexpoint, item);
        }


        public GridSpaceDef GetItem(int offsetX, int offsetY)
        {
            // Reads by offset coordinates, with no hex conversion.
            return m_listData.GetCell(offsetX, offsetY);
        }

        public GridSpaceDef GetItem(HexPoint p)
        {
            var op = GameUtil.HexPointToOffsetPoint(p);
            return m_listData.GetCell(op.x, op.y);
        }

        /// <summary>
        ///     Remove item at specified position
        /// </summary>
        /// <returns>true - if exist item at the positon, false - if the position doesn't have any item</returns>
        public bool RemoveItem(int x, int y)
        {
            // Converts offset to hex and back through RemoveItem(HexPoint), which logs and returns
            // false for an empty cell.
            HexPoint point = GameUtil.OffsetPointToHexPoint(x, y);
            return RemoveItem(point);
        }

        public bool RemoveItem(HexPoint hexpoint)
        {
            var item = GetItem(hexpoint);
            if (item == null)
            {
                Debug.LogError("Remove not existed item");
                return false;
            }

            return RemoveItem(item);
        }

        public bool RemoveItem(GridSpaceDef item)
        {
            // Removal uses the offset stored on the item, not a position passed in.
            var result = RemoveGrid(item.m_offsetPoint);
            if (!result)
            {
                Debug.LogError("RemoveGrid fail");
                return false;
            }

            return true;
        }


        public void SwitchItem(HexPoint left, HexPoint right)
        {
            // Both items are read before any change, so neither move sees the other's result. If
            // both are present, each cell is replaced with the other item. If only one is present,
            // it is added to the empty cell and removed from its old one only when the add
            // succeeded.
            var leftItem = GetItem(left);
            var rightItem = GetItem(right);
            if (rightItem != null && leftItem != null)
                ReplaceGrid(right, leftItem);
            else if (leftItem != null && AddGrid(right, leftItem))
                RemoveGrid(left);
            if (leftItem != null && rightItem != null)
                ReplaceGrid(left, rightItem);
            else if (rightItem != null && AddGrid(left, rightItem))
                RemoveGrid(right);
        }


        public bool ReplaceItem(HexPoint p, GridSpaceDef item)
        {
            return ReplaceGrid(p, item);
        }


        /// <summary>
        /// Row count and the first and last row heights are read directly from the GridList.
        /// </summary>
        public int m_height => m_listData.RowCount;
        public GridList<GridSpaceDef> gridList => m_listData;


        public bool IsHeightValid(int y)
        {
            return m_listData.ContainHeight(y);
        }

        public int m_topRowHeight => m_listData.FirstRowHeight;

        public int m_bottomRowHeight => m_listData.LastRowHeight;


        protected bool AddGrid(HexPoint point, GridSpaceDef v)
        {
            var op = GameUtil.HexPointToOffsetPoint(point);
            return AddGrid(op, v);
        }

        protected bool AddGrid(Vector2Int offset, GridSpaceDef v)
        {
            return m_listData.SetCell(offset.x, offset.y, v);
        }

        protected bool ReplaceGrid(HexPoint point, GridSpaceDef v)
        {
            var op = GameUtil.HexPointToOffsetPoint(point);
            return ReplaceGrid(op, v);
        }

        protected bool ReplaceGrid(Vector2Int offset, GridSpaceDef v)
        {
            return m_listData.Replace(offset.x, offset.y, v);
        }

        protected bool RemoveGrid(HexPoint point)
        {
            var op = GameUtil.HexPointToOffsetPoint(point);
            return RemoveGrid(op);
        }

        protected bool RemoveGrid(Vector2Int offset)
        {
            return m_listData.RemoveCell(offset.x, offset.y);
        }

        public virtual void Reset()
        {
            gridList.Reset();
        }
    }
}
