/*
 * Singleton of game-wide settings: a 960 design height, a health-system switch and a Facebook
 * login reward amount.
 */
using SolneDex;
using SolneDex.Bubble.Data;
using SolneDex.Bubble.Play;
using SolneDex.Facebook;
using SolneDex.Optimus.UI;
using UnityEngine;

namespace SolneDex.Bubble
{
    public class GameSettings : Singleton<GameSettings> {
        public const int DESIGN_HEIGHT = 960;

        public bool m_hasHealthSystem = true;

        public int m_facebookLoginReward = 1000;
    }
}
