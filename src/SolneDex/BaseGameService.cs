/*
 * Base classes for game services. A service first gets an EventDispatcher through Init, then runs
 * SetupAsync as a coroutine, whose default finishes at once by calling OnFinishSetup to set
 * SetupIsComplete. OnEvent and Publish only forward to that dispatcher, so Init must come before
 * them. SystemService adds a pre-setup phase built the same way.
 */
namespace SolneDex {
    using System.Collections;

    public class BaseGameService : UnityEngine.MonoBehaviour {

        public virtual int InitPriority { get { return 0; } }

        public bool SetupIsComplete { get; protected set; }
        internal EventDispatcher EventDispatcher { get; private set; }

        /// <summary>
        /// Until this runs, EventDispatcher is null, and OnEvent or Publish would throw a
        /// NullReferenceException.
        /// </summary>
        internal virtual void Init(EventDispatcher e) {
            EventDispatcher = e;
        }

        public virtual void OnFinishSetup() {
            SetupIsComplete = true;
        }

        /// <summary>
        /// An override that does real work must call OnFinishSetup itself, or SetupIsComplete stays
        /// false.
        /// </summary>
        public virtual IEnumerator SetupAsync() {
            OnFinishSetup();
            yield break;
        }


        internal EventDispatcher.EventCallback<TEvent> OnEvent<TEvent>() {
            return EventDispatcher.OnEvent<TEvent>();
        }

        internal void Publish<TEvent>(TEvent eventMessage, bool post = false, bool immediately = false) {
            EventDispatcher.Publish(eventMessage, post, immediately);
        }
    }


    /// <summary>
    /// System layer for system tasks.
    /// </summary>
    public class SystemService : BaseGameService {

        public bool PreSetupIsComplete { get; protected set; }
        public virtual void OnFinishPreSetup() {
            PreSetupIsComplete = true;
        }
        /// <summary>
        /// As with SetupAsync, an override must call OnFinishPreSetup to set PreSetupIsComplete.
        /// </summary>
        public virtual IEnumerator PreSetupAsync() {
            OnFinishPreSetup();
            yield break;
        }

    }
}
