/*
 * Per-cell record for the hex grid. It stores the cell's hex point and keeps the matching offset
 * point in sync. It also holds search markers, the group type and pattern, and a link to the
 * cell's UI container. In a group, one head cell lists its body cells, and each body cell points
 * back to that head.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SolneDex.Bubble.Play {
    public sealed class GridSpaceDef {
        public BubbleGroupType m_groupType;
        public BubbleGroupPatternType m_groupPatternType;

        public int m_lastSearchId;
        public int m_neighborSearchId;

        private HexPoint _hexPoint;
        internal HexPoint m_hexPoint {
            get {
                return _hexPoint;
            }
            // Setting the hex point is the only way m_offsetPoint changes, so the two stay
            // consistent.
            set {
                _hexPoint = value;
                int x, y;
                GameUtil.HexPointToOffsetPoint(_hexPoint.X, _hexPoint.Y, out x, out y);
                m_offsetPoint = new Vector2Int(x, y);
            }
        }

        public Vector2Int m_offsetPoint { get; private set; }

        /// <summary>
        /// A cell with no head link, or linked to itself, is a head, and m_groupHead then returns
        /// the cell itself.
        /// </summary>
        public bool IsGroupHead { get { return _groupHead == null || _groupHead == this; } }

        private GridSpaceDef _groupHead;
        public GridSpaceDef m_groupHead {
            get {
                if (_groupHead == null) { return this; }
                return _groupHead;
            }
            set {
                _groupHead = value;
            }
        }
        public List<GridSpaceDef> m_groupBody { get; private set; }
        public int m_groupBodyCount {
            get {
                return m_groupBody.Count;
            }
        }
        public void AddGroupBody(GridSpaceDef body) {
            // Only a cell that is still its own head can join. A cell already in a group is logged
            // and left unchanged.
            if (!body.IsGroupHead) { Debug.LogError("body has been a group?"); return; }
            body.m_groupHead = this;
            m_groupBody.Add(body);
        }
        /// <summary>
        /// Only the list entry is removed; the body's head link still points at this cell.
        /// </summary>
        public void RemoveGroupBody(GridSpaceDef body) {
            m_groupBody.Remove(body);
        }
        /// <summary>
        /// Resets the cell for reuse. It must run before the body list is used, because the list is
        /// created here.
        /// </summary>
        public void Init() {
            m_groupHead = null;
            if (m_groupBody == null) {
                m_groupBody = new List<GridSpaceDef>();
            } else {
                m_groupBody.Clear();
            }
            m_lastSearchId = 0;
            m_neighborSearchId = 0;

            m_gridSpaceUI = null;
            m_groupType = BubbleGroupType.Single;
            m_groupPatternType = BubbleGroupPatternType.None;
        }
        public GridSpaceContainer m_gridSpaceUI;
    }
}
