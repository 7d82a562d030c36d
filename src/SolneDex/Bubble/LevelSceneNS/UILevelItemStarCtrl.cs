using UnityEngine;

namespace SolneDex.Bubble.LevelSceneNS
{
    /// <summary>
    /// The stars of a level button; each one is shown lit or not.
    /// </summary>
    public class UILevelItemStarCtrl : MonoBehaviour
    {
        public GameObject[] m_onStars;

        public void SetOn(int starIndex, bool on)
        {
            m_onStars[starIndex].SetActive(on);
        }
    }
}
