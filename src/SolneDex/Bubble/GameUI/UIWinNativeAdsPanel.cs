/*
 * Win-screen panel variant that also hosts a native ad. UpdateWith fills the level, last score and
 * coin texts from the LevelManager's stored status and resets the stars. The owning popup forwards
 * its In-animation completion to OnInAnimationComplete, which plays the stars, enables Next and
 * lays out the native ad inside the popup's AdContainer. Next invokes the close callback.
 * Disabling clears both callbacks and swaps the native ad back for the banner.
 */
using DG.Tweening;
using SolneDex.Advertisement;
using SolneDex.Bubble.Audio;
using SolneDex.Bubble.GameUI.Win;
using SolneDex.Bubble.Level;
using SolneDex.UI;
using SolneDex.UI.InOut;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SolneDex.Bubble.GameUI
{
    public class UIWinNativeAdsPanel : MonoBehaviour
    {
        private int m_levelName;
        private int m_score;
        private int m_coinReward;
        [SerializeField]
        private UIWinStarAnimation m_starAnimation;
        private int m_starCount;

        [SerializeField]
        private TextMeshProUGUI m_levelNameText;
        [SerializeField]
        private TextMeshProUGUI m_scoreText;
        [SerializeField]
        private TextMeshProUGUI m_coinRewardText;
        [SerializeField]
        private Button m_buttonNext;
        [SerializeField]
        private Camera m_uiCamera;

        private bool m_needShowRatePopup;

        public Action m_onAllAnimCompleted;
        public Action m_onClosedWithResultEvent;

        private void Awake()
        {
            m_buttonNext.onClick.AddListener(OnButtonNextClick);
        }

        public void UpdateWith(int levelName, int coinReward)
        {
            m_levelName = levelName;
            m_coinReward = coinReward;
            // The level, score and coin texts are each optional; a null reference is simply
            // skipped.
            if (m_levelNameText != null)
            {
                m_levelNameText.text = string.Format("LEVEL {0}", levelName);
            }
            m_starAnimation.ResetToDefault();

            LevelManager levelManager = Singleton<LevelManager>.Instance;
            LevelItemStatus levelItemStatus = levelManager.GetLevelStatus(levelName);

            //Score
            if (m_scoreText != null)
            {
                // The score shown is the last score stored for the level, not a passed-in value.
                m_scoreText.text = levelItemStatus.m_lastScore.ToString();
            }

            //Star
            if (m_coinRewardText != null)
            {
                m_coinRewardText.text = coinReward.ToString();
            }
            m_starCount = levelItemStatus.m_lastStars;

            //Check Rate popup
            m_needShowRatePopup = Singleton<Player>.Instance.IsNeedShowRatePopupLevel(levelName);
            // Next starts non-interactable when the rate popup is due for this level.
            // OnInAnimationComplete enables it again in every case.
            m_buttonNext.interactable = m_needShowRatePopup == false;
        }

        public void OnInAnimationComplete(UIInOutAnimation.InOutAnimationSetInfo animSet, bool instant)
        {
            // Plays the last stored star count. The completion callback runs after the final star,
            // or at once when the count is below 1.
            m_starAnimation.PlayAnim(m_starCount, false, () =>
            {
                if (m_onAllAnimCompleted != null)
                {
                    m_onAllAnimCompleted();
                }
            });

            m_buttonNext.interactable = true;

            ShowNativeUI();
        }

        private void OnDisable()
        {
            // Drops the handlers UIWinPopup added in UpdateWith, so the next show starts with
            // none.
            m_onClosedWithResultEvent = null;
            m_onAllAnimCompleted = null;

            AdvertisementManager adsManager = Singleton<AdvertisementManager>.Instance;
            // Hides the native ad and brings the banner back whenever the panel goes away.
            adsManager.NativeAdHide();
            adsManager.ShowBanner();
        }

        private void OnButtonNextClick()
        {
            if(m_onClosedWithResultEvent != null)
            {
                m_onClosedWithResultEvent();
            }
        }

        private void ShowNativeUI()
        {
            // The ad is sized from the RectTransform of the AdContainer found under the enclosing
            // UIPopup.
            RectTransform parentRT = GetComponentInParent<UIPopup>().GetComponentInChildren<AdContainer>().GetComponent<RectTransform>();
            Rect adSize;
            // Layout writes the ad rectangle to adSize. Its float fields are truncated to ints and
            // passed to NativeAdShow as width, height, x and y.
            AdLayoutHelper.Layout(parentRT, 1.47f, 150, 5, out adSize);
            Singleton<AdvertisementManager>.Instance.NativeAdShow((int)adSize.size.x, (int)adSize.size.y, (int)adSize.xMin, (int)adSize.yMin);
        }        
    }
}
