/*
 * Picks one of two win panels for each show and relays the popup's In-animation completion to it.
 * UpdateWith copies the popup's current subscribers into the chosen panel's callbacks, fills that
 * panel, activates only it and plays the win sound. The stored mode flag then decides which panel
 * receives OnInAnimationComplete. Anyone who wants the completion or close events must subscribe
 * before calling UpdateWith.
 */
using DG.Tweening;
using SolneDex.Bubble.GameUI.Win;
using SolneDex.UI;
using SolneDex.UI.InOut;
using System;
using UnityEngine;
using UnityEngine.UI;
using SolneDex.Bubble.Particle;
using SolneDex.Bubble.Level.Win;
using SolneDex.Bubble.Data;
using TMPro;
using SolneDex.Bubble.Audio;
using SolneDex.Advertisement;

namespace SolneDex.Bubble.GameUI
{
    public class UIWinPopup : MonoBehaviour
    {
        private bool m_isNativeAdsMode;

        [SerializeField]
        private UIWinNativeAdsPanel m_winNativeAdsPanel;

        [SerializeField]
        private UIWinNoneNativeAdsPanel m_winNoneNativeAdsPanel;

        public event Action m_onAllAnimCompleted;
        public event Action m_onClosedWithResultEvent;

        private void Awake()
        {
            UIPopup popup = GetComponent<UIPopup>();
            popup.m_mainAnimation.GetAnimationSet(UIAnimationType.In).m_onAnimtionCompleteEvent.AddListener(OnInAnimationComplete);

            m_isNativeAdsMode = false;
        }

        public void UpdateWith(bool isNativeAds, int levelName, int coinReward)
        {
            if (isNativeAds)
            {
                // Adds the invocation list as it is at this moment; subscribers added to the popup
                // later never reach the panel.
                m_winNativeAdsPanel.m_onAllAnimCompleted += m_onAllAnimCompleted;
                m_winNativeAdsPanel.m_onClosedWithResultEvent += m_onClosedWithResultEvent;
                m_winNativeAdsPanel.UpdateWith(levelName, coinReward);
            }
            else
            {
                m_winNoneNativeAdsPanel.m_onAllAnimCompleted += m_onAllAnimCompleted;
                m_winNoneNativeAdsPanel.m_onClosedWithResultEvent += m_onClosedWithResultEvent;
                m_winNoneNativeAdsPanel.UpdateWith(levelName, coinReward);
            }
            // Both panels are set, so exactly one is active after each call.
            m_winNativeAdsPanel.gameObject.SetActive(isNativeAds);
            m_winNoneNativeAdsPanel.gameObject.SetActive(!isNativeAds);

            m_isNativeAdsMode = isNativeAds;

            Singleton<AudioManager>.Instance.PlaySound(SfxSoundType.Sfx_Game_Win);
        }

        private void OnInAnimationComplete(UIInOutAnimation.InOutAnimationSetInfo animSet, bool instant)
        {
            // Routes to whichever panel the last UpdateWith chose.
            if(m_isNativeAdsMode)
            {
                m_winNativeAdsPanel.OnInAnimationComplete(animSet, instant);
            }
            else
            {
                m_winNoneNativeAdsPanel.OnInAnimationComplete(animSet, instant);
            }
        }

        private void OnDisable()
        {
            // Clears only the popup's own lists; each panel clears its copies in its own
            // OnDisable.
            m_onClosedWithResultEvent = null;
            m_onAllAnimCompleted = null;
        }
    }
}
