// Stands in for DOTween's Tween: the timeline shared by tweeners and sequences (delay, loops, ease, callbacks, kill).
using System;
using System.Collections;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal UnityEngine.Object m_target;
        internal Sequence m_parent;
        internal float m_duration;
        internal float m_delay;
        internal int m_loops = 1;
        internal LoopType m_loopType;
        internal Ease m_ease;
        internal bool m_speedBased;
        internal TweenCallback m_onComplete;
        internal TweenCallback m_onPlay;
        internal bool m_started;
        internal bool m_completed;
        internal bool m_killed;
        float m_elapsed;

        internal Tween()
        {
            TweenManager.Instance.Add(this);
        }

        // Length of all loops, without the delay; infinite loops never end.
        internal float FullDuration
        {
            get { return m_loops < 0 ? float.PositiveInfinity : m_duration * m_loops; }
        }

        // Captures start values when the tween first plays, after its delay.
        internal abstract void Startup();

        // Sets the tween's values for a time within its loops.
        internal abstract void Goto(float time);

        internal virtual bool HasTarget(object target)
        {
            return ReferenceEquals(m_target, target);
        }

        // A tween whose target object was destroyed is dead.
        internal virtual bool IsTargetDestroyed()
        {
            return !ReferenceEquals(m_target, null) && m_target == null;
        }

        internal void Begin()
        {
            m_started = true;
            Startup();
            if (m_onPlay != null) m_onPlay();
        }

        internal void Finish()
        {
            m_completed = true;
            if (m_onComplete != null) m_onComplete();
        }

        internal void Update(float deltaTime)
        {
            m_elapsed += deltaTime;
            if (m_elapsed < m_delay) return;
            if (!m_started) Begin();
            if (m_killed) return;
            float time = Math.Min(m_elapsed - m_delay, FullDuration);
            Goto(time);
            if (time >= FullDuration && !m_killed)
            {
                Finish();
                Kill();
            }
        }

        public float ElapsedPercentage(bool includeLoops = true)
        {
            float duration = includeLoops ? FullDuration : m_duration;
            return duration > 0 ? Math.Min(1f, Math.Max(0f, m_elapsed - m_delay) / duration) : 1f;
        }

        // Tweens play as soon as they are created; Play only confirms it.
        public Tween Play()
        {
            return this;
        }

        // Nested tweens are controlled by their sequence and can't be killed alone.
        public void Kill(bool complete = false)
        {
            if (m_killed || m_parent != null) return;
            if (complete && !m_completed && m_loops >= 0)
            {
                if (!m_started) Begin();
                Goto(FullDuration);
                Finish();
            }
            m_killed = true;
            TweenManager.Remove(this);
        }

        public YieldInstruction WaitForCompletion()
        {
            return TweenManager.Instance.StartCoroutine(WaitForCompletionRoutine());
        }

        IEnumerator WaitForCompletionRoutine()
        {
            while (!m_killed && !m_completed)
            {
                yield return null;
            }
        }
    }
}
