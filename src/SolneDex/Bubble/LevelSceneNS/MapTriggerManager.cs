/*
 * Supplies RangeTriggerManager with the map's visible range as MapScroller last stored it in
 * MapContent, measured from the content's lower-left corner.
 */
using SolneDex.RangeTrigger;
using UnityEngine;

namespace SolneDex.Bubble.LevelSceneNS
{
    public class MapTriggerManager : RangeTriggerManager
    {
        public MapScroller m_mapScroller;

        public override Bounds GetVisibleRange()
        {
            return m_mapScroller.m_mapContent.m_visibleBounds;
        }
    }
}
