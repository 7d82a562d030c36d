/*
 * Sequence step that completes once m_delay seconds of frame time have been counted down.
 */
using UnityEngine;

namespace SolneDex.SeqAction
{
	public class DelayAction : BaseSequenceAction
	{
		public float m_delay;

		protected override void OnUpdate (float dt)
		{
			m_delay -= dt;
			if (m_delay <= 0) {
				m_isComplete = true;
			}
		}
	}
}
