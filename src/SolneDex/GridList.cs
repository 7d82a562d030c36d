/*
 * Stores cells in rows keyed by integer Y. Live rows form one unbroken run in a linked list, with
 * Y falling by one from the first row to the last, and a 500-slot buffer finds a row by its Y
 * modulo 500. Rows come from m_rowPool and go back to it when removed. SetCell grows the run to
 * reach y, inserts, then strips empty rows from either end unless a row is the root row or that
 * end's removal is switched off; RemoveCell prunes the same way. A run holds at most 500 rows,
 * since Y values 500 apart share a slot.
 */
using System.Collections.Generic;

namespace SolneDex
{
	/// <summary>
	/// 二维列表
	/// </summary>
	public class GridList<TCell>
	{
		/// <summary>
		/// FirstRowHeight and LastRowHeight report this when the list has no rows.
		/// </summary>
		public const int INVALID_HEIGHT = int.MinValue;
        /// <summary>
        /// Slot WrayHeight(Y) holds the live row with that Y, or null.
        /// </summary>
        private GridListRow<TCell>[] m_buffer;
        private LinkedList<GridListRow<TCell>> m_cellRowsList;
        public int m_bufferHeight { get; private set; }
        /// <summary>
        /// Both are true by default; switching one off keeps empty rows at that end.
        /// </summary>
        private bool _removeUnusedHeadRow;
        private bool _removeUnusedTailRow;

        public GridList()
        {
			m_cellRowsList = new LinkedList<GridListRow<TCell>>();
			m_rowPool = new ObjectPool<GridListRow<TCell>>();

            _removeUnusedHeadRow = true;
            _removeUnusedTailRow = true;
			
			// Gives the buffer 500 slots, which bounds how many rows can be live at once.
			ConfigBuffer(20, 500);
		}

        /// <summary>
        /// 第一行
        /// </summary>
        public GridListRow<TCell> FirstRow {
			get {
				LinkedListNode<GridListRow<TCell>> node = m_cellRowsList.First;
				return node?.Value;
			}
        }

        /// <summary>
        /// 最后一行
        /// </summary>
        public GridListRow<TCell> LastRow {
			get{
				LinkedListNode<GridListRow<TCell>> node = m_cellRowsList.Last;
				return node?.Value;
			}
        }

        public ObjectPool<GridListRow<TCell>> m_rowPool { get; private set; }

        public void SetRemoveUnusedHeadRow(bool remove)
        {
            _removeUnusedHeadRow = remove;
        }

        public void SetRemoveUnusedTailRow(bool remove)
        {
            _removeUnusedTailRow = remove;
        }

		void ConfigBuffer(int w, int h)
		{
			m_buffer = new GridListRow<TCell>[h];
			m_bufferHeight = h;
		}

		/// <summary>
		/// 删除头部未使用的行
		/// </summary>
		public void EnsureUnusedHeadRowDelete()
        {
			// Walks from the first row, returning each empty, non-root row to the pool until it
			// meets a row that has cells or is the root row. Rows past that stopping point stay
			// even when empty.
			LinkedListNode<GridListRow<TCell>> node = m_cellRowsList.First;
			while (node!=null) {
				LinkedListNode<GridListRow<TCell>> nextNode = node;
				// The next node is taken before the current one is removed from the list.
				node = node.Next;
				GridListRow<TCell> row = nextNode.Value;
				if (row.isEmpty () == false || row.IsRootRow)
				{
					break;
				}
				m_buffer [WrayHeight (row.Y)] = null;
				m_cellRowsList.Remove (nextNode);
				row.Reset ();
				m_rowPool.Release (row);
			}
        }
        /// <summary>
        /// 删除脚部未使用的行
        /// </summary>
        public void EnsureUnusedTailRowDelete()
        {
            // Mirrors the head pass, walking backward from the last row.
            LinkedListNode<GridListRow<TCell>> node = m_cellRowsList.Last;
            while (node!=null) {
				LinkedListNode<GridListRow<TCell>> nextNode = node;
				node = node.Previous;                 
				GridListRow<TCell> row = nextNode.Value;
				if (row.isEmpty () == false || row.IsRootRow)
				{
					break;
				}
                m_buffer[WrayHeight(row.Y)] = null;
                m_cellRowsList.Remove(nextNode);
                row.Reset();
				m_rowPool.Release (row);
			}
        }

		public void EnsureUnusedRowDelete()
		{
            if (_removeUnusedHeadRow)
            {
                EnsureUnusedHeadRowDelete();
            }

            if (_removeUnusedTailRow)
            {
                EnsureUnusedTailRowDelete();
            }
        }

		/// <summary>
		/// With 500 slots, y = 503 gives 3, and y = -3 gives ((-3 % 500) + 500) % 500 = 497.
		/// </summary>
		private int WrayHeight(int y)
		{
			if(y>=0) {
				y = y%m_bufferHeight;
			}else {
				y = ((y%m_bufferHeight) + m_bufferHeight) % m_bufferHeight;
			}
			return y;
		}

		private LinkedListNode<GridListRow<TCell>> AppendLast(int y)
		{
			int wrapY = WrayHeight (y);
			// A taken slot means the run already spans 500 rows, so the row is not added and null
			// is returned.
			if(m_buffer[wrapY] !=null) {
                UnityEngine.Debug.LogError("BUG");
				return null;
			}
			var row = m_rowPool.Get();
			if(row.rowNode.List !=null) {
				UnityEngine.Debug.LogError("error");
				return null;
			}
            row.Y = y;
			m_cellRowsList.AddLast (row.rowNode);
            m_buffer[wrapY] = row;
			return row.rowNode;
		}

