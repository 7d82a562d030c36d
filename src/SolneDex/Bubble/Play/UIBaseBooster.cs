/*
 * Abstract base for a booster slot: it exposes the item type and a blocked flag, and lets callers
 * block, lock or refresh the slot.
 */
using SolneDex.Bubble.Widget;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SolneDex.Bubble.Play
{
	public abstract class UIBaseBooster : MonoBehaviour
	{
		public abstract GameItem.Type m_type { get; }

		public abstract bool m_blocked { get; protected set; }

		public abstract void SetBlock (bool b);

		public abstract void SetLock (bool locked);

		public abstract void UpdateState ();

	}
}
