/*
 * Calls OnBubbleHang on every living bubble in the level's bubble list, then requests a level
 * scroll after 0.5 seconds.
 */
using UnityEngine;

namespace SolneDex.Bubble.Play {
    public class LMDropAllBubbleAction : LevelModifyAction {
        bool doFindHang = false;

        public LMDropAllBubbleAction() {
        }

        public override string ActionName { get { return this.GetType().Name; } }

        public override void DoAction() {
            var list = this.bubbleGame.m_gameLevel.m_bubbleLists;
            var node = list.First;
            while (node != null) {
                var iterNode = node;
                // The next node is read before OnBubbleHang runs, so the walk still works if that
                // call unlinks the current node.
                node = node.Next;
                var iter = iterNode.Value;
                if (iter.m_isAlive) {
                    iter.OnBubbleHang();
                }
            }
            levelModifyManager.RequestUpdateLevelScroll(0.5f);
        }

        public static LMDropAllBubbleAction Create() {
            return new LMDropAllBubbleAction();
        }
    }
}
