// Stands in for DOTween's Sequence: a timeline of nested tweens placed by Append, Join and AppendInterval.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        struct Item
        {
            public float m_start;
            public Tween m_tween;
        }

        readonly List<Item> m_items = new List<Item>();
        float m_lastStart;

        internal Sequence()
        {
            m_ease = Ease.Linear;
        }

        public Sequence Append(Tween t)
        {
            return Insert(m_duration, t);
        }

        public Sequence Join(Tween t)
        {
            return Insert(m_lastStart, t);
        }

        public Sequence AppendInterval(float interval)
        {
            m_lastStart = m_duration;
            m_duration += interval;
            return this;
        }

        Sequence Insert(float start, Tween t)
        {
            t.m_parent = this;
            TweenManager.Remove(t);
            m_items.Add(new Item { m_start = start, m_tween = t });
            m_lastStart = start;
            m_duration = Math.Max(m_duration, start + t.FullDuration);
            return this;
        }

        internal override bool HasTarget(object target)
        {
            foreach (var item in m_items)
            {
                if (item.m_tween.HasTarget(target)) return true;
            }
            return base.HasTarget(target);
        }

        internal override void Startup()
        {
        }

        // Nested tweens start (capturing their start values), move and complete in the order they were added.
        internal override void Goto(float time)
        {
            // Nested tweens play once: later loops of the sequence don't replay them, unlike
            // DOTween.
            float position = m_duration > 0f ? EaseCurve.Evaluate(m_ease, time / m_duration) * m_duration : time;
            foreach (var item in m_items)
            {
                var t = item.m_tween;
                if (position < item.m_start) continue;
                if (!t.m_started) t.Begin();
                float local = Math.Min(position - item.m_start, t.FullDuration);
                t.Goto(local);
                if (local >= t.FullDuration && !t.m_completed) t.Finish();
            }
        }
    }
}
