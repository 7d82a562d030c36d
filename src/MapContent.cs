/*
 * Describes the scrollable map's size and stores the part of it currently in view. Width is kept
 * in pixels and turned into world units at 100 pixels per unit. GetLocalBounds combines that width
 * with m_mapHeight and the transform's local position to give the map's box. MapScroller writes
 * m_visibleBounds and MapTriggerManager reads it.
 */
using UnityEngine;

public class MapContent : MonoBehaviour
{
    public float                            m_mapWidthInPixel = 512;
    public string                           m_mapResourceFolder = "LevelScene/MapBackground";
    public float                            m_mapHeight;

    public float                            m_bottomOffset;
    public float                            m_topOffset;
    public float                            m_contentOffsetY;
    public int                              m_mapStartIndex;

    public BackgroundMapContainer           m_backgroundMapContainer;

    public Bounds                           m_visibleBounds;

    public float                            m_mapWidth
    {
        get
        {
            // 512 pixels gives 5.12 world units.
            return m_mapWidthInPixel / 100;
        }
    }

  
    private Transform                       _cachedTr;
    public Transform                        m_cacheTr
    {
        get
        {
            if (_cachedTr == null)
            {
                _cachedTr = transform;
            }

            return _cachedTr;
        }
    }

    public Bounds GetLocalBounds()
    {
        float width = m_mapWidth;
        float height = m_mapHeight;
        // The box starts as a point at the left edge and grows to the top-right corner, so it
        // spans x from -width/2 to width/2 and y from 0 to height. Width 5.12 and height 20 give
        // min (-2.56, 0) and max (2.56, 20) before the position shift.
        Bounds bounds = new Bounds(new Vector3(-width / 2f, 0), Vector3.zero);
        bounds.Encapsulate(new Vector3(width / 2f, height, 0));
        bounds.center += m_cacheTr.localPosition;
        return bounds;
    }
}
