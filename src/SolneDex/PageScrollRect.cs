using UnityEngine;
using System.Collections.Generic;
using System;

namespace SolneDex {
	public class PageScrollRect : CustomScrollRect {
		#region Public variables
		public List<PageViewItem> m_pageViewItemList {
			get;
			private set;
		}
		public PageViewItem m_currentPageViewItem {
			get;
			private set;
		}
		#endregion

		public event Action<PageViewItem> m_onCurrentPageViewItemChangedEvent;

		#region Private variables
		private PageViewItem m_dragStartPageViewItem;
		private VelocityRecorder m_velocityRecorder;
		#endregion


		#region Public methods

		protected override void Awake() {
			base.Awake();

			m_pageViewItemList = new List<PageViewItem>();
			m_currentPageViewItem = null;
			m_velocityRecorder = new VelocityRecorder();
		}

		public override void SetLayoutVertical() {
			base.SetLayoutVertical();
		}
		public void ResetPageList() {
			m_pageViewItemList.Clear();
			m_currentPageViewItem = null;
		}

		public void UpdatePageList() {
			// reset
			m_pageViewItemList.Clear();
			PageViewItem oldCurrentPageViewItem = m_currentPageViewItem;
			m_currentPageViewItem = null;
			if (content == null) {
				return;
			}

			for (int i = 0; i < content.childCount; i++) {
				PageViewItem page = content.GetChild(i).GetComponent<PageViewItem>();
				if (page == null || !page.gameObject.activeSelf) {
					continue;
				}
				m_pageViewItemList.Add(page);
				page.SetPageIndex(m_pageViewItemList.Count - 1);
			}

			if (!m_pageViewItemList.Contains(oldCurrentPageViewItem)) {
				m_currentPageViewItem = GetClosestPageViewItem();
			}
			else {
				m_currentPageViewItem = oldCurrentPageViewItem;
			}

			if (oldCurrentPageViewItem != m_currentPageViewItem) {
				if (m_onCurrentPageViewItemChangedEvent != null) {
					m_onCurrentPageViewItemChangedEvent(m_currentPageViewItem);
				}
			}
		}

		public Bounds GetContentBounds() {
			return m_ContentBounds;
		}
		public Bounds GetViewBounds() {
			return m_ViewBounds;
		}

		/// <summary>
		/// 获取离view最近的page
		/// </summary>
		/// <returns></returns>
		public PageViewItem GetClosestPageViewItem() {
			PageViewItem ret = null;
			float minDist = float.MaxValue;
			Vector3 center = m_ViewBounds.center;
			for (int i = 0; i < m_pageViewItemList.Count; i++) {
				PageViewItem page = m_pageViewItemList[i];
				Vector3 pagePos = GetRelativeToViewPos(page);
				float dist = Vector3.Distance(center, pagePos);
				if (dist < minDist) {
					minDist = dist;
					ret = page;
				}
			}
			return ret;
		}

		public void SetCurrentPage(int pageIndex, bool instant) {
			if (m_currentPageViewItem != null && m_currentPageViewItem.m_pageIndex == pageIndex) {
				// The same page, do nothing
				return;
			}

			PageViewItem targetOne = m_pageViewItemList[pageIndex];
			if (instant) {
				content.anchoredPosition = m_ViewBounds.center - targetOne.m_rectTr.anchoredPosition3D;
			}

			m_currentPageViewItem = targetOne;

			if (m_onCurrentPageViewItemChangedEvent != null) {
				m_onCurrentPageViewItemChangedEvent.Invoke(m_currentPageViewItem);
			}
		}

		private Vector3 GetRelativeToViewPos(PageViewItem pv) {
			return content.anchoredPosition + pv.m_rectTr.anchoredPosition;
		}

		private Vector2 CalculateCurrentPageOffset() {
			Vector3 center = m_ViewBounds.center;
			return center - GetRelativeToViewPos(m_currentPageViewItem);
		}

