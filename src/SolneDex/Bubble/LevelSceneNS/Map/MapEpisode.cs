/*
 * Represents one episode's section of the map: its level markers, episode info and bounds. Awake
 * marks the attached RangeTriggerClient visible, and Start subscribes to it. After that, each
 * visibility change turns the whole episode object on or off. MapEpisodeManager.SetupLevel fills
 * in m_episodeInfo.
 */
using SolneDex.Bubble.Level;
using SolneDex.RangeTrigger;
using System.Collections.Generic;
using UnityEngine;

namespace SolneDex.Bubble.LevelSceneNS.Map
{
    public class MapEpisode:MonoBehaviour
    {
        public List<MapLevelItem>              m_levelItems;
        public EpisodeInfo                     m_episodeInfo;
        public GameObject                      m_container;
        public int                             m_episodeName;
        public Bounds                          m_bounds;
        public bool                            m_showBounds;

        private RangeTriggerClient             m_trigger;

        public void OnDrawGizmos()
        {
            if (m_showBounds)
            {
                Gizmos.color = Color.blue;
                var bounds = m_bounds;
                // m_bounds is relative to the parent, so it is moved by the parent's world
                // position before drawing.
                bounds.center += transform.parent.transform.position;
                GameUtil.DrawGizmosRect(bounds);
            }
        }

        private void Awake()
        {
            m_trigger = GetComponent<RangeTriggerClient>();
            m_trigger.m_isVisible = true;
        }

        private void Start()
        {
            m_trigger.m_onRangeVisibilityEvent += OnVisibleChanged;
        }

        protected void OnVisibleChanged(RangeTriggerClient trigger)
        {
            gameObject.SetActive(trigger.m_isVisible);
        }
    }
}
