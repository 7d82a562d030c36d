/*
 * Animates one menu entry between an open pose, recorded from its anchored position in Awake, and
 * a closed pose at the anchor origin with zero scale and half alpha, deactivating its first child
 * while closed. Show and Hide share the PanelState machine: a call during the opposite animation
 * completes that animation early and runs its own for only the remaining fraction, while a call in
 * the same direction is ignored.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

namespace SolneDex
{
	/// <summary>
	/// None is never stored by the panels; MenuButton.GetState returns it for sub-items in
	/// differing states.
	/// </summary>
	public enum PanelState
	{
		None,
		Closing,
		Closed,
		Openning,
		Openned
	}

	public class MenuButtonSubItem : MonoBehaviour
	{
		public float m_showDuration = 0.5f;
		public float m_hideDuration = 0.5f;

		public float m_showDelay = 0f;
		public float m_hideDelay =0f;
		
		public Action<MenuButtonSubItem, bool> m_onShowEvent;
		public Action<MenuButtonSubItem, bool> m_onHideEvent;

		public PanelState m_state {get; private set;}

		public bool m_isOn{ get { return m_state == PanelState.Openned || m_state == PanelState.Openning;} }

		public CanvasGroup m_canvasGroup{get;private set;}

		public Vector2 m_openPosition{get;private set;}
		public Transform m_contentTransform {get;private set;}

		private Sequence m_showSequeue;
		private Sequence m_hideSequeue;

		private RectTransform _cachedTr;

		public RectTransform m_cachedTr {
			get {
				if(_cachedTr==null)
					_cachedTr = this.transform as RectTransform;
				return _cachedTr;
			}
		}

		void Awake()
		{
			// The open pose comes from the layout at wake-up, and the state starts open so the
			// instant hide from MenuButton.Start moves it straight to the closed pose.
			m_openPosition = m_cachedTr.anchoredPosition;
			m_state = PanelState.Openned;
			// The first child holds the visible content toggled by Show and Hide.
			m_contentTransform = m_cachedTr.GetChild(0);
			m_canvasGroup = GetComponent<CanvasGroup >();
		}

		#region Show
		void OnShowComplete()
		{
			m_state = PanelState.Openned;
			m_showSequeue = null;
		}

		void DoShowAimation(float t)
		{
			// The configured delay applies only to a full-length run; a reversal (t below 1)
			// starts at once.
			var delay = Mathf.Approximately(t, 1.0f) ? m_showDelay : 0f;
			float time = t * m_showDuration;
			m_showSequeue = DOTween.Sequence();
			var tween = m_cachedTr.DOAnchorPos(m_openPosition, time);
			m_showSequeue.Join(tween);
			tween = m_cachedTr.DOScale(Vector3.one, time);
			m_showSequeue.Join(tween);
			tween = m_canvasGroup.DOFade(1.0f, time);
			m_showSequeue.Join(tween);

			m_showSequeue.SetDelay(delay)
				.OnComplete(OnShowComplete)
				.SetEase(Ease.Linear);
		}

		public void Show(bool instant)
		{
			float t = 1.0f;
			if (m_state == PanelState.Closing)
			{
				if (m_hideSequeue == null)
				{
					return;
				}

				// A hide 25% done gives t = 0.75, so the show lasts 0.375 s with the default 0.5 s
				// duration.
				t = 1 - m_hideSequeue.ElapsedPercentage();
				m_hideSequeue.Kill();
				OnHideComplete();
			}

			if (m_state != PanelState.Closed)
			{
				return;
			}

			m_contentTransform.gameObject.SetActive(true);
         
			if (instant)
			{
				m_cachedTr.anchoredPosition = m_openPosition;
				m_cachedTr.localScale = Vector3.one;
				m_canvasGroup.alpha = 1.0f;

				OnShowComplete();
			}
			else
			{ 
				m_state = PanelState.Openning;
				DoShowAimation(t);
			}
		}
		#endregion

		#region Hide
		void OnHideComplete()
		{
			m_state = PanelState.Closed;
			m_contentTransform.gameObject.SetActive(false);
			m_hideSequeue = null;
		}

		void DoHideAnimation(float t)
		{
			var delay = Mathf.Approximately(t, 1.0f) ? m_hideDelay : 0f;
			float time = m_hideDuration * t;
			m_hideSequeue = DOTween.Sequence();
			var tween = m_cachedTr
				.DOAnchorPos(Vector2.zero, time);
			m_hideSequeue.Join(tween);
			tween = m_cachedTr
				.DOScale(Vector3.zero, time);
			m_hideSequeue.Join(tween);
			tween = m_canvasGroup
				.DOFade(0.5f, time);
			m_hideSequeue.Join(tween);

			m_hideSequeue.SetDelay(delay)
				.OnComplete(OnHideComplete)
				.SetEase(Ease.Linear);
		}

		public void Hide(bool instant)
		{
			float t = 1.0f;
			if (m_state == PanelState.Openning)
			{
				if (m_showSequeue == null)
				{
					return;
				}

				// Same reversal as in Show, with the roles of the two sequences swapped.
				t = 1 - m_showSequeue.ElapsedPercentage();
				m_showSequeue.Kill();
				OnShowComplete();
			}

			if (m_state != PanelState.Openned)
			{
				return;
			}

			if (instant)
			{
				m_cachedTr.anchoredPosition = Vector2.zero;
				m_cachedTr.localScale = Vector3.zero;
				m_canvasGroup.alpha = 0.5f;

				OnHideComplete();
			}
			else
			{ 
				m_state = PanelState.Closing;
				DoHideAnimation(t);
			}
		} 
		#endregion
	}
}
