/*
 * Lose popup that holds two panel variants, one with a native ad and one without, and activates
 * only the one chosen in UpdateWith, filling it with the level and reward and playing the lose
 * sound. A retry click on the active panel comes back to OnButtonRetryClick, which checks hearts
 * before raising this popup's own retry event; with no hearts left it opens a heart-recovery or
 * hint popup instead. The UIPopup in-animation completion is forwarded to whichever panel the last
 * UpdateWith chose, so UpdateWith should run before that animation ends.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using DG.Tweening;
using SolneDex.Bubble.Audio;
using SolneDex.UI;
using SolneDex.UI.InOut;
using SolneDex.Utilities;
using SolneDex.Bubble.Heart;
using SolneDex.Bubble.Level;

namespace SolneDex.Bubble.GameUI
{
    public class UILosePopup : MonoBehaviour
    {
        //fields
        [SerializeField]
        UILoseNativeAdsPanel m_loseNativeAdsPanel;
        [SerializeField]
        UILoseNoneNativeAdsPanel m_loseNoneNativeAdsPanel;
        /// <summary>
        /// Remembers which panel UpdateWith activated so the in-animation callback reaches the same
        /// one; false until UpdateWith runs.
        /// </summary>
        bool m_isNativeAdsMode = false;

        public event Action m_onButtonRetryClickEvent;

        void Awake() {
            UIPopup uiPopup = GetComponent<UIPopup>();
            // Hooked in Awake so the listener exists before any showing; needs a UIPopup on the
            // same object.
            uiPopup.m_mainAnimation.GetAnimationSet(UIAnimationType.In).m_onAnimtionCompleteEvent.AddListener(OnInAnimationComplete);
        }

		void Start () {
		}

        public void UpdateWith(bool isNativeAds, int levelName, int coinReward)
        {
            if(isNativeAds)
            {
                // The panel clears this callback when it is disabled, so each showing attaches it
                // again here.
                m_loseNativeAdsPanel.m_onButtonRetryClickEvent += OnButtonRetryClick;
                m_loseNativeAdsPanel.UpdateWith(levelName, coinReward);
            }
            else
            {
                m_loseNoneNativeAdsPanel.m_onButtonRetryClickEvent += OnButtonRetryClick;
                m_loseNoneNativeAdsPanel.UpdateWith(levelName, coinReward);
            }
            m_loseNativeAdsPanel.gameObject.SetActive(isNativeAds);
            m_loseNoneNativeAdsPanel.gameObject.SetActive(!isNativeAds);

            m_isNativeAdsMode = isNativeAds;
            AudioManager.Instance.PlaySound (SfxSoundType.Sfx_Game_Lose);
        }

        public void OnDisable()
        {
            // Subscribers are dropped whenever the popup is disabled and must subscribe again for
            // the next showing.
            m_onButtonRetryClickEvent = null;
        }

        void OnInAnimationComplete(UIInOutAnimation.InOutAnimationSetInfo animSet, bool instant)
        {
            if(m_isNativeAdsMode)
            {
                m_loseNativeAdsPanel.OnInAnimationComplete(animSet, instant);
            }
            else
            {
                m_loseNoneNativeAdsPanel.OnInAnimationComplete(animSet, instant);
            }
        }

        #region Widget Callback
        void OnButtonRetryClick() {
            // The top bar is hidden on every retry click, including when the heart check below
            // stops the retry.
            ObjectExtension.FindObjectOfTypeInCache<UITopBar> (this).Show (false);
            int currentHealth = HeartManager.Instance.GetHeartCount();
            bool isGiftboxAvailabled = Singleton<Advertisement.AdvertisementManager>.Instance.IsGiftboxAvailabled();
            // With zero or fewer hearts the retry is blocked: if the ad manager reports a giftbox,
            // one heart is granted and the RecoverHeart popup opens, otherwise NoneLifeHint opens;
            // in both cases the retry event is not raised.
            if(currentHealth <= 0) 
            {
				if(isGiftboxAvailabled)
				{
					HeartManager.Instance.AddHeartIsLimit(1);
					UIManager.Instance.PushPopup (UIPopupNameType.RecoverHeart, false, false).GetComponent<UISupplementLifePopup>();
				}
                else
				{
					UIManager.Instance.PushPopup (UIPopupNameType.NoneLifeHint, false, false);
				}
                return;
            }
            if (m_onButtonRetryClickEvent != null)
            {
                m_onButtonRetryClickEvent.Invoke();
            }
		}
		#endregion
    }
}
