/*
 * Step that never completes on its own. Only a skip request or a timeout ends it.
 */
using UnityEngine;
using DG.Tweening;

namespace SolneDex.SeqAction
{
	public class WaitSkipAction : BaseSequenceAction
	{
		public override void Init (SequenceActionManager am)
		{
			base.Init (am);
			m_isSkipable = true;
		}
	}
}
