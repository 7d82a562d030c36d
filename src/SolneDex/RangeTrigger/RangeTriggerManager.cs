/*
 * Base for per-frame visibility checks of registered clients against a range that each subclass
 * supplies through GetVisibleRange. Clients add themselves in their Start and remove themselves on
 * destroy. Checks run only while m_enableTrigger is true, and it is false after Awake.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SolneDex.RangeTrigger
{
    public abstract class RangeTriggerManager : MonoBehaviour
    {
        public List<RangeTriggerClient> m_triggers;
        public bool m_enableTrigger { get; set; }

        protected virtual void Awake()
        {
            // Clients register from their Start, which relies on this list already existing.
            m_triggers = new List<RangeTriggerClient>();
            m_enableTrigger = false;
        }

        public void AddTrigger(RangeTriggerClient trigger)
        {
            m_triggers.Add(trigger);
        }

        public void RemoveTrigger(RangeTriggerClient trigger)
        {
            m_triggers.Remove(trigger);
        }

        protected virtual void Update()
        {
            if (m_enableTrigger)
            {
                UpdateTrigger();
            }
        }

        public abstract Bounds GetVisibleRange();

        protected virtual void UpdateTrigger()
        {
            var visibleRange = GetVisibleRange();

            for (int i = 0; i < m_triggers.Count; i++)
            {
                var info = m_triggers[i];
                bool isVisible;

                // Each client uses one bounds to become visible and another to stay visible. For
                // example, with a larger invisible bounds, a visible client remains visible until
                // even that larger box leaves the range.
                if (info.m_isVisible)
                {
                    isVisible = info.m_invisibleRangeBounds.Intersects(visibleRange);
                }
                else
                {
                    isVisible = info.m_visibleRangeBounds.Intersects(visibleRange);

                }

                // May invoke listeners synchronously inside this loop.
                info.TriggerVisibilityEvent(isVisible);


            }
        }
    }
}
