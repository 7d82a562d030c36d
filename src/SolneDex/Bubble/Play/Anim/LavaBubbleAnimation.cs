/*
 * Handles lava bubbles in a single call, with no coroutine. Each affected bubble is removed as hit
 * by the lava type, destroyed, and replaced by a pooled lava effect spawned at its former
 * position. The lava bubble itself is destroyed last.
 */
using SolneDex.Bubble.Play;
using SolneDex.GameObjectPool;
using System.Collections.Generic;
using UnityEngine;

namespace SolneDex.Bubble.Play.Anim
{
    public class LavaBubbleAnimation : MonoBehaviour
    {
        [SerializeField]
        private LavaEffectEntity m_lavaEffectPrefab;
        private GameLevel m_gameLevel;
        void Start()
        {
            m_gameLevel = CachedMonoBehavior<GameLevel>.Instance;
            m_gameLevel.m_gameContext.m_onTriggerLavaBubbleEvent += OnTriggerLavaBubbleEvent;
            m_lavaEffectPrefab.CreatePool(3, 0);
        }

        private void OnTriggerLavaBubbleEvent(BubbleEntity lavaBubble, List<BubbleEntity> effectedBubbleList)
        {
            List<BubbleEntity> tempList = ListPool<BubbleEntity>.Get();
            // Working from a pooled copy keeps the loop on a fixed snapshot, even if removing
            // bubbles alters the caller's list.
            tempList.AddRange(effectedBubbleList);
            for (int i = 0; i < tempList.Count; ++i)
            {
                BubbleEntity be = tempList[i];
                // The position is captured before removal and destruction so the effect lands
                // where the bubble was.
                var pos = be.GetRootTransform().position;
                be.TriggerRemovedByOther(lavaBubble.m_bubbleType);
                be.DestroyBubble();
                var effect = m_lavaEffectPrefab.SpawnEntity<LavaEffectEntity>();
                effect.transform.SetParent(CachedMonoBehavior<GameEnv>.Instance.m_translateObjectTr, false);
                effect.transform.position = pos;
                effect.Init();
                effect.PlayAnim();
            }
            lavaBubble.DestroyBubble();
            ListPool<BubbleEntity>.Release(tempList);
        }
    }
}
