/*
 * Runs the bomb explosion. On the context's explosion event, a coroutine snapshots the affected
 * bubbles and waits one frame. It then plays the bomb's match animation and the explosion sound,
 * and removes each affected bubble as hit by the bomb's type. Bubbles whose removal call returns
 * false get a match animation 0.1 seconds later, and those returning true get none.
 */
using SolneDex.Bubble.Audio;
using SolneDex.Bubble.Play;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SolneDex.Bubble.Play.Anim
{
    /// <summary>
    /// 炸弹爆炸动画
    /// </summary>
    public class ExplosionAnimation : MonoBehaviour
    {
        private GameLevel m_gameLeve;
        private BubbleAnimationManager m_bubbleAnimationManager;

        private void Start()
        {
            m_gameLeve = CachedMonoBehavior<GameLevel>.Instance;
            m_gameLeve.m_gameContext.m_onExplosionBubblesEvent += OnExplosionBubblesEvent;
            m_bubbleAnimationManager = CachedMonoBehavior<BubbleAnimationManager>.Instance;
        }

        private void OnExplosionBubblesEvent(BubbleEntity bombBubble, List<BubbleEntity> bubblesList)
        {
            StartCoroutine(ExplosionCoroutine(bombBubble, bubblesList));
        }

        private IEnumerator ExplosionCoroutine(BubbleEntity bombBubble, List<BubbleEntity> bubbleList)
        {
            List<BubbleEntity> list = ListPool<BubbleEntity>.Get();
            foreach (BubbleEntity item in bubbleList)
            {
                // Only bubbles already flagged pending destroy are processed; any other bubble is
                // logged as an error and left out of the snapshot.
                if (!item.m_isPendingDestroy)
                {
                    Debug.LogError("match a Not busy bubble??");
                    continue;
                }
                list.Add(item);
            }
            yield return null;

            m_bubbleAnimationManager.ShowMatchAnimation(bombBubble);
            AudioManager.Instance.PlaySound(SfxSoundType.Sfx_Explosion, null);

            foreach (BubbleEntity item in list)
            {
                if (!item.TriggerRemovedByOther(bombBubble.m_bubbleType))
                {
                    m_bubbleAnimationManager.ShowMatchAnimation(item, 0.1f);
                }
            }
            list.Clear();
            ListPool<BubbleEntity>.Release(list);
            // BlockHang is called only after every removal has been triggered, with a half-second
            // window.
            m_gameLeve.m_gameContext.BlockHang(0.5f);           
        }
    }
}
