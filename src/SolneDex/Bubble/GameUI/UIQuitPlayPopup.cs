/*
 * Confirmation popup that raises one event with true for the OK button and false for cancel, and
 * leaves the response to subscribers; unlike the other popups here, it does not clear subscribers
 * on disable.
 */
using System;
using SolneDex.Bubble.Widget;
using UnityEngine;
using DG.Tweening;

using SolneDex.UI.InOut;

namespace SolneDex.Bubble.GameUI
{
	public class UIQuitPlayPopup : MonoBehaviour
	{
		//fields
		[SerializeField]
		UIButton m_okButton;
		[SerializeField]
		UIButton m_cancelButton;
		public event Action<bool> m_onButtonClickEvent;

		void Start () {
			m_okButton.m_onClickEvent.AddListener (() => {
                if (m_onButtonClickEvent != null) {
                    m_onButtonClickEvent (true);
                }
			});
			m_cancelButton.m_onClickEvent.AddListener (() => {
                if (m_onButtonClickEvent != null) {
                    m_onButtonClickEvent (false);
                }
			});
		}
	}
}
