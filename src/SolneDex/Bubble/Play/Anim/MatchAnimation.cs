/*
 * Animates same-color matches. On the context's match event, every affected bubble is flagged
 * pending destroy, and after one frame each is handled by its own coroutine, staggered by how deep
 * it sits in the match. Each coroutine tells the level that the bubble's neighbors changed, then
 * asks the bubble to remove itself. The match animation plays only when that call returns false.
 */
using SolneDex.Bubble.Audio;
using SolneDex.Bubble.Play;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SolneDex.Bubble.Play.Anim
{
    /// <summary>
    /// 相同颜色消除时的动画
    /// </summary>
    public class MatchAnimation : MonoBehaviour
    {
        private GameLevel m_gamelevel;
        private BubbleAnimationManager m_bubbleAnimationManager;


        void Start()
        {
            m_gamelevel = CachedMonoBehavior<GameLevel>.Instance;
            m_gamelevel.m_gameContext.m_onMatchBubbleEvent += OnMatchBubble;
            m_bubbleAnimationManager = CachedMonoBehavior<BubbleAnimationManager>.Instance;
        }

        private void OnMatchBubble(BubbleEntity startBubble, List<BubbleEntity> effectedBubbleList)
        {
            StartCoroutine(MatchCoroutine(startBubble, effectedBubbleList));
        }

        private IEnumerator MatchCoroutine(BubbleEntity startBubble, List<BubbleEntity> bubbleList)
        {
            List<BubbleEntity> list = ListPool<BubbleEntity>.Get();
            foreach (var item in bubbleList)
            {
                item.m_isPendingDestroy = true;
                list.Add(item);
            }
            yield return null;
            foreach (var item in list)
            {
                // The delay grows by 50 ms per match depth on top of a 0.1 second base. For
                // example, depth 0 waits 0.1 s and depth 3 waits 0.25 s.
                var delay = item.m_matchDepth * 50f / 1000f + 0.1f;
                ProcessWithDelay(item, delay);
            }
            ListPool<BubbleEntity>.Release(list);
            // These blocks start as soon as the per-bubble coroutines are launched, not when those
            // coroutines finish.
            m_gamelevel.m_gameContext.BlockHang(0.1f);
            m_gamelevel.m_gameContext.BlockScroll(0.1f);
        }

        private void ProcessWithDelay(BubbleEntity bubble, float delay)
        {
            StartCoroutine(ProcessWithDelayCoroutine(bubble, delay));
        }

        private IEnumerator ProcessWithDelayCoroutine(BubbleEntity bubble, float delay)
        {
            if (delay > 0)
            {
                yield return new WaitForSeconds(delay);
            }
            m_gamelevel.NotifyBubbleNeighborAddOrRemove(bubble, true);
            if (bubble.TriggerRemovedByOther(BubbleType.Type.RegularBubble))
            {
                yield break;
            }
            m_bubbleAnimationManager.ShowMatchAnimation(bubble);
        }
    }
}
