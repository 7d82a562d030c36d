using System;
using SolneDex.Advertisement;
using SolneDex.Bubble.Audio;
using SolneDex.Bubble.Level;
using SolneDex.UI;
using SolneDex.UI.InOut;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SolneDex.Bubble.GameUI
{
    /// <summary>
    /// Lose panel shown with a native ad: level, score and coin texts, retry and quit. The ad is
    /// placed once the popup has animated in.
    /// </summary>
    public class UILoseNativeAdsPanel : MonoBehaviour
    {
        public Button m_buttonRetry;
        public Button m_buttonQuit;
        public TextMeshProUGUI m_levelNameText;
        public TextMeshProUGUI m_scoreText;
        public TextMeshProUGUI m_coinRewardText;
        public Action m_onButtonRetryClickEvent;

        void Start()
        {
            m_buttonRetry.onClick.AddListener(OnButtonRetryClick);
            m_buttonQuit.onClick.AddListener(OnButtonQuitClick);
        }

        public void UpdateWith(int levelName, int coinReward)
        {
            m_levelNameText.text = string.Format("LEVEL {0}", levelName);
            m_scoreText.text = LevelManager.Instance.GetLevelStatus(levelName).m_lastScore.ToString();
            m_coinRewardText.text = coinReward.ToString();
        }

        public void OnInAnimationComplete(UIInOutAnimation.InOutAnimationSetInfo animSet, bool instant)
        {
            RectTransform containerRect = GetComponentInParent<UIPopup>().GetComponentInChildren<AdContainer>().GetComponent<RectTransform>();
            Rect adRect;
            AdLayoutHelper.Layout(containerRect, 1.47f, 150f, 5f, out adRect);
            AdvertisementManager.Instance.NativeAdShow((int)adRect.size.x, (int)adRect.size.y, (int)adRect.xMin, (int)adRect.yMin);
        }

        void OnButtonRetryClick()
        {
            AudioManager.Instance.PlaySound(SfxSoundType.Sfx_Generic_Button_1);
            if (m_onButtonRetryClickEvent != null)
            {
                m_onButtonRetryClickEvent();
            }
        }

        void OnButtonQuitClick()
        {
            UIManager.Instance.HidePopup(GetComponentInParent<UIPopup>(), false);
        }

        /// <summary>
        /// The owner attaches its retry handler on each show; leaving hides the native ad and
        /// brings the banner back.
        /// </summary>
        void OnDisable()
        {
            m_onButtonRetryClickEvent = null;
            AdvertisementManager adsManager = AdvertisementManager.Instance;
            adsManager.NativeAdHide();
            adsManager.ShowBanner();
        }
    }
}
