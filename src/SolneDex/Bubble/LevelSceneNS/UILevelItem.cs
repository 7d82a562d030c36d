/*
 * Shows one level button on a page, with either the locked or the unlocked look and up to three
 * lit stars.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace SolneDex.Bubble.LevelSceneNS
{
    public class UILevelItem : MonoBehaviour
    {
        public TextMeshProUGUI m_levelName;
        public Button m_button;
        public GameObject m_lockGameobject;
        public GameObject m_unlockGameobject;
        public UILevelItemStarCtrl m_starCtrl;
        public RectTransform m_rootRectTransform;

        public void SetLocked(bool locked)
        {
            if(locked)
            {
                m_unlockGameobject.SetActive(false);
                m_lockGameobject.SetActive(true);
            }
            else
            {
                m_unlockGameobject.SetActive(true);
                m_lockGameobject.SetActive(false);
            }
        }

        /// <summary>
        /// Star i is lit when starCount exceeds i. A count of 2 lights the first two stars, 0 or
        /// less lights none, and anything above 3 lights all three.
        /// </summary>
        public void SetStar(int starCount)
        {
            m_starCtrl.SetOn(0,starCount>=1);
            m_starCtrl.SetOn(1, starCount >= 2);
            m_starCtrl.SetOn(2, starCount >= 3);
        }
    }
}
