/*
 * Collects every living regular bubble of the target color among the visible grid spaces into a
 * pooled list. It then raises OnPreMatchEvent while matchList holds those bubbles. When any were
 * found, it requests hang and level-scroll updates after one second. OnComplete clears the list
 * and returns it to the pool.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace SolneDex.Bubble.Play {
    class LMRemoveColorAction : LevelModifyAction {
        public event Action OnPreMatchEvent;
        public List<BubbleEntity> matchList;
        public BubbleColor.Color m_targetColor;

        private LMRemoveColorAction() {
        }

        public override string ActionName { get { return this.GetType().Name; } }

        public override void DoAction() {
            var visibilityManager = CachedMonoBehavior<GridSpaceVisibilityManager>.Instance;
            matchList = ListPool<BubbleEntity>.Get();
            // Only the visible grid-space list is scanned, so matching bubbles outside it are not
            // collected.
            var node = visibilityManager.m_visibleGridSpaceUIList.First;
            while (node != null) {
                var curr = node;
                node = node.Next;
                var iter = curr.Value.m_bubbleEntity;
                switch (iter.m_bubbleType) {
                    case BubbleType.Type.RegularBubble:
                        break;
                    default:
                        continue;
                }

                if (iter.m_bubbleColor != m_targetColor) continue;
                if (!iter.m_isAlive) continue;
                matchList.Add(iter);
            }
            if (OnPreMatchEvent != null) {
                OnPreMatchEvent();
            }
            if (matchList.Count > 0) {
                float delay = 0.1f;
                for (int i = 0; i < this.matchList.Count; ++i) {
                    var curr = this.matchList[i];
                    delay += 0.06f;
                }
                levelModifyManager.RequestUpdateHangBubble(1f);
                levelModifyManager.RequestUpdateLevelScroll(1f);
            }
        }
        public override void OnComplete() {
            base.OnComplete();

            // The null check and the reset make a second OnComplete, or one without DoAction, do
            // nothing here.
            if (matchList != null) {
                matchList.Clear();
                ListPool<BubbleEntity>.Release(matchList);
                matchList = null;
            }
        }

        public static LMRemoveColorAction Create(BubbleColor.Color color) {
            // The constructor is private, so this is the only way to build the action, and it
            // fixes the target color.
            return new LMRemoveColorAction { m_targetColor = color };
        }
    }
}
