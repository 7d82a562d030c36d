/*
 * Wraps a LevelRowData as a row of cells indexed by x from 0 up to getMaxSize, where a null cell
 * means empty. The row owns the LinkedListNode created with it, so it can be linked into a list of
 * rows without a new node. Reset clears the cells and returns Y and IsRootRow to their defaults.
 */
using System.Collections.Generic;

namespace SolneDex
{
    /// <summary>
    /// One row of a GridList: the cells by x in a fixed-width LevelRowData, and the list node that
    /// links the row to its neighbours.
    /// </summary>
    public class GridListRow<TCell>
    {
        public int Y { get; set; }
        public bool IsRootRow { get; set; }
        public LevelRowData<TCell> RowData { get; private set; }
        public LinkedListNode<GridListRow<TCell>> rowNode { get; private set; }

        public GridListRow()
        {
            RowData = new LevelRowData<TCell>();
            rowNode = new LinkedListNode<GridListRow<TCell>>(this);
        }

        public int BufferStart
        {
            get { return 0; }
        }

        public int BufferEnd
        {
            get { return RowData.getMaxSize(); }
        }

        public int Count
        {
            get { return RowData.Count; }
        }

        public TCell this[int x]
        {
            get { return RowData[x]; }
        }

        public bool isEmpty()
        {
            return RowData.Count == 0;
        }

        public void Reset()
        {
            RowData.clearData();
            Y = 0;
            IsRootRow = false;
        }

        /// <summary>
        /// Fails on a cell outside the row or one already taken.
        /// </summary>
        public bool Insert(int x, TCell cell)
        {
            // For x = -1 or x = getMaxSize() the cell is never read; unlike Replace, a taken cell
            // is kept.
            if (!IsInRow(x) || RowData[x] != null)
            {
                return false;
            }
            RowData[x] = cell;
            return true;
        }

        public bool Replace(int x, TCell cell)
        {
            if (!IsInRow(x))
            {
                return false;
            }
            // Overwrites whatever is there; writing null empties the cell.
            RowData[x] = cell;
            return true;
        }

        public bool Remove(int x)
        {
            if (!Contain(x))
            {
                return false;
            }
            // Writes default, which is null for reference cells, so Contain then returns false.
            RowData[x] = default(TCell);
            return true;
        }

        public bool Contain(int x)
        {
            return IsInRow(x) && RowData[x] != null;
        }

        private bool IsInRow(int x)
        {
            return x >= 0 && x < RowData.getMaxSize();
        }
    }
}
