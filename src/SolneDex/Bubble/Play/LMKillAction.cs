/*
 * If the given bubble's entity is still attached and visible, requests hang and level-scroll
 * updates after one second. Otherwise the action does nothing.
 */
using UnityEngine;
using SolneDex.Bubble.Audio;

namespace SolneDex.Bubble.Play {
    public class LMKillAction : LevelModifyAction {
        private BubbleGraphic magicBubble;
        bool doFindHang = false;

        public LMKillAction() {
        }

        public override string ActionName { get { return this.GetType().Name; } }

        public override void DoAction() {
            if (!magicBubble.m_bubbleEntity.IsAttachedAndVisible) return;
            levelModifyManager.RequestUpdateHangBubble(1f);
            levelModifyManager.RequestUpdateLevelScroll(1f);
        }

        public static LMKillAction Create(BubbleGraphic magicBubble) {
            // The bubble passed in must not be null, because DoAction reads it without a check.
            return new LMKillAction { magicBubble = magicBubble };
        }
    }
}
