/*
 * A slot that moves its bubble to the target slot along a short arc. FillTargetSlot chooses the
 * bubble to send. A coroutine then marks it incoming on the target, tweens it along a three-point
 * path, and calls OnDropComplete so the target adopts it.
 */
using DG.Tweening;
using SolneDex.GameObjectPool;
using System.Collections;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    public class TurretBubbleSlot : BaseAmmoSlot
    {
        [SerializeField]
        private BubbleSlotName _order;
        public override BubbleSlotName m_order => _order;

        [SerializeField]
        private float _dropSpeed = 4f;

        public override void FillSlot(BubbleEntity ammo, float speed = -1f)
        {
            base.FillSlot(ammo, speed);
        }

        private IEnumerator DropBubbleToTargetCoroutine()
        {
            ReparentToMovingRoot(m_dropingBubble.m_bubbleGraphic);
            var pos1 = m_dropingBubble.m_bubbleGraphic.m_cachedTr.position;
            var pos2 = pos1;
            // The middle point sits halfway across in x and 0.5 above the start. For example, from
            // (0,0) to (2,-1) it is (1,0.5), with all three points on the start's z.
            pos2.y += 0.5f;            
            var pos3 = m_targetBubbleSlot.m_transform.position;
            pos3.z = pos1.z;
            pos2.x = pos1.x + (pos3.x - pos1.x) / 2;
            pos2.z = pos3.z;
            // SetSpeedBased makes _dropSpeed a speed in units per second, so longer paths take
            // longer.
            Tween tween = m_dropingBubble.m_bubbleGraphic.m_cachedTr.DOPath(new Vector3[3] { pos1, pos2, pos3 }, _dropSpeed, PathType.CatmullRom, PathMode.Full3D, 10)
                .SetSpeedBased();
            yield return tween.WaitForCompletion();
        }

        private IEnumerator DropBubbleCoroutine()
        {
            m_targetBubbleSlot.OnStartDropBubble(m_dropingBubble);
            yield return StartCoroutine(DropBubbleToTargetCoroutine());
            OnDropComplete();
        }

        public override void FillTargetSlot(BubbleEntity bubble = null, float speed = -1f)
        {
            if (m_dropingBubble != null)
            {
                Debug.LogError("Dropping");
                return;
            }
            // An occupied target, or one already receiving a bubble, makes the call return
            // silently. Passing a bubble while holding one, or passing none while holding none, is
            // logged as an error.
            if (m_targetBubbleSlot.m_bubble != null || m_targetBubbleSlot.m_incomingBubble != null)
            {
                return;
            }
            if ((bubble != null && m_bubble != null) || (bubble == null && m_bubble == null))
            {
                Debug.LogError("Error");
                return;
            }
            if (bubble != null)
            {
                m_dropingBubble = bubble;
            }
            else if (m_bubble != null)
            {
                m_dropingBubble = m_bubble;
                m_bubble = null;
            }
            StartCoroutine(DropBubbleCoroutine());
        }
    }
}
