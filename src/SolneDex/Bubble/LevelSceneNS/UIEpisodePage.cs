/*
 * Displays one episode's page. While the episode is locked, the page is greyed out without
 * details; once unlocked, it is in colour with passed-level and star counts. SetEpisodeInfo must
 * be called before UpdateEpisodeUI, which reads the stored info.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace SolneDex.Bubble.LevelSceneNS
{
    public class UIEpisodePage : MonoBehaviour
    {
        public Button m_button { get; private set; }
        public Level.EpisodeInfo m_episodeInfo { get; private set; }
        
        private UIGrayScaleImage m_grayScaleEffect;
        [SerializeField] private GameObject m_episodeInfoGameObject;
        [SerializeField] private TextMeshProUGUI m_unlockLevelCountText;
        [SerializeField] private TextMeshProUGUI m_collectedStarCountText;

        /// <summary>
        /// Takes the first grayscale image and button found on this object or its children.
        /// </summary>
        private void Awake()
        {
            m_grayScaleEffect = GetComponentInChildren<UIGrayScaleImage>();
            m_button = GetComponentInChildren<Button>();
        }

        public void SetEpisodeInfo(Level.EpisodeInfo episodeInfo)
        {
            m_episodeInfo = episodeInfo;
        }

        public void UpdateEpisodeUI()
        {
            if(m_episodeInfo.m_episodeStatus.m_isUnlock)
            {
                m_grayScaleEffect.SetLevel(0);
                m_episodeInfoGameObject.SetActive(true);
                m_unlockLevelCountText.text = string.Format("{0}/{1}", m_episodeInfo.m_episodeStatus.m_passLevelCount,m_episodeInfo.m_episodeDefinition.GetLevelCount());
                // Each level allows three stars, so an episode of 20 levels shows stars out of 60.
                m_collectedStarCountText.text = string.Format("{0}/{1}", m_episodeInfo.m_episodeStatus.m_starCount,m_episodeInfo.m_episodeDefinition.GetLevelCount()*3);
            }
            else
            {
                m_grayScaleEffect.SetLevel(1);
                m_episodeInfoGameObject.SetActive(false);
            }
        }
    }   
}
