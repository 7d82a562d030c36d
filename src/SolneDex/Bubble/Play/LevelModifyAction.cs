/*
 * Base class for the actions that LevelModifyManager runs. The manager sets the scene and itself
 * on the action, then calls Condition, OnStart, DoAction, OnSuccess or OnFail, and OnComplete in
 * that order. OnStart sets IsSuccess to true, so a subclass that fails must clear it during
 * DoAction.
 */
using System;

namespace SolneDex.Bubble.Play {
    public abstract class LevelModifyAction {

        public GamePlayScene bubbleGame { get; set; }

        public LevelModifyManager levelModifyManager { get; set; }

        public abstract string ActionName { get; }

        public event Action onEventComplete;

        public event Action onEventFail;

        public event Action onEventSuccess;

        /// <summary>
        /// Returning false skips the action entirely, including all of its events.
        /// </summary>
        public virtual bool Condition() {
            return true;
        }

        public virtual void OnStart() {
            IsSuccess = true;
        }

        public virtual void DoAction() {
        }

        public virtual void OnComplete() {
            if (this.onEventComplete != null) {
                this.onEventComplete();
            }
        }

        public virtual void OnFail() {
            if (this.onEventFail != null) {
                this.onEventFail();
            }
        }

        public virtual void OnSuccess() {
            if (this.onEventSuccess != null) {
                this.onEventSuccess();
            }
        }

        public virtual bool IsSuccess { get; set; }
    }
}