		private LinkedListNode<GridListRow<TCell>> AppendFirst(int y)
		{
			int wrapY = WrayHeight (y);
			if(m_buffer[wrapY] !=null) {
                UnityEngine.Debug.LogError("BUG");
				return null;
			}
			var row = m_rowPool.Get ();
			if(row.rowNode.List !=null) {
				UnityEngine.Debug.LogError("error");
				return null;
			}
            row.Y = y;
			m_cellRowsList.AddFirst (row.rowNode);
            m_buffer[wrapY] = row;
			return row.rowNode;
		}

		/// <summary>
		/// Adds rows one step at a time from each end until y is covered, or until the next row's
		/// slot is taken. The last row's Y decreases toward y, and the first row's Y increases
		/// toward it.
		/// </summary>
		void EnsureIncludeHeight(int y)
		{
            // An empty list just gets a single row at y.
            if (m_cellRowsList.Count == 0)
            {
                AppendFirst(y);
            }
            else
            {
                while (m_cellRowsList.Last != null)
                {
                    GridListRow<TCell> row = m_cellRowsList.Last.Value;
                    if (row.Y > y)
                    {
                        // Example with 500 slots, a lone row at Y = 0 and y = -600: rows -1 to
                        // -499 fill slots 499 down to 1. Row -500 then maps to slot 0, still held
                        // by row 0, so the loop stops and y stays uncovered.
                        if (AppendLast(row.Y - 1) == null) break;
                    }
                    else
                    {
                        break;
                    }
                }

                while (m_cellRowsList.First != null)
                {
                    GridListRow<TCell> row = m_cellRowsList.First.Value;
                    if (row.Y < y)
                    {
                        if (AppendFirst(row.Y + 1) == null) break;
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }


		
		/// <summary>
		/// the Y of first row
		/// </summary>
		/// <value>The min y.</value>
		public int FirstRowHeight {
			get {
				if (FirstRow == null)
					return INVALID_HEIGHT;
				return FirstRow.Y;
			}
		}

		/// <summary>
		/// the Y of last row
		/// </summary>
		/// <value>The max y.</value>
		public int LastRowHeight {
			get {
				if (LastRow == null)
					return INVALID_HEIGHT;
				return LastRow.Y;
			}
		}

        /// <summary>
        /// 行数
        /// </summary>
        /// <value>The row count.</value>
        public int RowCount {
			get {
				return m_cellRowsList.Count; 
			}
		}

		public bool Replace(int x,int y,TCell cell)
		{
			// A null cell means removal. Otherwise an existing row replaces the cell in place, and
			// a missing row is created through SetCell.
			if (cell == null) {
				return RemoveCell (x, y);
			}
			GridListRow<TCell> row = GetRowAt (y);
			if(row != null) {
				return row.Replace (x,cell);
			}
			return SetCell (x, y, cell);
		}

		public bool SetCell(int x,int y,TCell cell)
		{
			EnsureIncludeHeight (y);
			GridListRow<TCell> row = GetRowAt (y);
			if(row != null) {
				bool success = row.Insert (x, cell);
				// Pruning strips empty rows only from the two ends, so empty rows added between
				// the old run and y remain until they become an end.
				EnsureUnusedRowDelete ();
				return success;
			}
            // Reached when y could not be covered because the buffer slot was taken.
            DebugUtils.assert(false, string.Empty);
			return false;
		}

		public bool RemoveCell(int x,int y)
		{
			// With no row at y, nothing is removed and no pruning runs.
			GridListRow<TCell> row = GetRowAt (y);
			if(row != null) {
				bool success = row.Remove (x);
				EnsureUnusedRowDelete ();
				return success;
			}
			return false;
		}

		public GridListRow<TCell> GetRowAt(int y)
		{
			// For y = 503 while row 3 is live, slot 3 is found, but its Y differs, so null comes
			// back.
			int wrapY = WrayHeight (y);
			if (wrapY >= m_bufferHeight || wrapY < 0)
				return null;
			// A slot holds the row of another height when y wraps onto a live row.
			return m_buffer[wrapY] != null && m_buffer[wrapY].Y == y ? m_buffer[wrapY] : null;
		}

		public TCell GetCell(int x, int y)
		{
			GridListRow<TCell> row = GetRowAt (y);
			if(row !=null) {
				return row [x];
			}
			return default(TCell);
		}

		public bool Contain(int x,int y)
		{
			GridListRow<TCell> row = GetRowAt (y);
			if(row !=null) {
				return row.Contain (x);
			}
			return false;
		}

		public bool ContainHeight(int y)
		{
			GridListRow<TCell> row = GetRowAt (y);
			if(row !=null) {
				return true;
			}
			return false;
		}

		public int GetCellCount(int y)
		{
			GridListRow<TCell> row = GetRowAt (y);
			if(row !=null) {
				return row.Count;
			}
			// Returns -1 for a missing row, as distinct from a row with zero cells.
			return -1;
		}

		public virtual void Reset()
		{
			if (m_buffer == null)
				return;
			// Returns every row to the pool and empties the list; the pruning switches and the
			// pool itself are kept.
			LinkedListNode<GridListRow<TCell>> node = m_cellRowsList.First;
			while (node!=null) {
				LinkedListNode<GridListRow<TCell>> nextNode = node;
				node = node.Next;                 
				GridListRow<TCell> row = nextNode.Value;
				m_buffer[WrayHeight (row.Y)] = null;
				row.Reset ();
				m_rowPool.Release (row);
			}
			m_cellRowsList.Clear ();
		}
	}
}
