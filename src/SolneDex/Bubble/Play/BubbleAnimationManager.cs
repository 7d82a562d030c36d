/*
 * Pops a bubble by spawning a match particle at its position and destroying it. A delayed call
 * waits in a coroutine and then calls ShowMatchAnimation again with no delay, so the same alive
 * check covers both paths.
 */
using System.Collections;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Pops bubbles: a match particle where the bubble was, then the bubble is destroyed.
    /// </summary>
    public class BubbleAnimationManager : MonoBehaviour
    {
        public void ShowMatchAnimation(BubbleEntity bubble, float delay = 0f)
        {
            if (delay > 0f)
            {
                StartCoroutine(MatchAnimationCoroutine(bubble, delay));
                return;
            }
            // The bubble may have died while a delay ran, so it is checked here after the wait and
            // not when the call is made.
            if (!bubble.m_isAlive)
            {
                return;
            }
            ShowMatchAnimationAtPoint(bubble.GetRootTransform().position);
            bubble.DestroyBubble();
        }

        private IEnumerator MatchAnimationCoroutine(BubbleEntity bubble, float delay)
        {
            yield return new WaitForSeconds(delay);
            ShowMatchAnimation(bubble);
        }

        public void ShowMatchAnimationAtPoint(Vector3 worldPos)
        {
            var scene = GamePlayScene.Instance;
            var particle = scene.m_prefabFactory.m_particleBubbleMatchPrefab.SpawnEntity<ParticleEntity>();
            // The parent is set with false, then the world position is set, so the particle lands
            // where the bubble was.
            particle.transform.SetParent(scene.m_gameEnv.m_particleRootTr, false);
            particle.transform.position = worldPos;
        }
    }
}
