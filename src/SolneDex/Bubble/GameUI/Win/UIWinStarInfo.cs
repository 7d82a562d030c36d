/*
 * References for one win star, used by UIWinStarAnimation: the base and gold images, the sound
 * played as its tween starts, and the particle enabled when it ends.
 */
using SolneDex.Bubble.Audio;
using UnityEngine;
using UnityEngine.UI;

namespace SolneDex.Bubble.GameUI.Win
{
    public class UIWinStarInfo : MonoBehaviour
    {
        public Image m_starImage;
        public Image m_goldStarImage;
        public SfxSoundType m_sfxSound;
        public ParticleSystem m_particle;
    }
}
