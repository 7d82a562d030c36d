using System;
using SolneDex.Bubble.Play.Event;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// The score of the current play: bucket catches and combo bonuses add to it, a game start
    /// sets it back to 0.
    /// </summary>
    public class BubbleScoreManager : MonoBehaviour
    {
        public int m_score { get; private set; }

        public event Action<int> m_onScoreChangedEvent;

        void Start()
        {
            CurrentEventManager.Subscribe<OnGameStartEvent>(OnGameStart);
        }

        void OnDestroy()
        {
            CurrentEventManager.Unsubscribe<OnGameStartEvent>(OnGameStart);
        }

        void OnGameStart(OnGameStartEvent e)
        {
            m_score = 0;
        }

        public void AddScore(int score)
        {
            m_score += score;
            if (m_onScoreChangedEvent != null)
            {
                m_onScoreChangedEvent(m_score);
            }
        }
    }
}
