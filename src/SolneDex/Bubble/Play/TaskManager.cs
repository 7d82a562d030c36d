/*
 * Wraps an IEnumerator in a TaskState. Its Start marks it running, raises OnStartEvent and steps
 * the enumerator inside a coroutine on a shared runner created on first use. The wrapper passes on
 * each value the enumerator yields until MoveNext returns false, then raises OnFinishedEvent with
 * false.
 */
using System;
using System.Collections;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Runs coroutines for objects that are not behaviours, on one hidden runner object.
    /// </summary>
    public class TaskManager : MonoBehaviour
    {
        public class TaskState
        {
            public event Action OnStartEvent;
            public event Action<bool> OnFinishedEvent;

            private IEnumerator m_coroutine;

            public bool Running { get; private set; }

            public TaskState(IEnumerator c)
            {
                m_coroutine = c;
            }

            /// <summary>
            /// Replacing the enumerator after Start does not change the running task, because
            /// CallWrapper copies it when the coroutine begins.
            /// </summary>
            public void SetCoroutine(IEnumerator c)
            {
                m_coroutine = c;
            }

            public void Start()
            {
                Running = true;
                if (OnStartEvent != null)
                {
                    OnStartEvent();
                }
                GetRunner().StartCoroutine(CallWrapper());
            }

            private IEnumerator CallWrapper()
            {
                var e = m_coroutine;
                while (Running)
                {
                    // A null enumerator ends the task on the first pass, and finishing is still
                    // reported.
                    if (e != null && e.MoveNext())
                    {
                        yield return e.Current;
                    }
                    else
                    {
                        Running = false;
                    }
                }
                if (OnFinishedEvent != null)
                {
                    OnFinishedEvent(false);
                }
            }
        }

        private static TaskManager s_runner;

        /// <summary>
        /// Unity's null check also holds for a destroyed runner, so a new one is made then.
        /// </summary>
        private static TaskManager GetRunner()
        {
            if (s_runner == null)
            {
                s_runner = new GameObject("TaskManager").AddComponent<TaskManager>();
            }
            return s_runner;
        }
    }
}
