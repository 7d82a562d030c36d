using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SolneDex {
	/// <summary>
	/// Scroll view with its state open to subclasses: the content follows a drag, its edges are
	/// held to the view elastically or clamped, and it keeps moving after release with inertia.
	/// Bounds are in the view's local space.
	/// </summary>
	public class CustomScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler, ILayoutGroup {
		public enum MovementType {
			Unrestricted,
			Elastic,
			Clamped
		}

		[Serializable]
		public class ScrollRectEvent : UnityEvent<Vector2> {
		}

		[SerializeField] protected RectTransform m_Content;
		[SerializeField] protected RectTransform m_Viewport;
		[SerializeField] protected bool m_Horizontal = true;
		[SerializeField] protected bool m_Vertical = true;
		[SerializeField] protected MovementType m_MovementType = MovementType.Elastic;
		// Seconds the spring takes to pull an overscrolled content back.
		[SerializeField] protected float m_Elasticity = 0.1f;
		[SerializeField] protected bool m_Inertia = true;
		// Share of the velocity kept after one second of free movement.
		[SerializeField] protected float m_DecelerationRate = 0.135f;
		[SerializeField] protected ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

		protected Bounds m_ContentBounds;
		protected Bounds m_ViewBounds;
		protected Bounds m_PrevViewBounds;
		protected Bounds m_PrevContentBounds;
		protected Vector2 m_Velocity;
		protected Vector2 m_PrevPosition;
		protected bool m_Dragging;

		private Vector2 m_PointerStartLocalCursor;
		private Vector2 m_ContentStartPosition;
		private bool m_HasRebuiltLayout;

		public RectTransform content {
			get { return m_Content; }
		}

		protected RectTransform viewRect {
			get { return m_Viewport != null ? m_Viewport : (RectTransform)transform; }
		}

		/// <summary>
		/// 0 when the content's start is at the view's start, 1 when its end is at the view's end.
		/// </summary>
		public Vector2 normalizedPosition {
			get {
				Vector2 position = Vector2.zero;
				for (int axis = 0; axis < 2; axis++) {
					float hidden = m_ContentBounds.size[axis] - m_ViewBounds.size[axis];
					if (hidden <= 0) {
						position[axis] = m_ViewBounds.min[axis] > m_ContentBounds.min[axis] ? 1 : 0;
					}
					else {
						position[axis] = (m_ViewBounds.min[axis] - m_ContentBounds.min[axis]) / hidden;
					}
				}
				return position;
			}
		}

		protected override void OnEnable() {
			base.OnEnable();
			m_HasRebuiltLayout = false;
		}

		protected override void OnDisable() {
			base.OnDisable();
			m_Dragging = false;
			m_Velocity = Vector2.zero;
		}

		public virtual void SetLayoutHorizontal() {
		}

		public virtual void SetLayoutVertical() {
			UpdateBounds();
			m_HasRebuiltLayout = true;
		}

		/// <summary>
		/// Before the first layout pass has reached the view, the content's layout is built now so
		/// its size is known.
		/// </summary>
		protected void EnsureLayoutHasRebuilt() {
			if (!m_HasRebuiltLayout) {
				LayoutRebuilder.ForceRebuildLayoutImmediate(m_Content);
				m_HasRebuiltLayout = true;
			}
		}

		// This view has no scrollbars; the two calls are kept for subclasses written against ones
		// that have.
		protected void UpdateScrollbarVisibility() {
		}

		protected void UpdateScrollbars(Vector2 offset) {
		}

		public virtual void OnInitializePotentialDrag(PointerEventData eventData) {
			if (eventData.button != PointerEventData.InputButton.Left) {
				return;
			}
			m_Velocity = Vector2.zero;
		}

		public virtual void OnBeginDrag(PointerEventData eventData) {
			if (eventData.button != PointerEventData.InputButton.Left || !IsActive()) {
				return;
			}
			UpdateBounds();
			RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out m_PointerStartLocalCursor);
			m_ContentStartPosition = m_Content.anchoredPosition;
			m_Dragging = true;
		}

		/// <summary>
		/// The content follows the pointer from where both were at the start of the drag; past an
		/// edge an elastic view lets it go only part of the way.
		/// </summary>
		public virtual void OnDrag(PointerEventData eventData) {
			if (!m_Dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive()) {
				return;
			}
			Vector2 localCursor;
			RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out localCursor);
			UpdateBounds();

			Vector2 position = m_ContentStartPosition + (localCursor - m_PointerStartLocalCursor);
			Vector2 offset = CalculateOffset(position - m_Content.anchoredPosition);
			position += offset;
			if (m_MovementType == MovementType.Elastic) {
				for (int axis = 0; axis < 2; axis++) {
					if (offset[axis] != 0) {
						position[axis] -= RubberDelta(offset[axis], m_ViewBounds.size[axis]);
					}
				}
			}
			SetContentAnchoredPosition(position);
		}

		public virtual void OnEndDrag(PointerEventData eventData) {
			if (eventData.button != PointerEventData.InputButton.Left) {
				return;
			}
			m_Dragging = false;
		}

		// Moved by touch only; a wheel does not scroll it.
		public virtual void OnScroll(PointerEventData data) {
		}

		/// <summary>
		/// Springs an overscrolled content back, or carries it on with the release velocity,
		/// slowing by m_DecelerationRate; while dragging the velocity is measured.
		/// </summary>
		protected virtual void LateUpdate() {
			if (!m_Content) {
				return;
			}
			EnsureLayoutHasRebuilt();
			UpdateBounds();
			float deltaTime = Time.unscaledDeltaTime;
			Vector2 offset = CalculateOffset(Vector2.zero);
			if (!m_Dragging && (offset != Vector2.zero || m_Velocity != Vector2.zero)) {
				Vector2 position = m_Content.anchoredPosition;
				for (int axis = 0; axis < 2; axis++) {
					if (m_MovementType == MovementType.Elastic && offset[axis] != 0) {
						float speed = m_Velocity[axis];
						position[axis] = Mathf.SmoothDamp(position[axis], position[axis] + offset[axis], ref speed, m_Elasticity, Mathf.Infinity, deltaTime);
						if (Mathf.Abs(speed) < 1) {
							speed = 0;
						}
						m_Velocity[axis] = speed;
					}
					else if (m_Inertia) {
						m_Velocity[axis] *= Mathf.Pow(m_DecelerationRate, deltaTime);
						if (Mathf.Abs(m_Velocity[axis]) < 1) {
							m_Velocity[axis] = 0;
						}
						position[axis] += m_Velocity[axis] * deltaTime;
					}
					else {
						m_Velocity[axis] = 0;
					}
				}
				if (m_MovementType == MovementType.Clamped) {
					offset = CalculateOffset(position - m_Content.anchoredPosition);
					position += offset;
				}
				SetContentAnchoredPosition(position);
			}

			if (m_Dragging && m_Inertia && deltaTime > 0) {
				Vector3 newVelocity = (m_Content.anchoredPosition - m_PrevPosition) / deltaTime;
				m_Velocity = Vector3.Lerp(m_Velocity, newVelocity, deltaTime * 10);
			}

			if (m_ViewBounds != m_PrevViewBounds || m_ContentBounds != m_PrevContentBounds || m_Content.anchoredPosition != m_PrevPosition) {
				UpdateScrollbars(offset);
				m_OnValueChanged.Invoke(normalizedPosition);
				UpdatePrevData();
			}
		}

		protected void UpdatePrevData() {
			m_PrevPosition = m_Content.anchoredPosition;
			m_PrevViewBounds = m_ViewBounds;
			m_PrevContentBounds = m_ContentBounds;
		}

		protected virtual void SetContentAnchoredPosition(Vector2 position) {
			if (!m_Horizontal) {
				position.x = m_Content.anchoredPosition.x;
			}
			if (!m_Vertical) {
				position.y = m_Content.anchoredPosition.y;
			}
			if (position != m_Content.anchoredPosition) {
				m_Content.anchoredPosition = position;
				UpdateBounds();
			}
		}

		/// <summary>
		/// A content smaller than the view counts as view-sized, grown around its pivot, so it
		/// rests where its pivot puts it instead of being pushed between both edges.
		/// </summary>
		protected void UpdateBounds() {
			Rect view = viewRect.rect;
			m_ViewBounds = new Bounds(view.center, view.size);
			if (m_Content == null) {
				m_ContentBounds = new Bounds();
				return;
			}

			Rect rect = m_Content.rect;
			Bounds bounds = new Bounds(viewRect.InverseTransformPoint(m_Content.TransformPoint(rect.min)), Vector3.zero);
			bounds.Encapsulate(viewRect.InverseTransformPoint(m_Content.TransformPoint(rect.max)));
			Vector3 center = bounds.center;
			Vector3 size = bounds.size;
			for (int axis = 0; axis < 2; axis++) {
				float excess = m_ViewBounds.size[axis] - size[axis];
				if (excess > 0) {
					center[axis] -= excess * (m_Content.pivot[axis] - 0.5f);
					size[axis] = m_ViewBounds.size[axis];
				}
			}
			m_ContentBounds = new Bounds(center, size);
		}

		/// <summary>
		/// The move that would bring the content, shifted by delta, back inside the view; zero
		/// when no edge is exposed.
		/// </summary>
		protected Vector2 CalculateOffset(Vector2 delta) {
			Vector2 offset = Vector2.zero;
			if (m_MovementType == MovementType.Unrestricted) {
				return offset;
			}
			Vector2 min = (Vector2)m_ContentBounds.min + delta;
			Vector2 max = (Vector2)m_ContentBounds.max + delta;
			if (m_Horizontal) {
				if (min.x > m_ViewBounds.min.x) {
					offset.x = m_ViewBounds.min.x - min.x;
				}
				else if (max.x < m_ViewBounds.max.x) {
					offset.x = m_ViewBounds.max.x - max.x;
				}
			}
			if (m_Vertical) {
				if (max.y < m_ViewBounds.max.y) {
					offset.y = m_ViewBounds.max.y - max.y;
				}
				else if (min.y > m_ViewBounds.min.y) {
					offset.y = m_ViewBounds.min.y - min.y;
				}
			}
			return offset;
		}

		/// <summary>
		/// Damped overscroll that approaches viewSize as the stretch grows.
		/// </summary>
		private static float RubberDelta(float overStretching, float viewSize) {
			return (1 - (1 / ((Mathf.Abs(overStretching) * 0.55f / viewSize) + 1))) * viewSize * Mathf.Sign(overStretching);
		}
	}
}
