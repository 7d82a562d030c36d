/*
 * Pause panel variant that shows a native ad. Quit and retry clicks go to callbacks that
 * UIPausedPopup assigns. When the popup's in-animation ends, it fits a rectangle inside the
 * popup's AdContainer and asks the advertisement manager to show the native ad there. On disable
 * it clears the callbacks, hides the native ad and shows the banner again.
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
    public class UIPauseNativeAdsPopup : MonoBehaviour
    {
        //fields
        [SerializeField]
        UIButton m_UIButton;
		[SerializeField]
		UIButton m_buttonRetry;
		[SerializeField]
		Camera m_uiCamera;
        /// <summary>
        /// Assigned directly by UIPausedPopup.UpdateWith, replacing any earlier value; while null,
        /// a click does nothing.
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

            var adsManager = Singleton<AdvertisementManager> .Instance;
            // The native ad is hidden and the banner shown on every disable, with no no-ads check,
            // unlike the non-native variant.
            adsManager.NativeAdHide();
            adsManager.ShowBanner();
        }

        public void UpdateWith()
        {
        }

        public void OnInAnimationComplete(UIInOutAnimation.InOutAnimationSetInfo animSet, bool instant)
        {
            ShowNativeUI();
        }

        void ShowNativeUI()
        {
            // Each lookup in this chain must find its component, or the chain ends in a null
            // reference.
            RectTransform containerRect = GetComponentInParent<SolneDex.UI.UIPopup>().GetComponentInChildren<AdContainer>().GetComponent<RectTransform>();
            Rect outPosition;
            AdLayoutHelper.Layout(containerRect, 1.47f, 150f, 5f, out outPosition);
            // The rectangle from Layout is truncated to ints in the order width, height, xMin,
            // yMin; for example, a width of 300.7 is passed as 300.
            Singleton<AdvertisementManager> .Instance.NativeAdShow((int)outPosition.size.x, (int)outPosition.size.y, (int)outPosition.xMin, (int)outPosition.yMin);
        }
    }
}
