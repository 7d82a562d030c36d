/*
 * Runs level-modify actions and throttles the hang checks and level scrolls they request. Actions
 * are queued and run in order. An action queued while another is running is appended and picked up
 * by the same outer loop, not run recursively. Hang and scroll requests each keep a countdown that
 * advances by Time.deltaTime only when UpdateHang or UpdateLevelScroll is called. When a countdown
 * expires, the hang search or the scroll start runs. A hang search that finds hanging bubbles
 * requests a scroll if none is pending.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SolneDex.Bubble.Play {
    public class LevelModifyManager : MonoBehaviour {

        private List<LevelModifyAction> actionList;
        private GamePlayScene bubbleGame;

        void Awake() {
            actionList = new List<LevelModifyAction>(8);
        }

        void Start() {
            bubbleGame = GamePlayScene.Instance;
            updateLevelScrollRequestElapsedTimeSum = -1f;
            updateHangRequestElapsedTimeSum = -1f;
            actionNest = 0;
        }

        public int ActionCount { get { return this.actionList.Count; } }

        public void PerformAction(LevelModifyAction action) {
            this.actionList.Add(action);
            // actionNest is above zero while RunAction is executing an action, so a nested call
            // only enqueues and returns, and the running loop picks the action up.
            if (actionNest > 0) { return; }
            RunAction();
        }

        int actionNest = 0;

        private void RunAction() {
            while (actionList.Count > 0) {
                var action = actionList[0];
                // The action is removed before it runs, so the queue stays consistent when the
                // action queues more actions.
                this.actionList.RemoveAt(0);
                actionNest++;
                action.bubbleGame = bubbleGame;
                action.levelModifyManager = this;
                if (action.Condition()) {
                    action.OnStart();
                    action.DoAction();
                    if (action.IsSuccess) {
                        action.OnSuccess();
                    } else {
                        action.OnFail();
                    }
                    action.OnComplete();
                }
                actionNest--;
            }
        }

        /// <summary>
        /// An elapsed sum of -1 means no hang request is pending; any other value means the
        /// countdown is active.
        /// </summary>
        float updateHangRequestElapsedTimeSum = -1f;
        float updateHangRequestTime = 0;
        float updateHangRequestNextTime = 0;

        float updateLevelScrollRequestElapsedTimeSum = -1f;
        float updateLevelScrollRequestTime = 0;
        float updateLevelScrollRequestNextTime = 0;

        bool DoHangRequest() {
            float deltaTime = Time.deltaTime;
            if (updateHangRequestElapsedTimeSum != -1) {
                updateHangRequestNextTime -= deltaTime;
                updateHangRequestTime -= deltaTime;
                updateHangRequestElapsedTimeSum += deltaTime;
                // When the current countdown expires, it is replaced by what remains of the
                // longest requested delay. Requests of 0.5 and 1 give a run at 0.5 and another at
                // 1.0, after which the state goes idle.
                if (updateHangRequestTime <= 0f) {
                    updateHangRequestTime = updateHangRequestNextTime;
                    if (updateHangRequestTime > 0f) {
                        updateHangRequestElapsedTimeSum = 0;
                    } else {
                        updateHangRequestElapsedTimeSum = -1;
                    }
                    bool bHaveHang = bubbleGame.m_bubbleFinder.UpdateHangBubble();

                    if (bHaveHang && updateLevelScrollRequestElapsedTimeSum == -1) {
                        this.RequestUpdateLevelScroll(0.1f);
                    }
                    // Returns whether another run is still pending.
                    return updateHangRequestElapsedTimeSum != -1;
                }
                return true;
            }
            return false;
        }

        bool DoLevelScollRequest() {
            float deltaTime = Time.deltaTime;
            if (updateLevelScrollRequestElapsedTimeSum != -1) {
                updateLevelScrollRequestTime -= deltaTime;
                updateLevelScrollRequestNextTime -= deltaTime;
                updateLevelScrollRequestElapsedTimeSum += deltaTime;
                // This is the same countdown as the hang request: the smallest delay fires first,
                // and a larger one fires once more later.
                if (updateLevelScrollRequestTime <= 0f) {
                    updateLevelScrollRequestTime = updateLevelScrollRequestNextTime;
                    if (updateLevelScrollRequestTime > 0f) {
                        updateLevelScrollRequestElapsedTimeSum = 0;
                    } else {
                        updateLevelScrollRequestElapsedTimeSum = -1;
                    }
                    bubbleGame.m_levelScroll.StartScroll();
                    return updateLevelScrollRequestElapsedTimeSum != -1;
                }
                return true;
            }
            return false;
        }

        public void UpdateHang() {
            this.DoHangRequest();
        }

        public void UpdateLevelScroll() {
            this.DoLevelScollRequest();
        }

        public void RequestUpdateHangBubble(float delay) {
            // Requests merge: the first run uses the smallest delay and the follow-up uses the
            // largest. A request made while idle starts a fresh countdown.
            if (updateHangRequestElapsedTimeSum == -1) {
                updateHangRequestElapsedTimeSum = 0;
                updateHangRequestTime = delay;
                updateHangRequestNextTime = delay;
            }
            updateHangRequestTime = Mathf.Min(delay, updateHangRequestTime);
            updateHangRequestNextTime = Mathf.Max(delay, updateHangRequestNextTime);
        }

        public void RequestUpdateLevelScroll(float delay) {
            // Scroll requests are dropped when the scene settings do not allow scrolling.
            if (!CachedMonoBehavior<PlaySceneSettings>.Instance.IsLevelCanScroll) return;
            if (updateLevelScrollRequestElapsedTimeSum == -1) {
                updateLevelScrollRequestElapsedTimeSum = 0;
                updateLevelScrollRequestTime = delay;
                updateLevelScrollRequestNextTime = delay;
            }
            updateLevelScrollRequestTime = Mathf.Min(delay, updateLevelScrollRequestTime);
            updateLevelScrollRequestNextTime = Mathf.Max(delay, updateLevelScrollRequestNextTime);
        }
    }
}
