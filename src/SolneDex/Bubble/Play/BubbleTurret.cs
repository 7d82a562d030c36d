/*
 * Reads the mouse every frame as a world point through the play camera and runs a press, drag and
 * release cycle. A press not over the UI is checked against the shooter's swap area. Inside it,
 * the release swaps the ammo only if it also lands there. Outside it, dragging starts and each
 * move runs UpdateAim, which turns the barrel and shows the guide only while the aim is in range;
 * the release shoots along the last valid direction. Start and OnDestroy add and remove the same
 * queue-count handler.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// The turret the player aims with: press and drag above it to aim with the guide, release to
    /// shoot; a tap on the next bubble swaps the two bubbles. A press over the UI is the UI's.
    /// </summary>
    public class BubbleTurret : BaseBubbleTurret
    {
        /// <summary>
        /// Width and height of both bounds; the local bounds centre on the origin, the world bounds
        /// on the turret's position.
        /// </summary>
        [SerializeField]
        private Vector2 _size = new Vector2(1.2f, 1f);
        // Aims flatter than this many degrees above the horizontal are not valid.
        [SerializeField]
        private float _minAngle = 8f;
        [SerializeField]
        private UIBubbleQueueCount _queueCount;
        // The cannon, turned along the aim.
        [SerializeField]
        private Transform _barrelTr;

        private BubbleShooterManager m_shooter;
        private ShooterIndicator m_indicator;

        void Start()
        {
            m_shooter = this.FindObjectOfTypeInCache<BubbleShooterManager>();
            m_indicator = this.FindObjectOfTypeInCache<ShooterIndicator>();
            GameEvent.m_onTurretQueueCountChangeEvent += _queueCount.UpdateCount;
        }

        void OnDestroy()
        {
            GameEvent.m_onTurretQueueCountChangeEvent -= _queueCount.UpdateCount;
        }

        public override Bounds GetLocalBounds()
        {
            return new Bounds(Vector3.zero, _size);
        }

        public override Bounds GetWorldBounds()
        {
            return new Bounds(transform.position, _size);
        }

        public override void PlayShootAnim()
        {
            // Stops a running scale tween so each shot restarts the pop from 0.9 to 1 over 0.15 s.
            transform.DOKill();
            transform.localScale = Vector3.one * 0.9f;
            transform.DOScale(1f, 0.15f);
        }

        void Update()
        {
            Vector2 p = GamePlayScene.Instance.mainCamera.ScreenToWorldPoint(Input.mousePosition);
            // A press over the UI is skipped entirely, so m_isTouchDown stays false and its
            // release does nothing here.
            if (Input.GetMouseButtonDown(0) && !EventSystem.current.IsPointerOverGameObject())
            {
                m_isTouchDown = true;
                m_touchPos = p;
                _isPressInSwapArea = m_shooter.IsInSwapArea(p);
                if (!_isPressInSwapArea)
                {
                    SetDrag(true);
                    UpdateAim(p);
                }
            }
            else if (Input.GetMouseButton(0) && m_isDraging)
            {
                UpdateAim(p);
            }
            else if (Input.GetMouseButtonUp(0) && m_isTouchDown)
            {
                m_isTouchDown = false;
                // Whether this was a swap was fixed at press time; a swap press never started a
                // drag or showed the guide.
                if (_isPressInSwapArea)
                {
                    _isReleaseInSwapArea = m_shooter.IsInSwapArea(p);
                    if (_isReleaseInSwapArea)
                    {
                        m_shooter.SwapAmmo();
                    }
                }
                else
                {
                    // m_isValidDrag holds the result of the last UpdateAim, so releasing at an
                    // invalid angle ends the drag without a shot.
                    if (m_isValidDrag)
                    {
                        m_shooter.Shoot(_shooterDir);
                    }
                    SetDrag(false);
                }
            }
        }

        private void UpdateAim(Vector2 p)
        {
            m_touchPos = p;
            var dir = p - (Vector2)transform.position;
            m_touchAngle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
            var bubble = m_shooter.m_curBubble;
            // Atan2 gives -180 to 180 degrees; with _minAngle 8 the valid range is 8 to 172, so
            // (1,1) gives 45 and passes while (1,0.1) gives about 5.7 and fails. Having no current
            // bubble also fails.
            m_isValidDrag = m_touchAngle >= _minAngle && m_touchAngle <= 180f - _minAngle && bubble != null;
            if (!m_isValidDrag)
            {
                m_indicator.Hide();
                return;
            }
            _shooterDir = dir.normalized;
            m_shooterAngle = m_touchAngle;
            // Subtracting 90 gives a straight-up aim zero rotation; a 45-degree aim turns the
            // barrel to -45.
            _barrelTr.localRotation = Quaternion.Euler(0f, 0f, m_shooterAngle - 90f);
            m_indicator.Show(m_shooter.GetFirstSlotPosition(), _shooterDir, bubble.m_bubbleColor);
        }

        /// <summary>
        /// Ending a drag also clears validity and hides the guide; the change event fires on both
        /// start and end.
        /// </summary>
        private void SetDrag(bool drag)
        {
            m_isDraging = drag;
            if (!drag)
            {
                m_isValidDrag = false;
                m_indicator.Hide();
            }
            GameEvent.OnTurretDragStateChange(this);
        }
    }
}
