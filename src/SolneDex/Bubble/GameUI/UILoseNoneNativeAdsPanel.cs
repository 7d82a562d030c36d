/*
 * Shows the lose screen's level number, the last and highest scores stored for that level and a
 * coin reward, and passes retry clicks on to whatever callback the owner set. Quit hides the popup
 * this panel sits in through the UI manager. Each text field is optional and skipped when
 * unassigned. The retry callback is cleared when the panel is disabled, so the owner attaches it
 * again on each showing.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;
using SolneDex.Bubble.Audio;
using SolneDex.Bubble.Heart;
using SolneDex.UI.InOut;
using TMPro;
using SolneDex.UI;
using SolneDex.Bubble.Level;

namespace SolneDex.Bubble.GameUI
{
    public class UILoseNoneNativeAdsPanel : MonoBehaviour
    {
        //fields
		public Button m_buttonRetry;
		public Button m_buttonMenu;
        public TextMeshProUGUI m_levelNameText;
		public TextMeshProUGUI m_scoreText;
		public TextMeshProUGUI m_bestScoreText;
		public TextMeshProUGUI m_coinRewardText;
        public Button m_buttonQuit;
        public Action m_onButtonRetryClickEvent;

        void Awake() {
		}

		void Start () {
			m_buttonRetry.onClick.AddListener (OnButtonRetryClick);
            m_buttonQuit.onClick.AddListener(OnButtonQuitClick);
        }

        void OnButtonQuitClick() {
            UIManager.Instance.HidePopup(GetComponentInParent<UIPopup>(), false);
        }

		/// <summary>
		/// Scores come from the LevelManager status for the given level number; for example, level
		/// 12 shows "LEVEL 12" above that level's last and highest score.
		/// </summary>
		public void UpdateWith(int levelName, int coinReward) {
			if(m_levelNameText != null)
			{
				m_levelNameText.text = string.Format("LEVEL {0}", levelName);
			}
            LevelManager levelManager = LevelManager.Instance;
            LevelItemStatus levelStatus = levelManager.GetLevelStatus(levelName);
            if(m_scoreText != null)
			{
				m_scoreText.text = levelStatus.m_lastScore.ToString();
			}
			if(m_coinRewardText != null)
			{
				m_coinRewardText.text = coinReward.ToString();
			}
			if(m_bestScoreText != null)
			{
				m_bestScoreText.text = levelStatus.m_highestScore.ToString();
			}
		}
		void OnButtonRetryClick() {
            AudioManager.Instance.PlaySound (SfxSoundType.Sfx_Generic_Button_1);
            if (m_onButtonRetryClickEvent != null)
            {
                m_onButtonRetryClickEvent();
            }
		}

        public void OnDisable()
        {
            // Clearing here lets an owner that attaches with += add its handler once per showing
            // instead of stacking handlers across showings.
            m_onButtonRetryClickEvent = null;
        }

        /// <summary>
        /// Does nothing; UILosePopup calls it when the popup's in-animation ends while this panel
        /// is the active one.
        /// </summary>
        public void OnInAnimationComplete(UIInOutAnimation.InOutAnimationSetInfo animSet, bool instant)
        {
        }
    }
}
