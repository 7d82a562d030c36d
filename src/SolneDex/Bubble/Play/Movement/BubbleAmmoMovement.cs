/*
 * Base for moving a shot bubble. Shoot resets per-shot state and starts the flight. FixedUpdate
 * then splits each physics step into two half steps, each clearing the collision results and
 * calling UpdateBubbleMove, which subclasses implement with the helpers here. The helpers
 * circle-cast ahead, record the nearest bubble or wall hit, clamp the move at contact, reflect off
 * bouncing walls and track the current and previous hex cells. A subclass ends the flight with
 * FinishShoot, after which OnShootFinish picks the settle cell and notifies the entity. The status
 * flags tell callers why the flight ended.
 */
using System.Collections.Generic;
using SolneDex.Bubble.Audio;
using UnityEngine;

namespace SolneDex.Bubble.Play.Movement
{
	public abstract class BubbleAmmoMovement : MonoBehaviour
	{
		public bool m_isRunning { get; protected set; }

		public BubbleEntity m_bubbleEntity { get; protected set; }
		public WallEntity m_hitWall { get; protected set; }
		public BubbleEntity m_hitBubble { get; protected set; }
		public List<BubbleEntity> m_hitBubbleList { get; protected set; }
		private Transform m_targetTransform;

		public bool m_isHitGround { get; protected set; }
		public bool m_isHitTopWithSpecialBubble { get; protected set; }
		public bool m_isInInvalidPosition { get; protected set; }
		public bool m_isInOffscreenPosition { get; protected set; }
		public bool m_isCancel { get; protected set; }

		internal HexPoint m_curHextPoint;
		internal HexPoint m_lastHexPoint;
		internal HexPoint m_perfectPoint;

		protected Vector2 m_lastVelocity;
		public Vector2 m_velocity { get; protected set; }
		protected float m_innerRadius;
		protected float m_outerRadius;
		protected float m_radius;

		protected GameLevel m_gameLevel;
		protected GameMode m_gameMode;
		protected GamePlayUIManager m_guiManager;

		protected int m_collisonCount;
		protected Vector2 m_direction;
		protected float m_initialMagnitude;
		protected LayerMask m_mask;

		protected RaycastHit2D[] m_tmpHitBuffer = new RaycastHit2D[6];
		protected RaycastHit2D m_hitRay = new RaycastHit2D();
		protected GridSpaceVisibilityManager m_gridSpaceUIVisibilityManager;

		/// <summary>
		/// Requires a BubbleGraphic on this object whose entity is set. All movement is applied to
		/// that entity's root transform, not to this one.
		/// </summary>
		protected virtual void Awake()
		{
			m_bubbleEntity = GetComponent<BubbleGraphic>().m_bubbleEntity;
			m_targetTransform = m_bubbleEntity.GetRootTransform();
			m_mask = new LayerMask();
			// The cast mask combines a fixed layer bit with the attached-bubble layers.
			m_mask.value = 1048576 | BubbleLayer.GetAttachedLayerMask();

			m_gameLevel = CachedMonoBehavior<GameLevel>.Instance;
			m_gridSpaceUIVisibilityManager = CachedMonoBehavior<GridSpaceVisibilityManager>.Instance;
			m_hitBubbleList = new List<BubbleEntity>();
		}

		protected virtual void ResetData()
		{
			m_isCancel = false;
			m_isInInvalidPosition = false;
			m_isInOffscreenPosition = false;
			m_isHitGround = false;
			m_isHitTopWithSpecialBubble = false;
			m_hitWall = null;
			m_hitBubble = null;
			m_collisonCount = 0;
		}

		/// <summary>
		/// Only one flight at a time: a call while running logs an error and is ignored. The
		/// velocity is dir times magnitude, so a non-unit dir scales the speed, while m_direction
		/// is stored normalized.
		/// </summary>
		public virtual void Shoot(Vector2 dir, float magnitude)
		{
			if (m_isRunning)
			{
				Debug.LogError("movement is running");
				return;
			}

			m_gameMode = this.FindObjectOfTypeInCache<GameMode>();
			m_guiManager = this.FindObjectOfTypeInCache<GamePlayUIManager>();

			ResetData();
			m_isRunning = true;
			m_velocity = dir * magnitude;
			m_initialMagnitude = magnitude;
			m_direction = dir.normalized;
			OnStartShoot();
		}

