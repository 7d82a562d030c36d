/*
 * A dart that flies to a bubble graphic and reports its arrival. The calls go in order. Init drops
 * earlier handlers and the old target. SetTarget stores a reference and a position, and
 * AimToTarget turns the dart toward it. Fire starts the tween, and m_onTargetReachEvent is raised
 * when the tween ends.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Dart of the colour remover: aims at a bubble graphic, flies to it and reports the hit.
    /// </summary>
    public class DartEntity : EntityBase
    {
        private const float FlyDuration = 0.3f;

        public RecyclableGameObjectRef m_targeObjectRef { get; private set; }
        public event Action<DartEntity> m_onTargetReachEvent;

        private Vector3 m_targetPosition;

        public void Init()
        {
            m_onTargetReachEvent = null;
            m_targeObjectRef = null;
        }

        public void SetTarget(BubbleGraphic target)
        {
            m_targeObjectRef = target.GetRef();
            m_targetPosition = target.m_cachedTr.position;
        }

        public void AimToTarget()
        {
            Vector2 dir = m_targetPosition - m_cachedTr.position;
            // The -90 gives a target straight above zero rotation.
            m_cachedTr.rotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg - 90f);
        }

        public void Fire()
        {
            // While the reference still reports valid, the dart flies to the bubble's current
            // position; otherwise it flies to the one saved by SetTarget.
            if (m_targeObjectRef.IsValid())
            {
                m_targetPosition = m_targeObjectRef.m_refObject.m_cachedTr.position;
            }
            m_targetPosition.z = m_cachedTr.position.z;
            m_cachedTr.DOMove(m_targetPosition, FlyDuration).SetEase(Ease.InSine).OnComplete(OnReach);
        }

        private void OnReach()
        {
            if (m_onTargetReachEvent != null)
            {
                m_onTargetReachEvent(this);
            }
        }
    }
}
