/*
 * Searches the board row by row through LevelData, treating every cell of a pattern body as its
 * head's bubble. Each search increments m_searchId and stamps it on the cells it visits through
 * m_lastSearchId, so a bubble is collected or expanded at most once per search without a separate
 * visited set. Match and hang searches are breadth-first fills over GetNeighborBubbles, while
 * range, row and lava searches filter the full list from GetAllBubbles. Every list taken from
 * ListPool is released before the method returns.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Searches on the board: neighbours, colour matches, bubbles no longer hanging from the roof,
    /// and the targets of the special bubbles. Bubbles pending destroy neither match nor hold.
    /// </summary>
    public class BubbleFinder : MonoBehaviour
    {
        /// <summary>
        /// The six neighbour offsets of a hex cell.
        /// </summary>
        private static readonly HexPoint[] s_directions =
        {
            HexPoint.East, HexPoint.West, HexPoint.NorthEast, HexPoint.NorthWest, HexPoint.SouthEast, HexPoint.SouthWest,
        };

        /// <summary>
        /// Rows above the roof that the hang search also covers; bubbles higher up are left alone.
        /// </summary>
        public int m_searchTopOffset { get; set; }

        /// <summary>
        /// The stamp counter shared by all searches; a fresh value never equals a stamp left by an
        /// earlier search.
        /// </summary>
        private int m_searchId;

        private LevelData m_levelData
        {
            get { return GamePlayScene.Instance.m_gameLevel.m_levelData; }
        }

        private static bool IsUsable(BubbleEntity b)
        {
            // Only these bubbles are matched, collected or counted as holding others up.
            return b != null && b.m_isAlive && b.m_isAttachedToGrid && !b.m_isPendingDestroy;
        }

        /// <summary>
        /// The bubble on a cell; a cell of a pattern body belongs to its head's bubble.
        /// </summary>
        private static BubbleEntity GetEntity(GridSpaceDef space)
        {
            if (space == null)
            {
                return null;
            }
            // Maps a multi-cell pattern bubble to one entity, whichever of its cells is looked up.
            return space.m_groupType == BubbleGroupType.Group_Pattern ? space.m_groupHead.GetBubbleEntity() : space.GetBubbleEntity();
        }

        private void GetAllBubbles(List<BubbleEntity> result)
        {
            var first = m_levelData.gridList.FirstRow;
            // Rows form a linked list that starts at the first row's node.
            for (var node = first != null ? first.rowNode : null; node != null; node = node.Next)
            {
                var row = node.Value;
                for (var i = row.BufferStart; i < row.BufferEnd; ++i)
                {
                    var b = GetEntity(row.RowData[i]);
                    // A pattern bubble is reached from each of its cells, and the stamp keeps it
                    // from being added twice. The caller must increment m_searchId just before
                    // calling, or stamps from the last search would hide bubbles.
                    if (IsUsable(b) && b.m_gridSpace.m_lastSearchId != m_searchId)
                    {
                        b.m_gridSpace.m_lastSearchId = m_searchId;
                        result.Add(b);
                    }
                }
            }
        }

        public void GetNeighborBubbles(BubbleEntity bubble, List<BubbleEntity> result)
        {
            var space = bubble.m_gridSpace;
            AddNeighbors(bubble, space, result);
            // For a pattern bubble, the neighbours of each body cell are added too, so its whole
            // outline counts.
            if (space.m_groupType == BubbleGroupType.Group_Pattern)
            {
                foreach (var body in space.m_groupBody)
                {
                    AddNeighbors(bubble, body, result);
                }
            }
        }

        private void AddNeighbors(BubbleEntity bubble, GridSpaceDef space, List<BubbleEntity> result)
        {
            foreach (var dir in s_directions)
            {
                var b = GetEntity(m_levelData.GetItem(space.m_hexPoint + dir));
                // Adds any bubble, usable or not, leaving out the bubble itself and duplicates;
                // callers filter with IsUsable.
                if (b != null && b != bubble && !result.Contains(b))
                {
                    result.Add(b);
                }
            }
        }

        /// <summary>
        /// The bubble and every regular bubble of the colour linked to it, each with its step
        /// count from the bubble in m_matchDepth.
        /// </summary>
        public void FindMatchBubbles(BubbleEntity start, BubbleColor.Color color, List<BubbleEntity> result)
        {
            // The start is stamped first so that no neighbour's search adds it back.
            var id = ++m_searchId;
            var neighbors = ListPool<BubbleEntity>.Get();
            start.m_matchDepth = 0;
            start.m_gridSpace.m_lastSearchId = id;
            result.Add(start);
            // The result grows while it is read, so each added bubble is expanded in turn, breadth
            // first, and m_matchDepth is the shortest step count: start 0, its neighbours 1,
            // theirs 2.
            for (var i = 0; i < result.Count; ++i)
            {
                var b = result[i];
                GetNeighborBubbles(b, neighbors);
                foreach (var n in neighbors)
                {
                    // Only regular bubbles of the colour join; the start itself need not be
                    // regular or of that colour.
                    if (IsUsable(n) && n.m_bubbleType == BubbleType.Type.RegularBubble && n.m_bubbleColor == color
                        && n.m_gridSpace.m_lastSearchId != id)
                    {
                        n.m_gridSpace.m_lastSearchId = id;
                        n.m_matchDepth = b.m_matchDepth + 1;
                        result.Add(n);
                    }
                }
                neighbors.Clear();
            }
            ListPool<BubbleEntity>.Release(neighbors);
        }

        /// <summary>
        /// The neighbour colour that makes the largest group, for a rainbow bubble.
        /// </summary>
        public BubbleColor.Color FindBestMatchColor(BubbleEntity bubble, List<BubbleEntity> neighbors)
        {
            // Stays None when no neighbour is a usable regular bubble; on a tie the first colour
            // found wins, since only a strictly larger count replaces it.
            var best = BubbleColor.Color.None;
            var bestCount = 0;
            var list = ListPool<BubbleEntity>.Get();
            foreach (var n in neighbors)
            {
                if (!IsUsable(n) || n.m_bubbleType != BubbleType.Type.RegularBubble)
                {
                    continue;
                }
                // The count includes the rainbow bubble itself: with a red group of 3 and a blue
                // group of 5 next to it, the counts are 4 and 6, so blue wins.
                FindMatchBubbles(bubble, n.m_bubbleColor, list);
                if (list.Count > bestCount)
                {
                    bestCount = list.Count;
                    best = n.m_bubbleColor;
                }
                list.Clear();
            }
            ListPool<BubbleEntity>.Release(list);
            return best;
        }

        /// <summary>
        /// Drops every bubble of the searched rows no longer linked to the roof row. Returns true when
        /// some bubble started to fall.
        /// </summary>
        public bool UpdateHangBubble()
        {
            if (m_levelData.gridList.RowCount == 0)
            {
                return false;
            }
            var holdHeight = GamePlayScene.Instance.m_gameLevel.m_roofRowHeight;
            var all = ListPool<BubbleEntity>.Get();
            // This first id only serves to collect each bubble once.
            ++m_searchId;
            GetAllBubbles(all);
            // Bubbles whose lowest row lies past the roof height plus m_searchTopOffset are never
            // dropped by this pass.
            all.RemoveAll(b => b.m_gridSpaceUI.m_minHeight > holdHeight + m_searchTopOffset);

            // A second id, so the stamps from collecting no longer count and the stamp now means
            // held.
            var id = ++m_searchId;
            var held = ListPool<BubbleEntity>.Get();
            foreach (var b in all)
            {
                // The seeds are the bubbles that reach the roof row.
                if (b.m_gridSpaceUI.m_maxHeight >= holdHeight)
                {
                    b.m_gridSpace.m_lastSearchId = id;
                    held.Add(b);
                }
            }
            var neighbors = ListPool<BubbleEntity>.Get();
            // The held list grows while it is read, spreading the hold to every usable bubble
            // linked to a seed.
            for (var i = 0; i < held.Count; ++i)
            {
                GetNeighborBubbles(held[i], neighbors);
                foreach (var n in neighbors)
                {
                    if (IsUsable(n) && n.m_gridSpace.m_lastSearchId != id)
                    {
                        n.m_gridSpace.m_lastSearchId = id;
                        held.Add(n);
                    }
                }
                neighbors.Clear();
            }
            var hang = ListPool<BubbleEntity>.Get();
            foreach (var b in all)
            {
                // A bubble the spread never reached has lost its hold.
                if (b.m_gridSpace != null && b.m_gridSpace.m_lastSearchId != id)
                {
                    hang.Add(b);
                }
            }
            // Dropping starts only after the search ends, so bubbles leaving the board cannot
            // change which cells were reached.
            foreach (var b in hang)
            {
                b.OnBubbleHang();
            }
            var result = hang.Count > 0;
            ListPool<BubbleEntity>.Release(hang);
            ListPool<BubbleEntity>.Release(neighbors);
            ListPool<BubbleEntity>.Release(held);
            ListPool<BubbleEntity>.Release(all);
            return result;
        }

        private static int HexDistance(HexPoint a, HexPoint b)
        {
            int dx = a.X - b.X, dy = a.Y - b.Y;
            // Hex distance on two axes, with the third taken as minus their sum: from (0,0) to
            // (2,-1), dx=2, dy=-1, dx+dy=1, giving (2+1+1)/2 = 2.
            return (Mathf.Abs(dx) + Mathf.Abs(dy) + Mathf.Abs(dx + dy)) / 2;
        }

        /// <summary>
        /// The bubbles a lava bubble burns: up to maxCount of the nearest bubbles lava can destroy,
        /// leaving out the excluded ones and, if asked, those not shown.
        /// </summary>
        public void FindBubbleCanbeLava(BubbleEntity lava, List<BubbleEntity> excludeList, List<BubbleEntity> result, int maxCount, bool onlyVisible)
        {
            // A lava bubble that is not on the grid uses the cell under its world position.
            var origin = lava.m_isAttachedToGrid ? lava.m_gridSpace.m_hexPoint
                : GamePlayScene.Instance.m_gameLevel.WorldPositionToCubic(lava.GetRootTransform().position);
            var all = ListPool<BubbleEntity>.Get();
            ++m_searchId;
            GetAllBubbles(all);
            foreach (var b in all)
            {
                if (b != lava && BubbleUtility.IsBubbleCanbeDestroyByLavaBubble(b.m_bubbleType)
                    && (excludeList == null || !excludeList.Contains(b)) && (!onlyVisible || b.IsAttachedAndVisible))
                {
                    result.Add(b);
                }
            }
            // Nearest first; List.Sort is not stable, so the order among bubbles at equal distance
            // is not fixed.
            result.Sort((a, b) => HexDistance(a.m_gridSpace.m_hexPoint, origin).CompareTo(HexDistance(b.m_gridSpace.m_hexPoint, origin)));
            // With 7 candidates and a maxCount of 3, only the nearest three stay.
            if (result.Count > maxCount)
            {
                result.RemoveRange(maxCount, result.Count - maxCount);
            }
            ListPool<BubbleEntity>.Release(all);
        }

        /// <summary>
        /// Bubbles within range cells of any cell of the bubble, for a bomb.
        /// </summary>
        public void FindBubblesInRange(BubbleEntity center, int range, List<BubbleEntity> result)
        {
            var cells = ListPool<GridSpaceDef>.Get();
            cells.Add(center.m_gridSpace);
            // Distance is measured from each cell of the bubble, so a multi-cell bubble's blast
            // follows its shape.
            cells.AddRange(center.m_gridSpace.m_groupBody);
            var all = ListPool<BubbleEntity>.Get();
            ++m_searchId;
            GetAllBubbles(all);
            foreach (var b in all)
            {
                if (b == center)
                {
                    continue;
                }
                foreach (var c in cells)
                {
                    if (HexDistance(b.m_gridSpace.m_hexPoint, c.m_hexPoint) <= range)
                    {
                        result.Add(b);
                        // Stops at the first cell in range, so a bubble close to several cells is
                        // added once.
                        break;
                    }
                }
            }
            ListPool<BubbleEntity>.Release(all);
            ListPool<GridSpaceDef>.Release(cells);
        }

        /// <summary>
        /// Bubbles on the bubble's row, for a lightning bubble.
        /// </summary>
        public void FindRowBubbles(BubbleEntity bubble, List<BubbleEntity> result)
        {
            var y = bubble.m_gridSpace.m_hexPoint.Y;
            var all = ListPool<BubbleEntity>.Get();
            ++m_searchId;
            GetAllBubbles(all);
            foreach (var b in all)
            {
                // A bubble is hit when its span from m_minHeight to m_maxHeight covers the row, so
                // a tall pattern bubble crossing it counts.
                if (b != bubble && b.m_gridSpaceUI.m_minHeight <= y && b.m_gridSpaceUI.m_maxHeight >= y)
                {
                    result.Add(b);
                }
            }
            ListPool<BubbleEntity>.Release(all);
        }
    }
}
