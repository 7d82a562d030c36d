/*
 * Base for one step of a sequence. Init binds the step to its manager and resets its state.
 * RunWraper, run as a coroutine, calls OnStart and then OnUpdate once per frame. It stops when a
 * subclass sets m_isComplete, a skip is requested or the timeout passes, and it calls OnComplete
 * last.
 */
using UnityEngine;
using System.Collections;
using System;

namespace SolneDex.SeqAction
{
	public abstract class BaseSequenceAction
	{
		protected bool _isSkipRequest = false;

		public event Action m_eventOnStart;
		public event Action m_eventOnComplete;

		public bool m_isComplete { get; protected set; }

		public bool m_isInit { get; protected set; }

		public bool m_isSkipable {
			get;
			set;
		}

		public bool IsSkipRequest {
			get {
				return _isSkipRequest;
			}
			set {
				//设置skipreuqest需要isSkipable为true
				if (m_isSkipable) {
					_isSkipRequest = value;
				}
			}
		}

		public float m_timeOutDuration {
			get;
			set;
		}

		public float m_elapsedTime {
			get;
			protected set;
		}

		/// <summary>
		/// The owner action manager.
		/// </summary>
		public SequenceActionManager m_actionManager { get; protected set; }

		/// <summary>
		/// m_isComplete is not reset here, and skipping is allowed by default.
		/// </summary>
		public virtual void Init (SequenceActionManager am)
		{
			m_actionManager = am;
			m_isInit = true;
			_isSkipRequest = false;
			m_timeOutDuration = 0;
			m_elapsedTime = 0;
			m_isSkipable = true;
		}

		protected virtual void OnStart ()
		{
			if (null != m_eventOnStart) {
				m_eventOnStart ();
			}
		}

		protected virtual void OnUpdate (float dt)
		{
		}

		protected virtual void OnComplete ()
		{
			if (null != m_eventOnComplete) {
				m_eventOnComplete ();
			}
		}

		/// <summary>
		/// Runs the action until it completes, is skipped or times out.
		/// </summary>
		/// <returns>The action.</returns>
		public IEnumerator RunWraper ()
		{
			OnStart ();

			for (;;) {
				//停止必须要依赖传参自己决定
				if (m_isComplete || _isSkipRequest)
					break;

				OnUpdate (Time.deltaTime);

				m_elapsedTime += Time.deltaTime;
				// A timeout of zero means no limit. Running past a positive timeout counts as
				// completion.
				if (m_timeOutDuration != 0 && m_elapsedTime > m_timeOutDuration) {
					m_isComplete = true;
					break;
				}

				yield return null;
			}

			// With a timeout of 2 and completion at 0.5 s, this waits 1.5 s more. So a nonzero
			// timeout is also the minimum run time unless the step is skipped.
			if (!_isSkipRequest && m_timeOutDuration > 0 && m_elapsedTime < m_timeOutDuration) {
				yield return new WaitForSeconds (m_timeOutDuration - m_elapsedTime);
			}

			OnComplete ();
		}
	}
}
