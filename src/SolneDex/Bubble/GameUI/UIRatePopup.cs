/*
 * Plays the button sound and raises the free-button event on click; subscribers are cleared on
 * disable, so they must subscribe again for each showing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

using SolneDex.Bubble.Audio;

namespace SolneDex.Bubble.GameUI
{
    public class UIRatePopup : MonoBehaviour
    {
        //fields
        [SerializeField]
        Button m_buttonFree;
        public event Action m_onButtonFreeClickEvent;

        void Start()
        {
			m_buttonFree.onClick.AddListener (OnButtonFreeClick);
        }

        #region Widget Callback
        void OnButtonFreeClick () {
			AudioManager.Instance.PlaySound (SfxSoundType.Sfx_Generic_Button_1);
            if (m_onButtonFreeClickEvent != null)
            {
                m_onButtonFreeClickEvent();
            }
        }
        #endregion

        void OnDisable()
        {
            m_onButtonFreeClickEvent = null;
        }
    }
}
