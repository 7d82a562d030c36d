using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Scroll-rect style dragging for world-space map content, with rubber-band overscroll, a spring
/// back and inertia. The view is the camera rectangle and the content is the MapContent bounds.
/// </summary>
public class MapScroller : MonoBehaviour, IEventSystemHandler, IDragHandler, IInitializePotentialDragHandler, IBeginDragHandler, IEndDragHandler, IScrollHandler
{
    [SerializeField]
    /// <summary>
    /// How tightly content is held to the RectTransform's bounds.
    /// </summary>
    protected float m_elasticity = 0.1f; // Should probably never be larger than 1 but allow custom errors.

    /// <summary>
    /// The ScrollRect's current velocity. If a RectTransform moves in the content via code this velocity should also change.
    /// </summary>
    private Vector2 m_velocity;

    /// <summary>
    /// Enable momentum for ScrollRect after user drags and releases it.
    /// </summary>
    [SerializeField]
    protected bool m_inertia = true;

    /// <summary>
    /// How much velocity(how fast dragging will slow) will slow down as the user is no longer dragging it.
    /// Can be useful to reduce this when implementing pagination for the ScrollRect.
    /// </summary>
    [SerializeField]
    protected float m_decelerationRate = 0.135f; // Only used when inertia is enabled

    /// <summary>
    /// The sensitivity to scroll wheel and track pad scroll events.
    /// </summary>
    [SerializeField]
    private float m_scrollSensitivity = 1.0f;

    /// <summary>
    /// Can map direction be dragged horizontally.
    /// </summary>
    [SerializeField]
    protected bool m_horizontal = true;

    /// <summary>
    /// Can map direction be dragged vertically.
    /// </summary>
    [SerializeField]
    protected bool m_vertical = true;

    // The pointer world position and the content position when dragging starts
    protected Vector3 m_pointerStartLocalCursor = Vector3.zero;
    protected Vector3 m_contentStartPosition = Vector3.zero;
    private readonly Vector3[] m_Corners = new Vector3[4];

    public float elasticity
    {
        get { return m_elasticity; }
        set { m_elasticity = value; }
    }

    /// <summary>
    /// Should movement be inertial.
    /// </summary>
    public bool inertia
    {
        get { return m_inertia; }
        set { m_inertia = value; }
    }

    /// <summary>
    /// The rate at which inertia slows down.
    /// </summary>
    public float decelerationRate
    {
        get { return m_decelerationRate; }
        set { m_decelerationRate = value; }
    }

    /// <summary>
    /// The amount of scroll wheel movement should scroll.
    /// </summary>
    public float scrollSensitivity
    {
        get { return m_scrollSensitivity; }
        set { m_scrollSensitivity = value; }
    }

    /// <summary>
    /// Horizontal scroll movement enabled.
    /// </summary>
    public bool horizontal
    {
        get { return m_horizontal; }
        set { m_horizontal = value; }
    }

    /// <summary>
    /// Vertical scroll movement enabled.
    /// </summary>
    public bool vertical
    {
        get { return m_vertical; }
        set { m_vertical = value; }
    }

    public MapContent m_mapContent;

    protected bool m_dragging;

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

    /// <summary>
    /// Returns the shift that would bring the content back inside the view after moving by delta;
    /// zero means no overscroll. Vertically the top edge is checked first, so when content is
    /// shorter than the view it is aligned to the top.
    /// </summary>
    protected virtual Vector3 CalculateOffset(Vector3 delta)
    {
        Vector2 offset = Vector2.zero;

        Vector2 min = m_contentBounds.min;
        Vector2 max = m_contentBounds.max;
        if (m_horizontal)
        {
            min.x += delta.x;
            max.x += delta.x;
            if (min.x > m_viewBounds.min.x)
                offset.x = m_viewBounds.min.x - min.x;
            else if (max.x < m_viewBounds.max.x)
                offset.x = m_viewBounds.max.x - max.x;
        }

        if (m_vertical)
        {
            min.y += delta.y;
            max.y += delta.y;
            if (max.y < m_viewBounds.max.y)
                offset.y = m_viewBounds.max.y - max.y;
            else if (min.y > m_viewBounds.min.y)
                offset.y = m_viewBounds.min.y - min.y;
        }

        return offset;
    }

