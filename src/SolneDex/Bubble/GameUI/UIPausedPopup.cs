/*
 * Pause popup that picks the native-ad or plain panel, copies its own retry and quit delegates
 * onto that panel and activates only that panel. The copy is taken when UpdateWith runs, so
 * handlers must subscribe before that call to be reached. Only the native panel needs the
 * in-animation completion, which is where it places its ad.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using DG.Tweening;
using SolneDex.Bubble.Audio;
using SolneDex.UI;
using SolneDex.UI.InOut;
using SolneDex.Utilities;
using SolneDex.Bubble.Level;

namespace SolneDex.Bubble.GameUI
{
    public class UIPausedPopup : MonoBehaviour
    {
        //fields
        [SerializeField]
        UIPauseNativeAdsPopup m_pauseNativeAdsPanel;
        [SerializeField]
        UIPauseNoneNativeAdsPopup m_pauseNoneNativeAdsPanel;
        bool m_isNativeAdsMode = false;

        public event Action m_onButtonRetryClickEvent;
        public event Action m_onQuitClickEvent;

        void Awake() {
            UIPopup uiPopup = GetComponent<UIPopup>();
            uiPopup.m_mainAnimation.GetAnimationSet(UIAnimationType.In).m_onAnimtionCompleteEvent.AddListener(OnInAnimationComplete);
        }

		void Start () {
		}

        public void UpdateWith(bool isNativeAds)
        {
            if (isNativeAds) {
                // Copies the event's current delegate value; delegates are immutable, so handlers
                // added to this popup after this line never reach the panel.
                m_pauseNativeAdsPanel.m_onButtonRetryClickEvent = m_onButtonRetryClickEvent;
                m_pauseNativeAdsPanel.m_onQuitClickEvent = m_onQuitClickEvent;
                m_pauseNativeAdsPanel.UpdateWith();
            } else {
                m_pauseNoneNativeAdsPanel.m_onButtonRetryClickEvent = m_onButtonRetryClickEvent;
                m_pauseNoneNativeAdsPanel.m_onQuitClickEvent = m_onQuitClickEvent;
            }

            m_pauseNativeAdsPanel.gameObject.SetActive(isNativeAds);
            m_pauseNoneNativeAdsPanel.gameObject.SetActive(!isNativeAds);

            m_isNativeAdsMode = isNativeAds;
        }

        public void OnDisable()
        {
            // Both events lose their subscribers on disable, so callers subscribe again and call
            // UpdateWith for each showing.
            m_onButtonRetryClickEvent = null;
            m_onQuitClickEvent = null;
        }

        void OnInAnimationComplete(UIInOutAnimation.InOutAnimationSetInfo animSet, bool instant)
        {
            // Only the native panel has an in-animation hook; the plain panel needs nothing here.
            if(m_isNativeAdsMode)
            {
                m_pauseNativeAdsPanel.OnInAnimationComplete(animSet, instant);
            }
        }
    }
}
