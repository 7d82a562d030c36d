using System.Collections.Generic;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Pooled holder of one board bubble at its cell: the bubble graphic is its child and the
    /// anchor springs the graphic back to the cell.
    /// </summary>
    public class GridSpaceContainer : MonoBehaviour
    {
        private GameLevel m_gameLevel;

        public Transform m_cachedTr { get; private set; }
        public BubbleAnchor m_bubbleAnchor { get; private set; }
        public BubbleEntity m_bubbleEntity { get; set; }
        public GridSpaceDef m_gridSpace { get; private set; }
        public LinkedListNode<GridSpaceContainer> m_visibleListNode { get; private set; }

        /// <summary>
        /// Local position of the cell under the bubbles root.
        /// </summary>
        public Vector3 m_visualPosition { get; set; }

        /// <summary>
        /// Lowest and highest rows covered by the bubble's cells.
        /// </summary>
        public int m_minHeight { get; private set; }
        public int m_maxHeight { get; private set; }

        private void Awake()
        {
            m_cachedTr = transform;
            m_bubbleAnchor = GetComponent<BubbleAnchor>();
            m_visibleListNode = new LinkedListNode<GridSpaceContainer>(this);
        }

        public void Init(GameLevel gameLevel)
        {
            m_gameLevel = gameLevel;
        }

        public void SetGridSpace(GridSpaceDef gridSpace)
        {
            m_gridSpace = gridSpace;
            UpdatePosition();
            UpdateHeightBounds();
        }

        public void UpdatePosition()
        {
            m_visualPosition = m_gameLevel.CubicToBubblesObjectPosition(m_gridSpace.m_hexPoint);
        }

        /// <summary>
        /// Puts the container and its bubble at the cell again, after the board geometry changed.
        /// </summary>
        public void UpdateLayout()
        {
            UpdatePosition();
            var pos = m_visualPosition;
            pos.z = m_cachedTr.localPosition.z;
            m_cachedTr.localPosition = pos;
            if (m_bubbleEntity.m_bubbleGraphic != null)
            {
                var tr = m_bubbleEntity.m_bubbleGraphic.m_cachedTr;
                tr.localPosition = Vector3.zero;
                tr.localScale = Vector3.one * m_gameLevel.m_curBubbleScale;
                m_bubbleAnchor.m_targetPosition = m_visualPosition;
            }
        }

        public void UpdateHeightBounds()
        {
            m_minHeight = m_maxHeight = m_gridSpace.m_hexPoint.Y;
            foreach (var body in m_gridSpace.m_groupBody)
            {
                m_minHeight = Mathf.Min(m_minHeight, body.m_hexPoint.Y);
                m_maxHeight = Mathf.Max(m_maxHeight, body.m_hexPoint.Y);
            }
        }

        public void SetVisible(bool visible)
        {
            RendererHelper.SetRenderersEnabled(gameObject, visible);
        }

        public void OnRecycle()
        {
            m_bubbleAnchor.m_targetTr = null;
            m_bubbleEntity = null;
            m_gridSpace = null;
            m_cachedTr.localRotation = Quaternion.identity;
        }
    }
}