    /// <summary>
    /// Damped overscroll that approaches viewSize as the stretch grows. With viewSize 10, a stretch
    /// of 10 gives (1 - 1/1.55)*10 ≈ 3.55.
    /// </summary>
    protected static float RubberDelta(float overStretching, float viewSize)
    {
        return (1 - (1 / ((Mathf.Abs(overStretching) * 0.55f / viewSize) + 1))) * viewSize * Mathf.Sign(overStretching);
    }

    //=====================================

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (eventData.button != PointerEventData.InputButton.Left)
            return;

        // Refreshes the bounds first, because the content may have moved through inertia since the
        // last drag.
        UpdateBounds();

        var pointerCursor = eventData.enterEventCamera.ScreenToWorldPoint(eventData.position);

        // Start points are stored in world space; all later moves are relative to them, so small
        // per-frame errors do not add up.
        m_pointerStartLocalCursor = pointerCursor;
        m_contentStartPosition = m_mapContent.m_cacheTr.localPosition;
        m_dragging = true;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (eventData.button != PointerEventData.InputButton.Left)
            return;

        UpdateBounds();

        // Falls back to the press camera when the pointer has left every enter camera during the
        // drag.
        var cam = eventData.enterEventCamera ?? eventData.pressEventCamera;
        var pointerCursor = cam.ScreenToWorldPoint(eventData.position);

        Vector3 cursorOffset = pointerCursor - m_pointerStartLocalCursor;
        Vector3 position = m_contentStartPosition + cursorOffset;

        // Offset to get content into place in the view.
        Vector2 offset = CalculateOffset(position - m_mapContent.m_cacheTr.localPosition);
        // The offset is first added in full to snap inside the view, then the rubber amount is
        // taken away, so the content only lags behind the pointer.
        position.x += offset.x;
        position.y += offset.y;
        if (offset.x != 0) 
            position.x = position.x - RubberDelta(offset.x, m_viewBounds.size.x);
        if (offset.y != 0)
        {
            // Vertical overscroll is capped at twice the top or bottom margin before damping,
            // which limits how far the map can be pulled.
            float maxOffset = 0;
            if (offset.y > 0)
                maxOffset = m_mapContent.m_topOffset * 2;
            else
                maxOffset = m_mapContent.m_bottomOffset * 2;
            offset.y = Mathf.Clamp(offset.y, -maxOffset, maxOffset);
            position.y = position.y - RubberDelta(offset.y, m_viewBounds.size.y);
        }

        SetContentPosition(position);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (eventData.button != PointerEventData.InputButton.Left)
            return;

