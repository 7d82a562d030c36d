using System;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// What the level asks for and how far the player is: the level's target type and count,
    /// raised by one per collected target.
    /// </summary>
    public class BaseGameTarget : MonoBehaviour
    {
        public event Action<int> m_onCurCollectionCountChangeEvent;
        public event Action<int> m_onMaxCollectionCountChangeEvent;

        public TargetType m_type { get; protected set; }
        public int m_curCollectionCount { get; private set; }
        public int m_maxCollectionCount { get; private set; }

        public bool IsComplete
        {
            get { return m_curCollectionCount >= m_maxCollectionCount; }
        }

        public virtual void SetupTarget()
        {
            var levelDef = this.FindObjectOfTypeInCache<PlaySceneSettings>().levelDefinition;
            m_type = levelDef.m_targetType;
            m_curCollectionCount = 0;
            m_maxCollectionCount = levelDef.targetCount;
            // Told first, so the target's widget has subscribed before the counts are sent.
            GameEvent.OnGameTargetSetup(this);
            if (m_onMaxCollectionCountChangeEvent != null)
            {
                m_onMaxCollectionCountChangeEvent(m_maxCollectionCount);
            }
            if (m_onCurCollectionCountChangeEvent != null)
            {
                m_onCurCollectionCountChangeEvent(m_curCollectionCount);
            }
        }

        public void OnCollectTarget()
        {
            m_curCollectionCount = Mathf.Min(m_curCollectionCount + 1, m_maxCollectionCount);
            if (m_onCurCollectionCountChangeEvent != null)
            {
                m_onCurCollectionCountChangeEvent(m_curCollectionCount);
            }
        }

        /// <summary>
        /// Called by the level for every bubble that leaves the board.
        /// </summary>
        public virtual void OnBubbleRemoved(BubbleEntity bubble)
        {
        }
    }
}
