using System.Collections.Generic;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Shows the board bubbles whose rows are inside the play area (they get a graphic and join the
    /// visible list) and hides those above it, as the level scrolls.
    /// </summary>
    public class GridSpaceVisibilityManager : MonoBehaviour
    {
        public LinkedList<GridSpaceContainer> m_visibleGridSpaceUIList { get; private set; }

        /// <summary>
        /// Top row holding bubbles; int.MinValue when the board is empty.
        /// </summary>
        public int m_topSpawnRowHeight { get; private set; }
        /// <summary>
        /// Top row holding bubbles that is shown.
        /// </summary>
        public int m_topVisibleSpawnRowHeight { get; private set; }
        /// <summary>
        /// Highest row inside the play area.
        /// </summary>
        public int m_curTopVisibleHeight { get; private set; }

        private GameLevel m_gameLevel;

        private void Awake()
        {
            m_visibleGridSpaceUIList = new LinkedList<GridSpaceContainer>();
            m_topSpawnRowHeight = m_topVisibleSpawnRowHeight = LevelData.INVALID_HEIGHT;
            m_curTopVisibleHeight = int.MaxValue;
        }

        private void Start()
        {
            m_gameLevel = CachedMonoBehavior<GameLevel>.Instance;
            CurrentEventManager.Subscribe<Event.OnPlayAreaChangedEvent>(OnPlayAreaChanged);
        }

        private void OnDestroy()
        {
            CurrentEventManager.Unsubscribe<Event.OnPlayAreaChangedEvent>(OnPlayAreaChanged);
        }

        private void OnPlayAreaChanged(Event.OnPlayAreaChangedEvent e)
        {
            ForEachGridSpaceUI(ui => ui.UpdateLayout());
        }

        private void LateUpdate()
        {
            UpdateAllVisibility();
        }

        /// <summary>
        /// The shown bubbles spring back to their cells.
        /// </summary>
        private void FixedUpdate()
        {
            GamePlayScene.Instance.m_bubbleMananger.TickBubbleFixedUpdate(Time.fixedDeltaTime);
        }

        private void UpdateHeights()
        {
            var playArea = m_gameLevel.m_playArea;
            m_curTopVisibleHeight = playArea.height > 0f
                ? m_gameLevel.WorldPositionToCubic(new Vector3(playArea.center.x, playArea.yMax, 0f)).Y
                : int.MaxValue;
            m_topSpawnRowHeight = m_gameLevel.m_levelData.m_topRowHeight;
            m_topVisibleSpawnRowHeight = Mathf.Min(m_topSpawnRowHeight, m_curTopVisibleHeight);
        }

        /// <summary>
        /// Shows or hides every board bubble by its rows.
        /// </summary>
        public void UpdateAllVisibility()
        {
            UpdateHeights();
            ForEachGridSpaceUI(ui => UpdateGridSpaceUIVisibility(ui));
        }

        private void ForEachGridSpaceUI(System.Action<GridSpaceContainer> action)
        {
            var first = m_gameLevel.m_levelData.gridList.FirstRow;
            for (var node = first != null ? first.rowNode : null; node != null; node = node.Next)
            {
                var row = node.Value;
                for (var i = row.BufferStart; i < row.BufferEnd; ++i)
                {
                    var space = row.RowData[i];
                    if (space != null && space.m_gridSpaceUI != null)
                    {
                        action(space.m_gridSpaceUI);
                    }
                }
            }
        }

        /// <summary>
        /// forceVisible shows the bubble even above the play area.
        /// </summary>
        public void UpdateGridSpaceUIVisibility(GridSpaceContainer gridSpaceUI, bool forceVisible = false)
        {
            bool visible = forceVisible || gridSpaceUI.m_minHeight <= m_curTopVisibleHeight;
            bool listed = gridSpaceUI.m_visibleListNode.List != null;
            if (visible == listed)
            {
                return;
            }
            if (visible)
            {
                m_visibleGridSpaceUIList.AddLast(gridSpaceUI.m_visibleListNode);
                gridSpaceUI.m_bubbleEntity.CreateBubbleUI();
            }
            else
            {
                RemoveFromVisibleList(gridSpaceUI);
                gridSpaceUI.m_bubbleEntity.RemoveBubbleUI();
            }
        }

        public void RemoveFromVisibleList(GridSpaceContainer gridSpaceUI)
        {
            m_visibleGridSpaceUIList.Remove(gridSpaceUI.m_visibleListNode);
        }
    }
}