        m_dragging = false;
    }

    /// <summary>
    /// Stops any inertia as soon as a press may start a drag.
    /// </summary>
    public void OnInitializePotentialDrag(PointerEventData eventData)
    {
        m_velocity = Vector2.zero;
    }

    public void OnScroll(PointerEventData eventData)
    {

    }

    /// <summary>
    /// Adds a collider the size of the camera view, so the scroller can receive pointer events, and
    /// records the view bounds. Needs the camera set up first.
    /// </summary>
    public void Init(MapManager mapManager)
    {
        BoxCollider2D bc = gameObject.AddComponent<BoxCollider2D>();

        Camera cam = mapManager.m_worldCamera;
        float height = cam.orthographicSize * 2;
        float width = height * cam.aspect;
        bc.size = new Vector2(width, height);

        
        m_viewBounds = new Bounds();
        m_viewBounds.center = m_cacheTr.localPosition;
        m_viewBounds.size = new Vector3(width, height, 1);
    }

    // The bounds used by the scrollrect.
    public Bounds m_viewBounds;
    public Bounds m_contentBounds;
    public Bounds m_maxContentBounds;

    /// <summary>
    /// Content bounds are shifted by the scroller's own local position so they share a space with
    /// m_viewBounds.
    /// </summary>
    protected Bounds GetBounds()
    {


        Bounds bounds = m_mapContent.GetLocalBounds();
        bounds.center += m_cacheTr.localPosition;
        return bounds;
    }

    // Update the content bounds to match the current position of the content.
    protected void UpdateBounds()
    {
        m_contentBounds = GetBounds();
    }


   
    //====================================
    protected Vector3 m_prevPosition;
    protected Bounds m_prevViewBounds;
    protected Bounds m_prevContentBounds;
    protected void UpdatePrevData()
    {
        m_prevPosition = m_mapContent.m_cacheTr.localPosition;
        m_prevViewBounds = m_viewBounds;
        m_prevContentBounds = m_contentBounds;
    }

    /// <summary>
    /// Leaves a locked axis unchanged, and refreshes the bounds only on a real move.
    /// </summary>
    protected virtual void SetContentPosition(Vector2 position)
    {
        Vector2 oldPosition = m_mapContent.m_cacheTr.localPosition;
        if (!m_horizontal)
            position.x = oldPosition.x;
        if (!m_vertical)
            position.y = oldPosition.y;

        if (position != oldPosition)
        {
            m_mapContent.m_cacheTr.localPosition = position;
            UpdateBounds();
            UpdateContentVisibleBounds();
        }
    }


    /// <summary>
    /// Works out the overlap of view and content in the content's own space, with the content
    /// minimum as the origin. MapTriggerManager reads the result as the visible range. With content
    /// from y 0 to 20 and a view from 4 to 13 it gives y 4 to 13.
    /// </summary>
    public void UpdateContentVisibleBounds()
    {
        Bounds content = m_contentBounds;
        Bounds view = m_viewBounds;
        Vector3 contentMin = content.min;
        content.center -= contentMin;
        view.center -= contentMin;

        Vector2 visibleMin = new Vector2();
        Vector2 visibleMax = new Vector2();
        visibleMin.x = System.Math.Max(content.min.x, view.min.x);
        visibleMin.y = System.Math.Max(content.min.y, view.min.y);
        visibleMax.x = System.Math.Min(content.max.x, view.max.x);
        visibleMax.y = System.Math.Min(content.max.y, view.max.y);
        Bounds bounds = new Bounds(visibleMin, Vector3.zero);
        bounds.Encapsulate(visibleMax);
        m_mapContent.m_visibleBounds = bounds;
    }

    #region content from the bottom of  nomal scrollect
    public Vector2 normalizedPosition
    {
        get
        {
            return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);
        }
        set
        {
            SetNormalizedPosition(value.x, 0);
            SetNormalizedPosition(value.y, 1);
        }
    }

    /// <summary>
    /// With content no bigger than the view this returns only 0 or 1. Otherwise it is the fraction
    /// of the scrollable travel covered.
    /// </summary>
    public float horizontalNormalizedPosition
    {
        get
        {
            UpdateBounds();
            if (m_contentBounds.size.x <= m_viewBounds.size.x)
                return (m_viewBounds.min.x > m_contentBounds.min.x) ? 1 : 0;
            return (m_viewBounds.min.x - m_contentBounds.min.x) / (m_contentBounds.size.x - m_viewBounds.size.x);
        }
        set { SetNormalizedPosition(value, 0); }
    }

    public float verticalNormalizedPosition
    {
        get
        {
            UpdateBounds();
            if (m_contentBounds.size.y <= m_viewBounds.size.y)
                return (m_viewBounds.min.y > m_contentBounds.min.y) ? 1 : 0;
            return (m_viewBounds.min.y - m_contentBounds.min.y) / (m_contentBounds.size.y - m_viewBounds.size.y);
        }
        set { SetNormalizedPosition(value, 1); }
    }

    private void SetHorizontalNormalizedPosition(float value) { SetNormalizedPosition(value, 0); }
    private void SetVerticalNormalizedPosition(float value) { SetNormalizedPosition(value, 1); }

    // Set the normalized position.
    // value 为0~1的数
    // value的定义：0为content的低端与view的低端的上对齐
    //				1为content的上端与view的上端的下对齐

    // 移动content的位置，使content的标准化位置改变为value,
    // axis表示水平0或垂直1方向。
    protected void SetNormalizedPosition(float value, int axis)
    {
        UpdateBounds();
        float movement = m_contentBounds.size[axis] - m_viewBounds.size[axis];
        float offset = value * movement;
        offset = Mathf.Clamp(offset, 0, movement);
        float nextPos = m_viewBounds.min[axis] - offset;

        // content的当前位置 - content在axis轴上的值(content的原点在(0,0)) + 所需新轴的值
        float newPos = m_mapContent.m_cacheTr.localPosition[axis] + nextPos - m_contentBounds.min[axis];

        Vector3 position = m_mapContent.m_cacheTr.localPosition;
        if (Mathf.Abs(position[axis] - newPos) > 0.0001f)
        {
            position[axis] = newPos;
            m_mapContent.m_cacheTr.localPosition = position;
            // Code-driven moves clear the velocity on that axis so inertia does not carry on from
            // the old position.
            m_velocity[axis] = 0;
            UpdateBounds();

            UpdateContentVisibleBounds();
        }
    }
    #endregion

    /// <summary>
    /// Runs after all drag events of the frame. It uses unscaled time so scrolling keeps working
    /// when timeScale is 0.
    /// </summary>
    public void LateUpdate()
    {



        float deltaTime = Time.unscaledDeltaTime;

        UpdateBounds();

        Vector2 offset = CalculateOffset(Vector2.zero);
        if (!m_dragging && (offset != Vector2.zero || m_velocity != Vector2.zero))
        {
            Vector2 position = m_mapContent.m_cacheTr.localPosition;
            for (int axis = 0; axis < 2; axis++)
            {
                // Apply spring physics if movement is elastic and content has an offset from the view.
                if (offset[axis] != 0)
                {
                    float speed = m_velocity[axis];
                    // Springs back over roughly m_elasticity seconds. SmoothDamp works with the
                    // velocity, so the spring and inertia share one value.
                    position[axis] = Mathf.SmoothDamp(position[axis], position[axis] + offset[axis], ref speed, m_elasticity, Mathf.Infinity, deltaTime);
                    m_velocity[axis] = speed;
                }
                // Else move content according to velocity with deceleration applied.
                else if (m_inertia)
                {
                    // Velocity is multiplied by the rate for each second, so 0.135 keeps 13.5%
                    // after one second. Speeds under 1 unit/s snap to zero so it ends.
                    m_velocity[axis] *= Mathf.Pow(m_decelerationRate, deltaTime);
                    if (Mathf.Abs(m_velocity[axis]) < 1)
                        m_velocity[axis] = 0;
                    position[axis] += m_velocity[axis] * deltaTime;
                }
                // If we have neither elaticity or friction, there shouldn't be any velocity.
                else
                {
                    m_velocity[axis] = 0;
                }
            }

            // The move is applied only while velocity is non-zero, so the last spring step that
            // sets velocity to zero writes no position.
            if (m_velocity != Vector2.zero)
            {
                SetContentPosition(position);
            }
        }

        if (m_dragging && m_inertia)
        {
            // Velocity during a drag is smoothed from the frame-to-frame movement and feeds the
            // inertia after release.
            Vector3 newVelocity = (m_mapContent.m_cacheTr.localPosition - m_prevPosition) / deltaTime;
            m_velocity = Vector3.Lerp(m_velocity, newVelocity, deltaTime * 10);
        }

        if (m_viewBounds != m_prevViewBounds || m_contentBounds != m_prevContentBounds || m_mapContent.m_cacheTr.localPosition != m_prevPosition)
        {
            UpdatePrevData();
        }
    }
}
