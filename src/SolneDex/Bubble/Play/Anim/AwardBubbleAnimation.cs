/*
 * Turns an award bubble into a flying reward. When the game context raises its award event, the
 * bubble leaves the board and an effect travels from the bubble's position to the shooter's first
 * slot with an award count of 3. A hit sound then plays. Start must run first, because it is where
 * the handler subscribes to the event.
 */
using SolneDex.Bubble.Audio;
using SolneDex.Bubble.Play;
using SolneDex.GameObjectPool;
using UnityEngine;

namespace SolneDex.Bubble.Play.Anim
{
    public class AwardBubbleAnimation : MonoBehaviour
    {
        private GameLevel m_gameLevel;

        private void Start()
        {
            m_gameLevel = CachedMonoBehavior<GameLevel>.Instance;
            m_gameLevel.m_gameContext.m_onTriggerAwardBubbleEvent += OnTriggerAwardBubbleEvent;
        }

        private void OnTriggerAwardBubbleEvent(BubbleEntity bubble)
        {
            bubble.DetachFromBoard();
            var visualEffect = CachedMonoBehavior<GameFactory>.Instance.CreateEntity<AwardBubbleVisualEffect>(PrefabName.VisualEffect_Award);
            var levelTransform = CachedMonoBehavior<GameEnv>.Instance;
            var sm = CachedMonoBehavior<BubbleShooterManager>.Instance;
            visualEffect.transform.SetParent(levelTransform.m_effectRootTr, false);
            visualEffect.transform.localPosition = Vector3.zero;
            // The spawn position is read from the bubble's graphic before DestroyBubble runs
            // below, so the effect starts where the bubble was.
            visualEffect.m_spawnPosition = bubble.m_bubbleGraphic.m_cachedTr.position;
            visualEffect.m_destinationPosition = sm.GetFirstSlotPosition();
            visualEffect.m_awardCount = 3;
            visualEffect.TriggerEffect();
			bubble.DestroyBubble();
            AudioManager.Instance.PlaySound(SfxSoundType.Sfx_Extra_Bubble_Hit, gameObject);
        }   
    }
}