		protected virtual bool CanAttachedToBubble(BubbleEntity otherBubble)
		{
			return true;
		}

		protected virtual void OnStartShoot()
		{
			m_curHextPoint = m_gameLevel.WorldPositionToCubic(m_targetTransform.position);
			m_lastHexPoint = m_curHextPoint;

			m_radius = this.FindObjectOfTypeInCache<GameLevel>().m_bubbleCellRadius;
			// The cast circle is slightly under half the cell radius. A radius of 0.5 gives 0.249,
			// which lets the shot slip past near misses.
			m_innerRadius = m_radius * 0.5f - 0.001f;
		}

		/// <summary>
		/// When the offscreen flag is set, the bubble settles in the previous cell instead of the
		/// current one.
		/// </summary>
		protected virtual void OnShootFinish()
		{
			if (m_isInOffscreenPosition)
			{
				m_perfectPoint = m_lastHexPoint;
			}
			else
			{
				m_perfectPoint = m_curHextPoint;
			}
			m_bubbleEntity.OnShootFinish();
		}

		public virtual void FinishShoot()
		{
			if (!m_isRunning)
			{
				Debug.LogError("error");
				return;
			}
			m_isRunning = false;
		}

		/// <summary>
		/// Calls OnShootFinish directly, because FixedUpdate returns early while the flight is not
		/// running and would never call it.
		/// </summary>
		public virtual void CancelShoot()
		{
			if (!m_isRunning)
			{
				Debug.LogError(string.Empty);
				return;
			}
			m_isCancel = true;
			FinishShoot();
			OnShootFinish();
		}

		// true if hit
		protected bool IsHitGround()
		{
			// Upward motion never counts. Only downward or level motion below the game frame's
			// yMin ends the flight.
			var v = m_velocity;
			var dot = Vector2.Dot(v, Vector2.up);
			if (dot > 0)
			{
				return false;
			}

			if (m_targetTransform.position.y < m_guiManager.m_gameFrame.yMin)
			{
				OnHitGround();
				return true;
			}

			return false;
		}

		/// <summary>
		/// The last point changes only when the cell changes, so it always holds the previous
		/// distinct cell.
		/// </summary>
		protected virtual void UpdateCurrentHexPoint()
		{
			var p = m_targetTransform.position;
			var newHex = m_gameLevel.WorldPositionToCubic(p);
			if (newHex != m_curHextPoint)
			{
				m_lastHexPoint = m_curHextPoint;
				m_curHextPoint = newHex;
			}
		}

		protected void OnHitGround()
		{
			m_isHitGround = true;
		}

		protected virtual void OnBubbleInInvalidPosition()
		{
			m_isInInvalidPosition = true;
		}

		/// <summary>
		/// Sets the offscreen flag, which makes OnShootFinish settle the bubble on m_lastHexPoint.
		/// </summary>
		internal virtual void OnBubbleFoundValidPosition(HexPoint hexPoint)
		{
			m_isInOffscreenPosition = true;
		}

		protected virtual void UpdateBubbleMove(float dt)
		{
		}

		protected virtual void OnStartUpdate()
		{
			m_hitWall = null;
			m_hitBubble = null;
			m_collisonCount = 0;
			m_hitBubbleList.Clear();
		}

		protected virtual bool ShouldClampMoveOnCollision()
		{
			return true;
		}

		/// <summary>
		/// The cast reaches one radius beyond this step's travel. With radius 0.5, speed 10 and dt
		/// 0.01, the move is 0.1 and the cast length is 0.6. On a clamped hit, the move is cut to
		/// the distance to the hit point minus the radius.
		/// </summary>
		protected virtual void MoveAndUpdateCollision(float dt)
		{
			var p = m_targetTransform.position;

			m_direction = m_velocity.normalized;
			var move = m_velocity * dt;
			var length = move.magnitude;
			m_outerRadius = m_radius + length;
			m_collisonCount = Physics2D.CircleCastNonAlloc(p, m_innerRadius, m_direction, m_tmpHitBuffer, m_outerRadius, m_mask.value);
			UpdateCollisionTarget();

			var l2 = 0f;
			if (m_hitWall != null || m_hitBubble != null)
			{
				if (ShouldClampMoveOnCollision())
				{
					l2 = Vector2.Distance(p, m_hitRay.point);
					var distance = l2 - m_radius;
					move = move.normalized * distance;
				}
			}

			m_targetTransform.localPosition += new Vector3(move.x, move.y);
		}

