/*
 * Lets an object join the scene's RangeTriggerManager and report changes in its visibility. The
 * manager decides visibility from the two bounds. Listeners on m_onRangeVisibilityEvent are
 * notified only when the state actually changes.
 */
using System;
using UnityEngine;


namespace SolneDex.RangeTrigger
{
    public sealed class RangeTriggerClient : MonoBehaviour
    {
        public bool m_isVisible = false;
        public event Action<RangeTriggerClient> m_onRangeVisibilityEvent;

        /// <summary>
        /// Tested while hidden; an intersection makes the client visible.
        /// </summary>
        public Bounds m_visibleRangeBounds;
        /// <summary>
        /// Tested while visible; it must still intersect for the client to stay visible.
        /// </summary>
        public Bounds m_invisibleRangeBounds;

        void Start()
        {
            var rangeTriggerManager = this.FindObjectOfTypeInCache<RangeTriggerManager>();
            rangeTriggerManager.AddTrigger(this);
        }

        void OnDestroy()
        {
            // The manager may be gone first when the whole scene unloads.
            var rangeTriggerManager = FindObjectOfType<RangeTriggerManager>();
            if (rangeTriggerManager != null) rangeTriggerManager.RemoveTrigger(this);
        }

        public void TriggerVisibilityEvent(bool isVisible)
        {

            // Repeated reports of the same state are dropped, so listeners see only transitions.
            if (m_isVisible == isVisible)
            {
                return;
            }

            m_isVisible = isVisible;

            if (m_onRangeVisibilityEvent != null)
            {
                m_onRangeVisibilityEvent(this);
            }
        }
    }
}
