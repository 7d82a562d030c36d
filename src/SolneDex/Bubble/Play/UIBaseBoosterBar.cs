/*
 * Abstract base for a booster bar: callers can hide its tutorial, highlight the booster for an
 * item type, and set a lock.
 */
using SolneDex.Bubble.Widget;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SolneDex.Bubble.Play
{
	public abstract class UIBaseBoosterBar : MonoBehaviour
	{
		public abstract bool HideTutorial ();

		public abstract UIBaseBooster HighlightItem (GameItem.Type type, bool hightLight);

		public abstract bool m_lock { set; }

	}
}
