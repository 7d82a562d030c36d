/*
 * Awake creates the shoot blocks itself and finds the start, win and lose steps among this object
 * and its children, so those components must exist there before anything reads them.
 */
using UnityEngine;

namespace SolneDex.Bubble.Play.Logic
{
    /// <summary>
    /// Holds the level-flow steps (start, win, lose) and the shoot blocks.
    /// </summary>
    public class LogicManager : MonoBehaviour
    {
        public ShootLogic m_shootLogic { get; private set; }
        public GameLogicStart m_startLogic { get; private set; }
        public GameLogicWin m_winLogic { get; private set; }
        public GameLogicLose m_loseLogic { get; private set; }

        void Awake()
        {
            m_shootLogic = new ShootLogic();
            m_startLogic = GetComponentInChildren<GameLogicStart>();
            m_winLogic = GetComponentInChildren<GameLogicWin>();
            m_loseLogic = GetComponentInChildren<GameLogicLose>();
        }

        /// <summary>
        /// True while any one of the three flow steps is still running.
        /// </summary>
        public bool IsLogicRunning
        {
            get { return m_startLogic.IsRunning || m_winLogic.IsRunning || m_loseLogic.IsRunning; }
        }
    }
}
