/*
 * Base for pooled one-shot effects: OnSpawn resets the state to None and clears completion
 * listeners, and subclasses override TriggerEffect and call OnComplete to notify listeners.
 */
using System;

namespace SolneDex.Bubble.Play
{
	public abstract class BubbleVisualEffect : EntityBase
	{
		public enum State
		{
			None,
			Playing,
		}

		public event Action OnCompleteEvent;

		public virtual State CurState { get; protected set; }

		public override void OnSpawn()
		{
			base.OnSpawn();
			CurState = State.None;
			OnCompleteEvent = null;
		}

		public bool IsPlaying
		{
			get { return CurState == State.Playing; }
		}

		protected virtual void OnComplete()
		{
			if(OnCompleteEvent != null)
				OnCompleteEvent();
		}
		
		public virtual void TriggerEffect()
		{
			
		}
	}
}
