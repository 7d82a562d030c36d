// Stands in for DOTween's Tweener: a tween that moves one value of a target from its start to an end value.
using System;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public class Tweener : Tween
    {
        // Captures the start value; measures the distance for speed-based tweens; sets the value at an eased
        // progress (past 1 for incremental loops).
        Action m_capture;
        Func<float> m_distance;
        Action<float> m_apply;

        internal Tweener()
        {
            m_ease = Ease.OutQuad;
        }

        internal void Setup(UnityEngine.Object target, float duration, Action capture, Func<float> distance, Action<float> apply)
        {
            m_target = target;
            m_duration = duration;
            m_capture = capture;
            m_distance = distance;
            m_apply = apply;
        }

        internal override void Startup()
        {
            if (IsTargetDestroyed()) return;
            m_capture();
            // A speed-based tween got a speed in place of its duration (ignored inside sequences).
            if (m_speedBased && m_parent == null)
            {
                m_duration = m_duration > 0f ? m_distance() / m_duration : 0f;
            }
        }

        internal override void Goto(float time)
        {
            if (IsTargetDestroyed()) return;
            if (m_duration <= 0f)
            {
                m_apply(1f);
                return;
            }
            int loop = (int)(time / m_duration);
            float fraction = time / m_duration - loop;
            if (m_loops >= 0 && loop >= m_loops)
            {
                loop = m_loops - 1;
                fraction = 1f;
            }
            float progress = EaseCurve.Evaluate(m_ease, fraction);
            if (m_loopType == LoopType.Incremental) progress += loop;
            m_apply(progress);
        }
    }
}
