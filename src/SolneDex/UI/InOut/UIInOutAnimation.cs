using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

namespace SolneDex.UI.InOut
{
    /// <summary>
    /// In and Out animations of a UI object: a move from an offset, a scale and a fade of its
    /// CanvasGroup. In activates the object first; Out deactivates it once done.
    /// </summary>
    public class UIInOutAnimation : MonoBehaviour
    {
        [Serializable]
        public class AnimationEvent : UnityEvent<InOutAnimationSetInfo, bool>
        {
        }

        /// <summary>
        /// The hidden state that In starts from and Out ends at; the shown state is the authored
        /// position and scale with alpha 1.
        /// </summary>
        [Serializable]
        public class InOutAnimationSetInfo
        {
            public float m_duration = 0.3f;
            public Ease m_ease = Ease.OutBack;
            public Vector3 m_offset;
            public float m_scale = 1f;
            public float m_alpha = 1f;
            public AnimationEvent m_onAnimtionStartEvent = new AnimationEvent();
            public AnimationEvent m_onAnimtionCompleteEvent = new AnimationEvent();
        }

        [SerializeField]
        private InOutAnimationSetInfo m_inAnimation = new InOutAnimationSetInfo();
        [SerializeField]
        private InOutAnimationSetInfo m_outAnimation = new InOutAnimationSetInfo { m_ease = Ease.InBack };

        private bool m_inited;
        private CanvasGroup m_canvasGroup;
        private Vector3 m_shownPosition;
        private Vector3 m_shownScale;

        private InOutAnimationSetInfo m_playingSet;
        private bool m_playingInstant;
        private Sequence m_sequence;

        public InOutAnimationSetInfo GetAnimationSet(UIAnimationType type)
        {
            return type == UIAnimationType.In ? m_inAnimation : m_outAnimation;
        }

        public bool IsAnimating(UIAnimationType type)
        {
            return m_playingSet != null && m_playingSet == GetAnimationSet(type);
        }

        /// <summary>
        /// Jumps a running animation to its end, raising its complete event.
        /// </summary>
        public void FinishAllAnimation()
        {
            if (m_sequence != null)
            {
                m_sequence.Kill();
                m_sequence = null;
            }
            if (m_playingSet != null)
            {
                OnAnimationComplete();
            }
        }

        public void PlayAnimation(UIAnimationType type, bool instant)
        {
            FinishAllAnimation();
            InOutAnimationSetInfo animSet = GetAnimationSet(type);
            bool isIn = type == UIAnimationType.In;
            if (isIn)
            {
                gameObject.SetActive(true);
            }
            Init();
            if (isIn)
            {
                ApplyState(m_shownPosition + animSet.m_offset, animSet.m_scale, animSet.m_alpha);
            }

            m_playingSet = animSet;
            m_playingInstant = instant;
            animSet.m_onAnimtionStartEvent.Invoke(animSet, instant);
            // A start handler may have finished this animation already.
            if (m_playingSet != animSet)
            {
                return;
            }
            if (instant || animSet.m_duration <= 0)
            {
                OnAnimationComplete();
                return;
            }

            Vector3 position = isIn ? m_shownPosition : m_shownPosition + animSet.m_offset;
            float scale = isIn ? 1f : animSet.m_scale;
            m_sequence = DOTween.Sequence();
            m_sequence.Join(transform.DOLocalMove(position, animSet.m_duration, false).SetEase(animSet.m_ease));
            m_sequence.Join(transform.DOScale(m_shownScale * scale, animSet.m_duration).SetEase(animSet.m_ease));
            if (m_canvasGroup != null)
            {
                m_sequence.Join(m_canvasGroup.DOFade(isIn ? 1f : animSet.m_alpha, animSet.m_duration));
            }
            m_sequence.OnComplete(OnAnimationComplete);
        }

        /// <summary>
        /// The shown state is read the first time an animation plays, before anything has moved.
        /// </summary>
        private void Init()
        {
            if (m_inited)
            {
                return;
            }
            m_inited = true;
            m_canvasGroup = GetComponent<CanvasGroup>();
            m_shownPosition = transform.localPosition;
            m_shownScale = transform.localScale;
        }

        private void ApplyState(Vector3 position, float scale, float alpha)
        {
            transform.localPosition = position;
            transform.localScale = m_shownScale * scale;
            if (m_canvasGroup != null)
            {
                m_canvasGroup.alpha = alpha;
            }
        }

        /// <summary>
        /// Out leaves the object inactive but back in its shown state, so a later direct
        /// activation shows it normally.
        /// </summary>
        private void OnAnimationComplete()
        {
            InOutAnimationSetInfo animSet = m_playingSet;
            bool instant = m_playingInstant;
            m_playingSet = null;
            m_sequence = null;

            ApplyState(m_shownPosition, 1f, 1f);
            if (animSet == m_outAnimation)
            {
                gameObject.SetActive(false);
            }
            animSet.m_onAnimtionCompleteEvent.Invoke(animSet, instant);
        }
    }
}
