/*
 * Fades a full-area image in to half opacity and out to transparent, tracking PanelState so a show
 * can reverse a running hide and the reverse. Hiding deactivates the object at the end and showing
 * reactivates it first.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

namespace SolneDex
{
	public class MenuButtonOverlay : MonoBehaviour
	{
		public float m_showDuration = 0.5f;
		public float m_hideDuration = 0.5f;

		public float m_showDelay = 0f;
		public float m_hideDelay =0f;
		
		public Action<MenuButtonSubItem, bool> m_onShowEvent;
		public Action<MenuButtonSubItem, bool> m_onHideEvent;

		public PanelState m_state {get; private set;}

		public bool m_isOn{ get { return m_state == PanelState.Openned || m_state == PanelState.Openning;} }

		private Image m_image;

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
			// Starts as open, so a first Hide, instant or not, is accepted.
			m_state = PanelState.Openned;
			m_image = GetComponent<Image >();
		}

		#region Show
		void OnShowComplete()
        {
            m_state = PanelState.Openned;
			m_showSequeue = null;
		}

		void DoShowAimation(float t)
		{
			float time = t * m_showDuration;
			m_showSequeue = DOTween.Sequence();
			var tween = m_image.DOFade(0.5f, time);
			m_showSequeue.Join(tween);


			// Linear ease over a single fade, with no delay applied.
			m_showSequeue.OnComplete(OnShowComplete)
				.SetEase(Ease.Linear);
		}

		public void Show(bool instant)
        {
			float t = 1.0f;
			// Reversing a hide: if it was 40% done, t is 0.6 and the fade back in takes 0.6 of
			// m_showDuration, 0.3 s at the default. The killed hide is completed first, leaving
			// the state Closed so the code below proceeds.
			if (m_state == PanelState.Closing)
			{
				if (m_hideSequeue == null)
				{
					return;
				}

				t = 1 - m_hideSequeue.ElapsedPercentage();
				m_hideSequeue.Kill();
				OnHideComplete();
			}

			// Already open or opening: nothing to do.
			if (m_state != PanelState.Closed)
			{
				return;
			}

			gameObject.SetActive(true);
         
			if (instant)
			{
				var c = m_image.color;
				c.a = 0.5f;
				m_image.color = c;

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
            gameObject.SetActive(false);
			m_hideSequeue = null;
		}

		void DoHideAnimation(float t)
		{
            
			float time = m_hideDuration * t;
			m_hideSequeue = DOTween.Sequence();
			var tween = m_image
				.DOFade(0f, time);
			m_hideSequeue.Join(tween);

			m_hideSequeue.OnComplete(OnHideComplete)
				.SetEase(Ease.Linear);
		}

		public void Hide(bool instant)
		{
			float t = 1.0f;
			// Mirrors Show: a running fade-in is cut short and marked open, and the fade-out gets
			// the fraction of m_hideDuration that the fade-in had left.
			if (m_state == PanelState.Openning)
			{
				if (m_showSequeue == null)
				{
					return;
				}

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
				Color c = m_image.color;
				c.a = 0;
				m_image.color = c ;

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