		/// <summary>
		/// Hits arrive nearest first, and hits on other layers are skipped. The loop stops at the
		/// first bubble or wall hit, which becomes m_hitBubble or m_hitWall along with m_hitRay.
		/// </summary>
		protected virtual void UpdateCollisionTarget()
		{
			for (var i = 0; i < m_collisonCount; i++)
			{
				var ray = m_tmpHitBuffer[i];
				var layer = ray.collider.gameObject.layer;
				if (BubbleLayer.IsAttachedLayer(layer))
				{
					if (m_hitBubble == null && m_hitWall == null)
					{
						m_hitBubble = ray.collider.gameObject.GetComponentInParent<BubbleGraphic>().m_bubbleEntity;
						m_hitRay = ray;
						m_hitBubbleList.Add(m_hitBubble);
					}
					else
					{
						var b = ray.collider.gameObject.GetComponentInParent<BubbleGraphic>().m_bubbleEntity;
						m_hitBubbleList.Add(b);
					}
				}
				else if (layer == 20)
				{
					if (m_hitWall == null && m_hitBubble == null)
					{
						m_hitWall = ray.collider.gameObject.GetComponent<WallEntity>();
						m_hitRay = ray;
					}
				}
				else
				{
					continue;
				}
				break;
			}
		}

		/// <summary>
		/// Recasts with the full radius to find the same collider's hit normal. It then reflects
		/// the direction while keeping the speed. It returns false if the wall can't bounce or the
		/// collider is not found in the recast, but the bounce sound plays before that check.
		/// </summary>
		protected virtual bool DoWallReflection()
		{
			if (m_hitWall == null || !m_hitWall.m_canBounce)
			{
				return false;
			}

			AudioManager.Instance.PlaySound(m_hitWall.bounceSoundType, null);
			var p = m_targetTransform.position;
			var idx = -1;
			var collider = m_hitRay.collider;
			var count = Physics2D.CircleCastNonAlloc(p, m_radius, m_direction, m_tmpHitBuffer, m_outerRadius, m_mask.value);
			for (var i = 0; i < count; i++)
			{
				var hit = m_tmpHitBuffer[i];
				if (hit.collider == collider)
				{
					idx = i;
					break;
				}
			}
			if (idx != -1)
			{
				var ray = m_tmpHitBuffer[idx];
				p = ray.centroid;
				m_direction = Vector3.Reflect(m_direction, ray.normal);
				m_velocity = m_direction * m_velocity.magnitude;
				return true;
			}

			return false;
		}

		/// <summary>
		/// Only non-regular bubbles on levels with a non-bouncing roof can trigger this, and only
		/// once the current row goes above the top visible height.
		/// </summary>
		protected bool IsSpecialBubbleHitTopFloor()
		{
			if (m_bubbleEntity.m_bubbleType == BubbleType.Type.RegularBubble)
			{
				return false;
			}

			if (m_gameLevel.m_roofCanBounce)
			{
				return false;
			}

			if (m_curHextPoint.Y > m_gridSpaceUIVisibilityManager.m_curTopVisibleHeight)
			{
				OnSpecialBubbleTopRow();
				return true;
			}

			return false;
		}

		protected void OnSpecialBubbleTopRow()
		{
			m_isHitTopWithSpecialBubble = true;
		}

		private void FixedUpdate()
		{
			if (!m_isRunning)
			{
				return;
			}

			// Two substeps per physics step: a fixedDeltaTime of 0.02 gives two moves of 0.01. The
			// loop stops early once a substep ends the flight, and OnShootFinish then runs once.
			var count = 2;
			var dt = (Time.fixedDeltaTime / count);

			while (count-- > 0 && m_isRunning)
			{
				OnStartUpdate();
				UpdateBubbleMove(dt);
			}

			if (!m_isRunning)
			{
				OnShootFinish();
			}
		}
	}
}
