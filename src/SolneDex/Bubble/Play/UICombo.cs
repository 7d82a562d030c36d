/*
 * Reacts to combo changes by adding bonus score and sliding a combo counter in from the right side
 * of the view. Start hides the UI root and subscribes to the combo and scene-layout events.
 * DoLayout then works out the shown and hidden positions from the game camera's width. Each combo
 * step adds 100 to 1600 points. From a combo of 3 upward, the label slides in and a coroutine
 * timer hides it after ComboVisibleTime; a combo of 0 hides it at once.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using SolneDex.Bubble.Play.Event;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
	
	public class UICombo : MonoBehaviour
	{
		Vector3 m_defaultLocalPosition;
		Vector3 m_hideLocalPosition;
		[SerializeField]
		private TMPro.TextMeshPro comboLabel;
		[SerializeField]
		private SpriteRenderer comboSpriteRender;

		bool IsShowingCombo = false;
		[SerializeField]
		bool ShowComboIfGreatThan=false;
		[SerializeField]
		float ComboVisibleTime = 1.0f;
		[SerializeField]
		float showSpeed=3f;
		[SerializeField]
		float hideSpeed=2f;

	
		[SerializeField] Animation _animation;
		[SerializeField] Transform m_uiRoot;
		float m_delay=0f;

		void Start ()
		{
			m_delay=0f;
			IsShowingCombo=false;

			if(m_uiRoot==null)m_uiRoot=transform.GetChild(0);
			m_uiRoot.gameObject.SetActive(false);
			GameEvent.m_onComboChangedEvent+=OnComboChange;

			CurrentEventManager.Subscribe<OnSceneLayoutFinishEvent>(OnSceneLayoutFinish);
		}

		void OnDestroy()
		{
			GameEvent.m_onComboChangedEvent-=OnComboChange;
			CurrentEventManager.Unsubscribe<OnSceneLayoutFinishEvent>(OnSceneLayoutFinish);

		}

		void OnSceneLayoutFinish(OnSceneLayoutFinishEvent e)
		{
			DoLayout();
		}

		void DoLayout()
		{
			var camera = this.FindObjectOfTypeInCache<GamePlayUIManager>().m_gameCamera;
			// x is half the orthographic camera's view width. The hidden spot puts the sprite's
			// centre half its width beyond x, which leaves it just outside that edge; the shown
			// spot puts it half its width inside.
			var x = camera.orthographicSize * camera.aspect;
			var pos = m_uiRoot.localPosition;

			m_hideLocalPosition = new Vector3(x+comboSpriteRender.sprite.bounds.size.x/2,pos.y,pos.z);
			m_defaultLocalPosition=new Vector3(x-comboSpriteRender.sprite.bounds.size.x/2,pos.y,pos.z);
			m_uiRoot.localPosition = m_hideLocalPosition;
		}

		void OnComboChange(int oldCombo,int newCombo )
		{
			if (newCombo == 0)
			{
				m_delay=0f;
				HideCombo();
			}
			else 
			{
				var i= newCombo;
				// Clamps to 1..5 and then subtracts 1, so the bonus is 2^i*100: combo 1 gives 100,
				// combo 3 gives 400, and combo 5 or more gives 1600.
				i = Mathf.Clamp(i, 1, 5)-1;
				var score = (int)Mathf.Pow(2, i)*100 ;

				this.FindObjectOfTypeInCache<BubbleScoreManager>().AddScore(score);

				if (newCombo >= 3 )
				{
					ShowCombo(ComboVisibleTime);
				}
			}
		}

		IEnumerator Timer()
		{
			// The timer runs until the delay drains, and ShowCombo can refill the delay while the
			// loop is still running.
			while (m_delay > 0)
			{
				m_delay-=Time.deltaTime;
				yield return null;
			}
			OnTimeout();
		}
		void OnTimeout()
		{
			HideCombo();
		}

		void ShowCombo(float time)
		{
			// The time is added but the remaining delay is capped at ComboVisibleTime, so repeated
			// combos reset the timer to full rather than stacking it.
			m_delay+=time;
			m_delay = Mathf.Clamp(m_delay,0,ComboVisibleTime);

			var count = this.FindObjectOfTypeInCache<ComboTracker>().m_comboCount;
			comboLabel.text=count.ToString();
			_animation.Play();
			// If the combo is already shown, only the label and animation refresh; the running
			// Timer picks up the refilled delay.
			if(IsShowingCombo)return;

			IsShowingCombo = true;
			m_uiRoot.gameObject.SetActive(true);
			m_uiRoot.DOKill();
			m_uiRoot.DOLocalMove(m_defaultLocalPosition,showSpeed).SetSpeedBased().SetEase (Ease.OutBack);
			StartCoroutine(Timer());
		}

		void HideCombo()
		{
			if(!IsShowingCombo)return;

			IsShowingCombo = false;
			// Stops a slide-in still running on m_uiRoot.
			m_uiRoot.DOKill();
			m_uiRoot.DOLocalMove(m_hideLocalPosition,hideSpeed).SetSpeedBased().OnComplete(() => 
					{
						m_uiRoot.gameObject.SetActive(false);
					});

		}
	}
}
