/*
 * Pause panel variant without a native ad: it forwards quit and retry clicks to callbacks that
 * UIPausedPopup assigns. On disable it clears them and shows the banner again unless the player is
 * in no-ads mode.
 */
using UnityEngine;
using System;
using DG.Tweening;
using SolneDex.Bubble.Audio;
using SolneDex.Bubble.Heart;
using SolneDex.Bubble.Widget;
using SolneDex.UI.InOut;
using SolneDex.Bubble.Pack;
using TMPro;
using SolneDex.Utilities;
using SolneDex.Advertisement;
using SolneDex.Bubble.Level;

namespace SolneDex.Bubble.GameUI
{
    public class UIPauseNoneNativeAdsPopup : MonoBehaviour
    {
        //fields
        [SerializeField]
        UIButton m_UIButton;
		[SerializeField]
		UIButton m_buttonRetry;
        /// <summary>
        /// Set by UIPausedPopup.UpdateWith; while null, the matching click does nothing.
        /// </summary>
        public Action m_onButtonRetryClickEvent;
        public Action m_onQuitClickEvent;

		void Start () {
            m_UIButton.m_onClickEvent.AddListener (OnQuitClick);
			m_buttonRetry.m_onClickEvent.AddListener (OnReplayClick);
		}

        #region Widget Callback

        void OnQuitClick () {
            if (m_onQuitClickEvent != null) {
                m_onQuitClickEvent();
            }
        }

        void OnReplayClick () {
			if (m_onButtonRetryClickEvent != null)
			{
				m_onButtonRetryClickEvent();
			}
		}
        #endregion

        public void OnDisable()
        {
            m_onButtonRetryClickEvent = null;
            m_onQuitClickEvent = null;
            AdvertisementManager adsManager = Singleton<AdvertisementManager> .Instance;
            bool isNoAdsMode = Singleton<Player>.Instance.IsNoAdMode();
            // The banner comes back only for players not in no-ads mode.
            if(!isNoAdsMode)
            {
                adsManager.ShowBanner();
            }
        }
    }
}
