/*
 * Plays the lightning clear. On the context's light event, a coroutine keeps only the affected
 * bubbles already flagged pending destroy and waits one frame. It then starts the lightning effect
 * from the light bubble and removes each kept bubble as hit by the light type. Bubbles whose
 * removal returns false get a destroy animation 0.2 seconds later, and hanging is blocked for half
 * a second once all removals are triggered.
 */
using SolneDex.Bubble.Play;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SolneDex.Bubble.Play.Anim
{
    /// <summary>
    /// 闪电动画动画
    /// </summary>
    public class LightAnimaton : MonoBehaviour
    {
        private GameLevel m_gameLeve;
        private BubbleAnimationManager m_bubbleAnimationManager;

        private void Start()
        {
            m_gameLeve = CachedMonoBehavior<GameLevel>.Instance;
            m_gameLeve.m_gameContext.m_onLightBubblesEvent += OnLightBubbles;
            m_bubbleAnimationManager = CachedMonoBehavior<BubbleAnimationManager>.Instance;
        }

        private void OnLightBubbles(BubbleEntity lightBubble, List<BubbleEntity> effectedBubbleList)
        {
            StartCoroutine(LightCoroutine(lightBubble, effectedBubbleList));
        }

        /// <summary>
        /// Windmill bubbles skip the match animation and ignore the delay: only the head of a
        /// windmill group calls OnBubbleHang, and the other members do nothing. Every other bubble
        /// type gets the delayed match animation.
        /// </summary>
        private void ShowDestroyAnimation(BubbleEntity bubble, float delay)
        {
            if (bubble.m_bubbleType == BubbleType.Type.WindMillBubble)
            {
                if (!bubble.m_gridSpace.IsGroupHead)
                    return;
                bubble.OnBubbleHang();
            }
            else
            {
                m_bubbleAnimationManager.ShowMatchAnimation(bubble, delay);
            }
        }

        private IEnumerator ShowLightAnimation(BubbleEntity lightBubble, float delay)
        {
            yield return new WaitForSeconds(delay);
            var effect = this.FindObjectOfTypeInCache<GameFactory>().CreateEntity<LightningVisualEffect>(PrefabName.VisualEffect_Lightning);
            var levelTransform = this.FindObjectOfTypeInCache<GameEnv>();
            effect.transform.SetParent(levelTransform.m_effectRootTr, false);
            effect.transform.localPosition = Vector3.zero;
            // The originator is set to the light bubble's root object before DestroyBubble runs
            // below.
            effect.m_originatorObject = lightBubble.GetRootTransform().gameObject;
            effect.TriggerEffect();

            lightBubble.DestroyBubble();
        }

        private IEnumerator LightCoroutine(BubbleEntity lightBubble, List<BubbleEntity> bubbleList)
        {
            List<BubbleEntity> list = ListPool<BubbleEntity>.Get();
            foreach (var item in bubbleList)
            {
                if (!item.m_isPendingDestroy)
                {
                    UnityEngine.Debug.LogError("match a Not busy bubble??");
                    continue;
                }
                list.Add(item);
            }
            yield return null;

            // This runs as a separate coroutine, so the removal loop below does not wait for the
            // effect to be created.
            StartCoroutine(ShowLightAnimation(lightBubble, delay: 0));

            foreach (var item in list)
            {
                if (!item.TriggerRemovedByOther(lightBubble.m_bubbleType))
                {
                    ShowDestroyAnimation(item, 0.2f);
                }
            }
            ListPool<BubbleEntity>.Release(list);
            m_gameLeve.m_gameContext.BlockHang(0.5f);            
        }
    }
}
