/*
 * Holds the in-game top bar's references to the score label, progress bar, target display and
 * pause button.
 */
using SolneDex.Bubble.Widget;
using UnityEngine;
using UnityEngine.UI;

namespace SolneDex.Bubble.Play
{
	public class UIInGameTopBar : MonoBehaviour
	{
		public UIScore m_labelScore;
		public UIProgressBar m_progressBar;
		public UIGameTarget m_UItarget;
		public Button	m_pauseButton;
	}
}
