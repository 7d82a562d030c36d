/*
 * Sequence step that fades a CanvasGroup's alpha from 0 to 1 over m_duration with DOTween. The
 * tween's callback marks the step complete.
 */
using UnityEngine;
using DG.Tweening;

namespace SolneDex.SeqAction
{
	public class CanvasGroupFadeInAction : BaseSequenceAction
	{
		public CanvasGroup m_canvasGroup;
		public float m_duration;

		protected override void OnUpdate (float dt)
		{
			base.OnUpdate (dt);
		}

		void AnimComplete ()
		{
			m_isComplete = true;
		}

		protected override void OnStart ()
		{
			m_canvasGroup.alpha = 0;
			m_canvasGroup.DOFade (1, m_duration).OnComplete (AnimComplete);
			base.OnStart ();
		}

		protected override void OnComplete ()
		{
			// Snapping alpha to 1 and killing the tween finishes the fade even after a skip or
			// timeout.
			m_canvasGroup.alpha = 1;
			m_canvasGroup.DOKill (false);
			base.OnComplete ();
		}
	}
}
