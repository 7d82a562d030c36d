/*
 * Base for ammo slots that pass bubbles along a chain. Each slot holds at most one bubble, points
 * at the slot it feeds, and tracks one bubble arriving and one leaving. A transfer starts with
 * FillTargetSlot on the sender, which marks the bubble as incoming on the target. Later,
 * OnDropComplete clears the sender's dropping bubble and makes the target adopt the incoming one.
 * FillSlot instead places a bubble directly, with no transfer.
 */
using SolneDex.Bubble.Audio;
using SolneDex.Bubble.Play;
using System;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    public abstract class BaseAmmoSlot : MonoBehaviour
    {
        public abstract BubbleSlotName m_order { get; }
        public event Action<BaseAmmoSlot> m_onFillCompleteEvent;
        public event Action<BaseAmmoSlot> m_onDropCompleteEvent;
        public event Action<BaseAmmoSlot> m_onHasBubbleEvent;
        public Transform m_transform { get; private set; }
        public Transform m_movingRootTr;
        public BaseAmmoSlot m_targetBubbleSlot;

        public float m_moveDuration { get; set; }

        public bool m_requestFillBubble { get; set; }

        public virtual BubbleEntity m_bubble { get; protected set; }

        public BubbleEntity m_incomingBubble { get; protected set; }

        public BubbleEntity m_dropingBubble { get; protected set; }

        protected virtual void Awake()
        {
            m_transform = transform;
            m_moveDuration = 0.5f;
        }

        public Vector3 m_localScale => m_transform.localScale;

        public Vector3 m_position => m_transform.position;

        public virtual void FillSlot(BubbleEntity bubble, float speed = -1f)
        {
            // A direct fill is refused, with an error log, when the slot already holds a bubble or
            // a transfer is under way.
            if (m_bubble != null || IsBusy)
            {
                Debug.LogError("error");
                return;
            }
            m_bubble = bubble;
            bubble.m_bubbleGraphic.m_cachedTr.position = m_position;
            OnFillComplete();
        }

        public virtual void FillTargetSlot(BubbleEntity bubble = null, float speed = -1f)
        {
            // Passes on the given bubble, or else the held one.
            if (m_bubble == null && bubble == null || IsBusy)
            {
                Debug.LogError("error");
                return;
            }
            // When no bubble is passed, ConsumeAmmo takes the held bubble out of the slot and it
            // becomes the one dropping.
            m_dropingBubble = bubble != null ? bubble : ConsumeAmmo();        
            m_targetBubbleSlot.OnStartDropBubble(m_dropingBubble);
            // Only a speed of exactly 0 completes the transfer here. With any other speed, the
            // sender stays busy until OnDropComplete is called, as the derived turret slot does
            // after its own movement.
            if (speed == 0f)
            {
                OnDropComplete();
            }
        }

        protected virtual void OnFinishDropBubble()
        {
            // This requires OnStartDropBubble to have set the incoming bubble first; otherwise it
            // logs an error and leaves the slot unchanged.
            if (m_incomingBubble == null)
            {
                Debug.LogError("error");
                return;
            }
            m_bubble = m_incomingBubble;
            m_incomingBubble = null;
            m_bubble.m_bubbleGraphic.m_cachedTr.position = m_position;
            // The bubble is first moved to the slot's world position and then reparented keeping
            // that position. After that, its scale is reset and its local z is zeroed so it sits
            // flat under the slot.
            m_bubble.m_bubbleGraphic.m_cachedTr.SetParent(m_transform, worldPositionStays: true);
            var pos = m_bubble.m_bubbleGraphic.m_cachedTr.localPosition;
            pos.z = 0f;
            m_bubble.m_bubbleGraphic.m_cachedTr.localScale = Vector3.one;
            m_bubble.m_bubbleGraphic.m_cachedTr.localPosition = pos;
            m_onHasBubbleEvent?.Invoke(this);
        }

        public virtual void OnStartDropBubble(BubbleEntity bubble)
        {
            m_incomingBubble = bubble;
        }

        public virtual BubbleEntity ConsumeAmmo()
        {
            BubbleEntity result = m_bubble;
            m_bubble = null;
            return result;
        }

        protected virtual void OnFillComplete()
        {
            m_bubble.m_bubbleGraphic.m_cachedTr.SetParent(m_transform, false);
            m_bubble.m_bubbleGraphic.m_cachedTr.localPosition = Vector3.zero;
            m_bubble.m_bubbleGraphic.m_cachedTr.localScale = Vector3.one;

            m_onHasBubbleEvent?.Invoke(this);
            m_onFillCompleteEvent?.Invoke(this);
        }

        protected virtual void OnDropComplete()
        {
            m_dropingBubble = null;
            m_targetBubbleSlot.OnFinishDropBubble();
            m_onDropCompleteEvent?.Invoke(this);
        }

        public virtual bool IsBusy
        {
            get
            {
                if (m_incomingBubble == null)
                {
                    return m_dropingBubble != null;
                }
                return true;
            }
        }

        protected void ReparentToMovingRoot(BubbleGraphic bubbleUI)
        {
            // Reparents the bubble under the moving root while keeping its world position, then
            // resets its scale and zeroes its local z.
            if (!(bubbleUI.m_cachedTr == m_movingRootTr))
            {
                bubbleUI.m_cachedTr.SetParent(m_movingRootTr, worldPositionStays: true);
                bubbleUI.m_cachedTr.localScale = Vector3.one;
                var pos = bubbleUI.m_cachedTr.localPosition;
                pos.z = 0f;
                bubbleUI.m_cachedTr.localPosition = pos;
            }
        }
    }
}
