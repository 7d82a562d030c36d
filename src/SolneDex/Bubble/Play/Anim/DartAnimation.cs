/*
 * Plays the dart effect for color-remover bubbles. On the context's color-remove event, a
 * coroutine hides the source bubble and spawns one pooled dart per target at the source's
 * position. It aims them all, waits a quarter second, fires them, and then destroys the source.
 * Each dart reports its arrival through OnDarkReach, which removes the target only if that bubble
 * still exists and is alive, then returns the dart to the pool.
 */
using SolneDex.GameObjectPool;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SolneDex.Bubble.Play.Anim
{
    public class DartAnimation : MonoBehaviour
    {
        public DartEntity m_darkPrefab;
        private void Start()
        {
            var gameLevel = this.FindObjectOfTypeInCache<GameLevel>();
            gameLevel.m_gameContext.m_onColorRemoveEvent += DoDarkAnimation;
            m_darkPrefab.CreatePool(10, 10);
        }

        public void DoDarkAnimation(BubbleEntity dartBubble, List<BubbleEntity> targetList)
        {
            StartCoroutine(DoDartAnimationCoroutine(dartBubble, targetList));
        }

        private void OnDarkReach(DartEntity dartEntity)
        {
            // The target may have been removed by another effect while the dart was flying. In
            // that case the validity and alive checks skip the removal, but the dart is still
            // despawned.
            var objRef = dartEntity.m_targeObjectRef;
            if (objRef.IsValid())
            {
                var bubbleUI = objRef.m_refObject as BubbleGraphic;
                var bubbleEntity = bubbleUI.m_bubbleEntity;
                if (bubbleEntity.m_isAlive)
                {
                    bubbleEntity.TriggerRemovedByOther(BubbleType.Type.ColorRemoverBubble);
                    this.FindObjectOfTypeInCache<BubbleAnimationManager>().ShowMatchAnimation(bubbleEntity);
                }
            }
            dartEntity.Despawn();
        }

        private IEnumerator DoDartAnimationCoroutine(BubbleEntity dartBubble, List<BubbleEntity> targetList)
        {
            dartBubble.m_isPendingDestroy = true;
            if (dartBubble.m_isAttachedToGrid)
            {
                dartBubble.m_gridSpaceUI.SetVisible(false);
            }
            this.FindObjectOfTypeInCache<BubbleAnimationManager>().ShowMatchAnimationAtPoint(dartBubble.GetRootTransform().position);

            var pos = dartBubble.GetRootTransform().position;
            pos.z = -10f;            
            List<DartEntity> dartList = ListPool<DartEntity>.Get();
            foreach (var bubbleEntity in targetList)
            {
                var dt = m_darkPrefab.SpawnEntity<DartEntity>();
                dt.m_cachedTr.SetParent(this.FindObjectOfTypeInCache<GameEnv>().bubblesObjectTr, false);
                dt.m_cachedTr.position = pos;
                dt.Init();
                dt.m_onTargetReachEvent += OnDarkReach;
                dt.SetTarget(bubbleEntity.m_bubbleGraphic);
                dt.AimToTarget();
                dartList.Add(dt);
            }

            // Every dart is spawned and aimed before this point, so during the 0.25 second pause
            // the darts point at their targets before all of them fire together.
            yield return new WaitForSeconds(0.25f);

            foreach (var dart in dartList)
            {
                dart.Fire();
            }

            dartBubble.DestroyBubble();
        }
    }
}
