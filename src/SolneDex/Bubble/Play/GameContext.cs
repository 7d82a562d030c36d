using System;
using System.Collections.Generic;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// State of one play of a level and the board events the animations listen to. The events
    /// are plain delegates so the bubble controllers can raise them.
    /// </summary>
    public class GameContext
    {
        public Action<BubbleEntity> m_onTriggerAwardBubbleEvent;
        public Action<BubbleEntity> m_onWindmillMoveEvent;
        public Action<BubbleEntity, List<BubbleEntity>> m_onMatchBubbleEvent;
        public Action<BubbleEntity, List<BubbleEntity>> m_onExplosionBubblesEvent;
        public Action<BubbleEntity, List<BubbleEntity>> m_onLightBubblesEvent;
        public Action<BubbleEntity, List<BubbleEntity>> m_onTriggerLavaBubbleEvent;
        public Action<BubbleEntity, List<BubbleEntity>> m_onColorRemoveEvent;

        public List<BubbleEntity> m_shootingBubbleList = new List<BubbleEntity>();
        public List<BubbleType.Type> m_shootHistory = new List<BubbleType.Type>();
        public int m_userReplenishmentCount;
        public int m_windmillMovingCount;
        public bool m_levelIsDirty;

        private float m_hangBlockEndTime;
        private float m_scrollBlockEndTime;

        public bool IsHangBlocked
        {
            get { return Time.time < m_hangBlockEndTime || m_windmillMovingCount > 0; }
        }

        public float ScrollBlockRemaining
        {
            get { return Mathf.Max(0, m_scrollBlockEndTime - Time.time); }
        }

        /// <summary>
        /// The hang check waits until the longest block asked for has passed.
        /// </summary>
        public void BlockHang(float seconds)
        {
            m_hangBlockEndTime = Mathf.Max(m_hangBlockEndTime, Time.time + seconds);
        }

        public void BlockScroll(float seconds)
        {
            m_scrollBlockEndTime = Mathf.Max(m_scrollBlockEndTime, Time.time + seconds);
        }

        public void Reset()
        {
            m_shootingBubbleList.Clear();
            m_shootHistory.Clear();
            m_userReplenishmentCount = 0;
            m_windmillMovingCount = 0;
            m_levelIsDirty = false;
            m_hangBlockEndTime = 0;
            m_scrollBlockEndTime = 0;
        }
    }
}
