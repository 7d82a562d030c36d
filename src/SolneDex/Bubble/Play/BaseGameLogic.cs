/*
 * Runs one game phase as a coroutine on a TaskManager.TaskState. Start creates that task state,
 * hooks OnStart and OnFinish to its start and finish events, and caches the GameLevel. StartLogic
 * stores the arguments and launches the subclass's LogicCoroutine. When the task finishes,
 * OnFinish raises m_onCutSceneFinishEvent with this instance. Start must run before IsRunning or
 * StartLogic is used, because both read m_taskState.
 */
using System;
using System.Collections;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    public abstract class BaseGameLogic : MonoBehaviour
    {
        protected GameLevel m_gameLevel;
        protected Hashtable m_args;
        protected TaskManager.TaskState m_taskState;
        protected BaseGameLogic()
        {
        }

        public event Action<BaseGameLogic> m_onCutSceneFinishEvent;

        protected virtual void Start()
        {
            m_taskState = new TaskManager.TaskState(null);
            m_taskState.OnStartEvent += OnStart;
            m_taskState.OnFinishedEvent += OnFinish;

            m_gameLevel = this.FindObjectOfTypeInCache<GameLevel>();
        }

        public bool IsRunning
        {
            get { return m_taskState.Running; }
        }

        public virtual void StartLogic(Hashtable args = null)
        {
            m_args = args;
            // The same task state is reused on each call: the new LogicCoroutine is installed and
            // then started, so m_args must be set first for the coroutine to see them.
            m_taskState.SetCoroutine(LogicCoroutine());
            m_taskState.Start();
        }

        protected virtual IEnumerator LogicCoroutine()
        {
            yield break;
        }

        protected virtual void OnStart()
        {
        }

        /// <summary>
        /// Overrides in subclasses call this base method last so that listeners of
        /// m_onCutSceneFinishEvent are still notified.
        /// </summary>
        protected virtual void OnFinish(bool m)
        {
            if (m_onCutSceneFinishEvent != null)
            {
                m_onCutSceneFinishEvent(this);
            }
        }
    }
}
