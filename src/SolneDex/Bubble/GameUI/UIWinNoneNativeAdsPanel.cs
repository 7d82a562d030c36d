/*
 * Win-screen panel used when no native ad is shown. UpdateWith resets the stars and fills the
 * level, last-score, best-score and coin texts from the LevelManager's stored status. When the
 * owning popup's In animation completes, the earned stars play and then the all-completed callback
 * fires. Next plays a click sound and invokes the close callback.
 */
using DG.Tweening;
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
    public class UIWinNoneNativeAdsPanel : MonoBehaviour
    {
        private UIPopup m_popup;
        [SerializeField]
        private UIWinStarAnimation m_starAnimation;
        private int m_starCount;

        private int m_levelName;
        private int m_score;
        private int m_coinReward;

        [SerializeField]
        private TextMeshProUGUI m_levelNameText;
        [SerializeField]
        private TextMeshProUGUI m_scoreText;
        [SerializeField]
        private TextMeshProUGUI m_bestScoreText;
        [SerializeField]
        private TextMeshProUGUI m_coinRewardText;
        [SerializeField]
        private Button m_buttonNext;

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
            m_starAnimation.ResetToDefault();
            // Only the coin text is null-checked; the level and score texts must be assigned.
            m_levelNameText.text = string.Format("LEVEL {0}", levelName);

            LevelManager levelManager = Singleton<LevelManager>.Instance;
            LevelItemStatus levelItemStatus = levelManager.GetLevelStatus(levelName);

            //Score
            m_scoreText.text = levelItemStatus.m_lastScore.ToString();
            m_bestScoreText.text = levelItemStatus.m_highestScore.ToString();

            //Star
            if (m_coinRewardText != null)
            {
                m_coinRewardText.text = coinReward.ToString();
            }
            // Stored here so OnInAnimationComplete can play it later.
            m_starCount = levelItemStatus.m_lastStars;
        }

        public void OnInAnimationComplete(UIInOutAnimation.InOutAnimationSetInfo animSet, bool instant)
        {
            m_starAnimation.PlayAnim(m_starCount, false, () =>
            {
                if (m_onAllAnimCompleted != null)
                {
                    m_onAllAnimCompleted();
                }
            });
        }

        private void OnDisable()
        {
            // Clearing on disable keeps the handlers added by UIWinPopup.UpdateWith from piling up
            // across shows.
            m_onClosedWithResultEvent = null;
            m_onAllAnimCompleted = null;
        }

        private void OnButtonNextClick()
        {
            Singleton<AudioManager>.Instance.PlaySound(SfxSoundType.Sfx_Generic_Button_1);
            if (m_onClosedWithResultEvent != null)
            {
                m_onClosedWithResultEvent();
            }
        }
    }
}
