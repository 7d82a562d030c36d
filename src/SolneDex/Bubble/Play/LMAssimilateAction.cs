/*
 * Recolors regular bubbles to one target color. It walks the grid rows from the last row toward
 * the first for at most maxRowCount rows, gathers the matching bubbles into a pooled list and
 * recolors them. It then requests a level scroll after 0.5 seconds.
 */
using UnityEngine;
using System;

namespace SolneDex.Bubble.Play {
    public class LMAssimilateAction : LevelModifyAction {
        public BubbleColor.Color m_targetColor;
        public int maxRowCount;

        bool doFindHang = false;

        public LMAssimilateAction() {

        }

        public override string ActionName { get { return this.GetType().Name; } }

        public override void DoAction() {
            var data = this.bubbleGame.m_gameLevel.m_levelData;
            if (data.gridList.RowCount == 0) return;
            var list = ListPool<BubbleEntity>.Get();
            var iter = data.gridList.LastRow.rowNode;
            while (iter != null) {
                // maxRowCount is decremented on the action itself. With 3 rows allowed, the last
                // three rows are scanned and the field ends at 0, so running the same instance
                // again scans nothing.
                if (maxRowCount <= 0) break;
                maxRowCount--;
                var node = iter;
                iter = iter.Previous;
                var row = node.Value;
                for (int i = row.BufferStart; i < row.BufferEnd; ++i) {
                    BubbleEntity entity = row.RowData[i].GetBubbleEntity();
                    if (entity == null) continue;
                    // Only group heads are taken, so each multi-cell group adds one entity to the
                    // list.
                    if (!entity.m_gridSpace.IsGroupHead) continue;
                    if (!entity.m_isAlive) continue;
                    switch (entity.m_bubbleType) {
                        case BubbleType.Type.RegularBubble:
                            break;
                        default:
                            continue;
                    }
                    // Bubbles that already have the target color are skipped.
                    if (entity.m_bubbleColor == m_targetColor) continue;
                    // The Contains check keeps an entity that appears in more than one buffer slot
                    // from being added twice.
                    if (!list.Contains(entity)) {
                        list.Add(entity);
                    }
                }
            }
            for (int i = 0; i < list.Count; i++) {
                var b = list[i];
                switch (b.m_bubbleType) {
                    case BubbleType.Type.RegularBubble:
                        break;
                    default:
                        continue;
                }
                b.ChangeColor(m_targetColor, false);
            }
            list.Clear();
            // The list came from ListPool and is emptied before it is returned.
            ListPool<BubbleEntity>.Release(list);
            levelModifyManager.RequestUpdateLevelScroll(0.5f);
        }

        public static LMAssimilateAction Create() {
            return new LMAssimilateAction();
        }
    }
}
