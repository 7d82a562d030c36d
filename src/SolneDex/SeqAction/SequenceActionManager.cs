/*
 * Component that runs queued sequence steps one at a time in the order they were added. AddAction
 * initializes each step once. RunActions starts a coroutine that waits on each step's RunWraper,
 * then raises m_eventOnComplete and returns to idle. Reset clears both the steps and the
 * subscribers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace SolneDex.SeqAction
{
	/// <summary>
	/// Sequence action manager.
	/// 严格按照加入队列的顺序来执行
	/// </summary>
	public class SequenceActionManager : MonoBehaviour
	{
		#region interface

		public event Action m_eventOnComplete;
		
		private List<BaseSequenceAction> _actionList = new List<BaseSequenceAction> ();
		
		public void AddAction (BaseSequenceAction action)
		{
			//action在ActionManager中只能加一次
			if (_actionList.Contains (action) || action.m_isInit) {
				Debug.LogError ("error");
				return;
			}

			action.Init (this);
			_actionList.Add (action);
		}
		
		public int RunningActionIndex { get; protected set; }
		
		public BaseSequenceAction RunningAction {
			get {
				if (RunningActionIndex != -1) {
					return _actionList [RunningActionIndex];
				}
				return null;
			}
		}
		
		#endregion
		
		#region unity action

		private void Awake ()
		{
			Reset ();
		}
		
		#endregion

		public void Reset ()
		{
			// -1 marks the manager as idle. RunActions and RunningAction both check for it.
			RunningActionIndex = -1;
			m_eventOnComplete = null;
			_actionList.Clear ();
		}

		public void RunActions ()
		{
			//正在运行时再次调用RunActions()不会重新开始
			if (RunningActionIndex == -1) {
				StartCoroutine (_runAction ());
			}
		}

		IEnumerator _runAction()
		{
			// Count is read on every pass, so steps added during a run are still executed.
			for (int i = 0; i < _actionList.Count; i++) {
				//当前action
				RunningActionIndex = i;
				
				BaseSequenceAction action = _actionList [i];
				yield return StartCoroutine (action.RunWraper ());
			}

			//清理与回调对象必须要一起做，先回调再清理
			if (null != m_eventOnComplete) {
				m_eventOnComplete ();
			}
			
			RunningActionIndex = -1;
		}
	}
}
