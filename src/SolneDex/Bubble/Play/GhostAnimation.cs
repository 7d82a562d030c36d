/*
 * Plays the ghost bubble's win animation. An effect object is scaled to the level's bubble size,
 * placed on the ghost bubble, and tweened over one second to the UI target position. When the
 * tween ends, the effect is hidden, the bubble destroyed, the target collected, and shooting
 * unblocked for the GhostWin reason. Only one ghost is tracked at a time.
 */
using DG.Tweening;
using SolneDex.Bubble.Play;
using UnityEngine;
using SolneDex.Bubble.Play.Logic;

namespace SolneDex.Bubble.Play
{
    public class GhostAnimation : MonoBehaviour
    {
        public Transform m_effectRootTr;

        private BubbleEntity m_ghostBubble;

        public void ShowWinAnim(BubbleEntity ghostBubble)
        {
            m_ghostBubble = ghostBubble;

            m_effectRootTr.gameObject.SetActive(true);
            GamePlayUIManager uiManager = this.FindObjectOfTypeInCache<GamePlayUIManager>();
            Vector3 tp = uiManager.m_targetPosition;
            float scale = this.FindObjectOfTypeInCache<GameLevel>().m_curBubbleScale;
            m_effectRootTr.localScale = new Vector3(scale, scale, 1f);
            m_effectRootTr.position = ghostBubble.GetRootTransform().position;
            m_effectRootTr.DOMove(tp, 1f).OnComplete(OnAnimationComplete);

            // The bubble's visuals are removed at once, while the bubble itself stays until the
            // tween completes.
            ghostBubble.RemoveBubbleUI();
        }

        private void OnAnimationComplete()
        {
            m_effectRootTr.gameObject.SetActive(false);
            m_ghostBubble.DestroyBubble();
            m_ghostBubble = null;
            var gameMode = this.FindObjectOfTypeInCache<GameMode>();            
            gameMode.m_gameTarget.OnCollectTarget();
            this.FindObjectOfTypeInCache<LogicManager>().m_shootLogic.UnBlock(ShootLogic.BlockReasonType.GhostWin);
        }
    }
}
