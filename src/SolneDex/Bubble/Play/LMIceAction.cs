/*
 * Asks the bubble finder to fill a pooled match list, starting from the attached bubble and
 * passing MatchRequiredNum as its count. It then raises OnPreMatchEvent, and when anything matched
 * it requests hang and level-scroll updates after one second. OnComplete returns the list to its
 * pool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SolneDex.Bubble.Play {
    class LMIceAction : LevelModifyAction {
        public int MatchRequiredNum;
        public event Action OnPreMatchEvent;
        private BubbleEntity m_bubbleLogic;
        public List<BubbleEntity> matchList;
        /// <summary>
        /// The constructor is private, so instances come from Create, which sets the bubble and
        /// replaces the default count of 3.
        /// </summary>
        private LMIceAction() {
            MatchRequiredNum = 3;
        }

        public override string ActionName { get { return this.GetType().Name; } }

        public override void DoAction() {
            matchList = ListPool<BubbleEntity>.Get();

            bubbleGame.m_bubbleFinder.FindBubbleCanbeLava(this.m_bubbleLogic, null, this.matchList, MatchRequiredNum, true);
            if (OnPreMatchEvent != null) {
                OnPreMatchEvent();
            }
            if (matchList.Count > 0) {
                float delay = 0.1f;
                foreach (BubbleEntity curr in matchList) {
                    delay += 0.1f;
                }
                levelModifyManager.RequestUpdateHangBubble(1f);
                levelModifyManager.RequestUpdateLevelScroll(1f);
            }
        }
        public override void OnComplete() {
            base.OnComplete();

            // The null check covers completion without DoAction having run. Setting the field to
            // null stops a second release of the same list.
            if (matchList != null) {
                matchList.Clear();
                ListPool<BubbleEntity>.Release(matchList);
                matchList = null;
            }
        }


        public static LMIceAction Create(BubbleEntity bubbleAttached, int maxBubbleCount) {
            return new LMIceAction { m_bubbleLogic = bubbleAttached, MatchRequiredNum = maxBubbleCount };
        }
    }
}
