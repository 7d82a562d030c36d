/*
 * Shows or hides the cloud object whenever the assigned range trigger's visibility changes. With
 * no trigger assigned, nothing subscribes and the cloud keeps the state it starts in.
 */
using SolneDex.RangeTrigger;
using UnityEngine;

namespace SolneDex.Bubble.LevelSceneNS.Map
{
    public class TBCCloud : MonoBehaviour
    {
        public RangeTriggerClient               m_trigger;
        public GameObject                       m_cloudGameObject;

        private void Start()
        {
            if(m_trigger!= null)
            {
                m_trigger.m_onRangeVisibilityEvent += OnVisibleChanged;
            }
        }

        private void OnVisibleChanged(RangeTriggerClient trigger)
        {
            m_cloudGameObject.SetActive(trigger.m_isVisible);
        }
    }
}