		protected override void LateUpdate() {
			if (!m_Content) {
				return;
			}

			EnsureLayoutHasRebuilt();
			if (!m_currentPageViewItem) {
				return;
			}
			UpdateScrollbarVisibility();
			UpdateBounds();

			float deltaTime = Time.unscaledDeltaTime;
			Vector2 offset = CalculateOffset(Vector2.zero);
			if (offset == Vector2.zero) {
				offset = CalculateCurrentPageOffset();
			}

			if (!m_Dragging) {
				if (offset != Vector2.zero || m_Velocity != Vector2.zero) {
					Vector2 anchoredPos = m_Content.anchoredPosition;

					for (int axis = 0; axis < 2; axis++) {
						// Apply spring physics if movement is elastic and content has an offset from the view.
						if (m_MovementType == MovementType.Elastic && offset[axis] != 0) {
							float speed = m_Velocity[axis];
							anchoredPos[axis] = Mathf.SmoothDamp(
								m_Content.anchoredPosition[axis],
								m_Content.anchoredPosition[axis] + offset[axis],
								ref speed, m_Elasticity, Mathf.Infinity, deltaTime);
							m_Velocity[axis] = speed;
						}
						// Else stop the velocity on this axis.
						else {
							m_Velocity[axis] = 0;
						}
					}

					if (m_Velocity != Vector2.zero) {
						{
							if (m_MovementType == MovementType.Clamped) {
								offset = CalculateOffset(anchoredPos - m_Content.anchoredPosition);
								anchoredPos += offset;
							}
						}

						SetContentAnchoredPosition(anchoredPos);
					}
				}
			}

			if (m_Dragging && m_Inertia) {
				Vector3 newVelocity = (Vector3)(m_Content.anchoredPosition - m_PrevPosition) / deltaTime;
				newVelocity = Vector3.ClampMagnitude(newVelocity, 2000f);
				m_Velocity = Vector3.Lerp(m_Velocity, newVelocity, deltaTime * 10);
			}

			if (m_ViewBounds != m_PrevViewBounds || m_ContentBounds != m_PrevContentBounds || m_Content.anchoredPosition != m_PrevPosition) {
				UpdateScrollbars(offset);
				m_OnValueChanged.Invoke(normalizedPosition);
				UpdatePrevData();
			}
		}

		#endregion

		#region Override for event handler

		public override void OnBeginDrag(UnityEngine.EventSystems.PointerEventData eventData) {
			base.OnBeginDrag(eventData);
			m_velocityRecorder.StartRecord();
			m_dragStartPageViewItem = m_currentPageViewItem;
		}

		public override void OnDrag(UnityEngine.EventSystems.PointerEventData eventData) {
			base.OnDrag(eventData);
			m_velocityRecorder.AddData(eventData.delta, Time.unscaledTime);
			PageViewItem oldCurrentPage = m_currentPageViewItem;
			m_currentPageViewItem = GetClosestPageViewItem();

			if (m_currentPageViewItem != oldCurrentPage) {
				if (m_onCurrentPageViewItemChangedEvent != null) {
					m_onCurrentPageViewItemChangedEvent(m_currentPageViewItem);
				}
			}
		}

		/// <summary>
		/// 由于是page view，direction上不能出现y方向的滚动
		/// </summary>
		/// <param name="data"></param>
		public override void OnScroll(UnityEngine.EventSystems.PointerEventData data) {
		}

		public override void OnEndDrag(UnityEngine.EventSystems.PointerEventData eventData) {
			base.OnEndDrag(eventData);
			if (!m_Dragging) {
				m_velocityRecorder.StopRecord();
				float velocity = m_velocityRecorder.m_velocity;
				PageViewItem oldPage = m_dragStartPageViewItem;
				m_dragStartPageViewItem = null;
				PageViewItem oldCurrentPage = m_currentPageViewItem;
				if (m_velocityRecorder.m_swipeType != VelocityRecorder.SwipeType.Left
				    && m_velocityRecorder.m_swipeType != VelocityRecorder.SwipeType.Right) {
					// 没有滑动
					m_currentPageViewItem = GetClosestPageViewItem();
				}
				else if (velocity > 1000 && oldPage != null) {
					// 可以滑动
					int newPageIndex = oldPage.m_pageIndex;
					if (m_velocityRecorder.m_swipeType == VelocityRecorder.SwipeType.Left) {
						newPageIndex += 1;
					}
					else {
						newPageIndex -= 1;
					}
					newPageIndex = Mathf.Clamp(newPageIndex, 0, m_pageViewItemList.Count - 1);
					m_currentPageViewItem = m_pageViewItemList[newPageIndex];
#if UNITY_EDITOR
					Debug.Log("Velocity big enough");
#endif
				}
				else {
					// 滑动不够快
					m_currentPageViewItem = GetClosestPageViewItem();
				}
				if (m_currentPageViewItem != oldCurrentPage) {
					if (m_onCurrentPageViewItemChangedEvent != null) {
						m_onCurrentPageViewItemChangedEvent(m_currentPageViewItem);
					}
				}
			}
		}
		#endregion

		#region Private methods
		#endregion
	}
}
