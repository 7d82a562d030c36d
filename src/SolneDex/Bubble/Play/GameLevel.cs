/*
 * Holds the hex board of one level. UpdatePlayArea derives the cell size from the play area, and
 * the conversion methods map hex points to positions under the bubbles root and back, measured
 * from the roof row. LoadLevel spawns bubbles through the bubble manager. Bubbles are kept in a
 * linked list with a node index, filled by OnLevelAddBubble and trimmed by OnLevelRemoveBubble. A
 * removal marks the shared GameContext dirty, and Update then finds hanging bubbles and asks for a
 * scroll once hanging is not blocked. Awake creates the context and Start finds the scene objects,
 * so both must run before a level loads.
 */
using System.Collections.Generic;
using SolneDex.Bubble.Play.Event;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// The hex board of the level: its geometry in the play area, the bubbles on it, building it
    /// from the level data, and the hang and scroll checks once bubbles are removed.
    /// </summary>
    public class GameLevel : MonoBehaviour
    {
        // Cells across an even row; odd rows hold one less, shifted half a cell to the right.
        public const int COLUMN_COUNT = 11;

        [SerializeField]
        private bool _roofCanBounce;

        public GameContext m_gameContext { get; private set; }
        public LinkedList<BubbleEntity> m_bubbleLists { get; private set; }
        public RandomColorManager m_randomColorManager { get; private set; }
        public Rect m_playArea { get; private set; }
        public float m_cellWidth { get; private set; }
        public float m_cellRowHeight { get; private set; }
        public float m_bubbleCellRadius { get; private set; }
        public float m_curBubbleScale { get; private set; }
        public int m_roofRowHeight { get; private set; }
        public bool m_roofCanBounce { get { return _roofCanBounce; } }

        internal LevelData m_levelData { get { return LevelData.Instance; } }

        /// <summary>
        /// The six hex directions; NotifyBubbleNeighborAddOrRemove checks the cell one step along
        /// each.
        /// </summary>
        private static readonly HexPoint[] s_neighborDirs = { HexPoint.East, HexPoint.West, HexPoint.NorthEast, HexPoint.NorthWest, HexPoint.SouthEast, HexPoint.SouthWest };

        private GamePlayScene m_playScene;
        private LevelModifyManager m_levelModifyManager;
        /// <summary>
        /// Maps each listed bubble to its list node, so a removal unlinks it without scanning the
        /// list.
        /// </summary>
        private Dictionary<BubbleEntity, LinkedListNode<BubbleEntity>> m_bubbleNodes = new Dictionary<BubbleEntity, LinkedListNode<BubbleEntity>>();

        void Awake()
        {
            m_gameContext = new GameContext();
            m_bubbleLists = new LinkedList<BubbleEntity>();
            m_randomColorManager = new RandomColorManager();
            m_randomColorManager.Init();
            m_levelData.Reset();
            m_levelData.gridList.SetRemoveUnusedHeadRow(true);
            m_levelData.gridList.SetRemoveUnusedTailRow(true);
        }

        void Start()
        {
            m_playScene = GamePlayScene.Instance;
            m_levelModifyManager = this.FindObjectOfTypeInCache<LevelModifyManager>();
        }

        /// <summary>
        /// The cell size follows the width of the play area, so the board fills it.
        /// </summary>
        public void UpdatePlayArea(ref Rect rect)
        {
            // A play area 11 units wide gives cells 1 wide, a radius of 0.5 and rows about 0.866
            // apart, as interlocking hex rows sit sqrt(3)/2 of a cell width apart.
            m_playArea = rect;
            m_cellWidth = rect.width / COLUMN_COUNT;
            m_bubbleCellRadius = m_cellWidth / 2;
            m_cellRowHeight = m_cellWidth * Mathf.Sqrt(3) / 2;
            m_curBubbleScale = m_cellWidth;
            // Published after all sizes are set, so listeners that lay out again read the new
            // geometry.
            CurrentEventManager.Publish(new OnPlayAreaChangedEvent());
        }

        public Vector2 CubicToBubblesObjectPosition(HexPoint p)
        {
            var op = GameUtil.HexPointToOffsetPoint(p);
            // Odd rows shift half a cell right. With xMin 0 and cells 1 wide, column 0 of row 1
            // sits at x = 0.5 + 0.5 = 1.0; y is counted from the roof row, so the roof row lies at
            // y 0.
            float x = m_playArea.xMin + m_bubbleCellRadius + (op.x + (op.y & 1) * 0.5f) * m_cellWidth;
            return new Vector2(x, (op.y - m_roofRowHeight) * m_cellRowHeight);
        }

        public Vector2 CubicToWorldPosition(HexPoint p)
        {
            return m_playScene.m_gameEnv.bubblesObjectTr.TransformPoint(CubicToBubblesObjectPosition(p));
        }

        /// <summary>
        /// The nearest cell centre of the two rows around the point, with the column kept inside
        /// the board.
        /// </summary>
        public HexPoint WorldPositionToCubic(Vector3 position)
        {
            Vector2 local = m_playScene.m_gameEnv.bubblesObjectTr.InverseTransformPoint(position);
            // Only the row the point falls into and the next one can hold the nearest centre, so
            // just those two are tested.
            int row0 = Mathf.FloorToInt(local.y / m_cellRowHeight) + m_roofRowHeight;
            HexPoint result = HexPoint.Zero;
            float best = float.MaxValue;
            for (int row = row0; row <= row0 + 1; row++)
            {
                float fx = (local.x - m_playArea.xMin - m_bubbleCellRadius) / m_cellWidth - (row & 1) * 0.5f;
                // Odd rows hold one cell less, so their last column is 9 instead of 10.
                int x = Mathf.Clamp(Mathf.RoundToInt(fx), 0, COLUMN_COUNT - 1 - (row & 1));
                var p = GameUtil.OffsetPointToHexPoint(x, row);
                float d = (CubicToBubblesObjectPosition(p) - local).sqrMagnitude;
                // With cells 1 wide, roof 0 and local (1.2, 0.9): row 1 rounds to column 0 at
                // (1.0, 0.866), distance squared about 0.041; row 2 rounds 0.7 to column 1 at
                // (1.5, 1.732), about 0.78; row 1 wins. On a tie the first row tested is kept.
                if (d < best)
                {
                    best = d;
                    result = p;
                }
            }
            return result;
        }

        public float RoofBubbleHeightWorld
        {
            get { return RowHeightWorld(m_roofRowHeight); }
        }

        public float TopHeightWorld
        {
            // With no grid rows left, top and bottom fall back to the roof height, so
            // GetLevelHeight then gives 0.
            get { return m_levelData.gridList.RowCount > 0 ? RowHeightWorld(m_levelData.m_topRowHeight) : RoofBubbleHeightWorld; }
        }

        public float BottomBubbleHeightWorld
        {
            get { return m_levelData.gridList.RowCount > 0 ? RowHeightWorld(m_levelData.m_bottomRowHeight) : RoofBubbleHeightWorld; }
        }

        /// <summary>
        /// Height from the roof row down to the bottom row, in world units.
        /// </summary>
        public float GetLevelHeight()
        {
            return RoofBubbleHeightWorld - BottomBubbleHeightWorld;
        }

        private float RowHeightWorld(int row)
        {
            // x is set to 0 and only the world y of the row is returned.
            return m_playScene.m_gameEnv.bubblesObjectTr.TransformPoint(new Vector3(0, (row - m_roofRowHeight) * m_cellRowHeight, 0)).y;
        }

        /// <summary>
        /// Places the bubbles and windmills of the level definition, with its colours mapped to
        /// this play's colours.
        /// </summary>
        public void LoadLevel(LevelItemFullDefinition levelDef)
        {
            // The roof row is set before any bubble is spawned, since cell positions are measured
            // from it.
            m_gameContext.Reset();
            m_roofRowHeight = levelDef.roofPositionY;
            // Colours are set up before the loop asks for mapped colours.
            m_randomColorManager.SetupColorFromFromLevel(levelDef);
            var bubbleManager = m_playScene.m_bubbleMananger;
            foreach (var def in levelDef.bubbleList)
            {
                // A RandomBubble is placed as a regular bubble; its colour goes through the same
                // mapping as the rest.
                var type = def.type == BubbleType.Type.RandomBubble ? BubbleType.Type.RegularBubble : def.type;
                var color = m_randomColorManager.GetMappedColor(def.color);
                bubbleManager.SpawnVisibleBubbleAtGrid(GameUtil.OffsetPointToHexPoint(def.pos), type, color, def.attr);
            }
            if (levelDef.windMillDefinitionList != null)
            {
                foreach (var def in levelDef.windMillDefinitionList)
                {
                    // Each windmill becomes one chained bubble over its brother cells; its chain
                    // points are the listed neighbour cells turned into hex points.
                    bubbleManager.CreateChainedBubble(def.brotherList, BubbleType.Type.WindMillBubble).m_chainPoint = GetChainPoints(def.neighbourChainList);
                }
            }
            // Cleared last, so building the board does not start a hang pass in Update; only a
            // later removal does.
            m_gameContext.m_levelIsDirty = false;
        }

        private List<HexPoint> GetChainPoints(Vector2Int[] points)
        {
            var result = new List<HexPoint>();
            foreach (var p in points)
            {
                result.Add(GameUtil.OffsetPointToHexPoint(p));
            }
            return result;
        }

        public void OnLevelAddBubble(BubbleEntity bubble)
        {
            // The node is kept so OnLevelRemoveBubble can unlink it in constant time.
            m_bubbleNodes[bubble] = m_bubbleLists.AddLast(bubble);
        }

        public void OnLevelRemoveBubble(BubbleEntity bubble)
        {
            LinkedListNode<BubbleEntity> node;
            // A bubble missing from the list is skipped here, but the level is still marked dirty
            // and the target still told.
            if (m_bubbleNodes.TryGetValue(bubble, out node))
            {
                m_bubbleLists.Remove(node);
                m_bubbleNodes.Remove(bubble);
            }
            m_gameContext.m_levelIsDirty = true;
            var target = m_playScene.m_gameMode.m_gameTarget;
            if (target != null)
            {
                target.OnBubbleRemoved(bubble);
            }
        }

        /// <summary>
        /// Tells the controllers of the bubbles around a cell that a neighbour was added or removed.
        /// </summary>
        public void NotifyBubbleNeighborAddOrRemove(BubbleEntity bubble, bool isRemove)
        {
            // A bubble with no grid space has no cells around it, so nobody is told.
            if (bubble.m_gridSpace == null)
            {
                return;
            }
            var neighbors = ListPool<BubbleEntity>.Get();
            foreach (var dir in s_neighborDirs)
            {
                var space = m_levelData.GetItem(bubble.m_gridSpace.m_hexPoint + dir);
                // The neighbour is the bubble of the cell's group head, so the cells of one
                // multi-cell bubble name the same bubble; repeats and the bubble itself are
                // skipped, so each neighbour is told once.
                var neighbor = space != null ? space.m_groupHead.GetBubbleEntity() : null;
                if (neighbor != null && neighbor != bubble && !neighbors.Contains(neighbor))
                {
                    neighbors.Add(neighbor);
                }
            }
            foreach (var neighbor in neighbors)
            {
                neighbor.m_bubbleCtrl.OnNeighborBubbleChanged(neighbor, bubble, isRemove);
            }
            ListPool<BubbleEntity>.Release(neighbors);
        }

        public void DestroyAllBubbles()
        {
            var list = ListPool<BubbleEntity>.Get();
            // The loop runs over a copy, so DestroyBubble may change m_bubbleLists without
            // breaking the enumeration.
            list.AddRange(m_bubbleLists);
            foreach (var bubble in list)
            {
                bubble.DestroyBubble();
            }
            ListPool<BubbleEntity>.Release(list);
            // List, node index and level data are emptied afterwards, whatever the destroy calls
            // left behind.
            m_bubbleLists.Clear();
            m_bubbleNodes.Clear();
            m_levelData.Reset();
        }

        /// <summary>
        /// Once bubbles have left the board and no block holds, the floating ones are dropped and
        /// the level scrolls to its new bottom.
        /// </summary>
        void Update()
        {
            // The modify manager advances its hang and scroll work every frame, before the dirty
            // check.
            m_levelModifyManager.UpdateHang();
            m_levelModifyManager.UpdateLevelScroll();
            if (m_gameContext.m_levelIsDirty && !m_gameContext.IsHangBlocked)
            {
                // The flag is cleared before the hang pass, so a removal during the pass sets it
                // again for a later frame.
                m_gameContext.m_levelIsDirty = false;
                m_playScene.m_bubbleFinder.UpdateHangBubble();
                // The scroll request gets the remaining scroll block time, but never less than
                // 0.1.
                m_levelModifyManager.RequestUpdateLevelScroll(Mathf.Max(0.1f, m_gameContext.ScrollBlockRemaining));
            }
        }
    }
}
