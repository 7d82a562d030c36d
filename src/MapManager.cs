/*
 * Fits the world camera to the map width at startup, then hands itself to the scroller. The camera
 * must be sized first because MapScroller.Init reads orthographicSize to size its collider and
 * view bounds.
 */
using UnityEngine;

public class MapManager : MonoBehaviour
{

    public MapContent m_mapContent;

    public Camera m_worldCamera;
    public MapScroller m_mapScroller;
    
    private Transform _cachedTr;
    public Transform m_cacheTr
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

    void Start ()
    {
        SetupCamera();
        m_mapScroller.Init(this);
	}

    private void SetupCamera()
    {
        float width = m_mapContent.m_mapWidthInPixel;
        float mapWidth = width / 100;
        float rate = (float)Screen.width / Screen.height;
        // This is the view height that shows exactly the map width. 512 pixels on a 1080x1920
        // screen gives 5.12 / 0.5625 = 9.10 units, so the orthographic size is 4.55.
        float viewHeight = mapWidth / rate;

        m_worldCamera.orthographicSize = viewHeight / 2;
    }
}
