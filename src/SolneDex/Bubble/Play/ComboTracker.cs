using System.Collections.Generic;
using SolneDex.Bubble.Play.Event;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Counts the player's shots in a row that made a match. A shot's match is known only after
    /// it attached, so the count drops to 0 when the next shot attaches after a shot without one.
    /// </summary>
    public class ComboTracker : MonoBehaviour
    {
        public int m_comboCount { get; private set; }

        private bool m_hasShot;
        private bool m_lastShotMatched;

        void Start()
        {
            CachedMonoBehavior<GameLevel>.Instance.m_gameContext.m_onMatchBubbleEvent += OnMatchBubble;
            GameEvent.m_onPlayerBubbleAttachedEvent += OnPlayerBubbleAttached;
            CurrentEventManager.Subscribe<OnGameStartEvent>(OnGameStart);
        }

        void OnDestroy()
        {
            GameEvent.m_onPlayerBubbleAttachedEvent -= OnPlayerBubbleAttached;
            CurrentEventManager.Unsubscribe<OnGameStartEvent>(OnGameStart);
        }

        void OnGameStart(OnGameStartEvent e)
        {
            m_hasShot = false;
            SetCombo(0);
        }

        void OnPlayerBubbleAttached(BubbleEntity bubble)
        {
            if (m_hasShot && !m_lastShotMatched)
            {
                SetCombo(0);
            }
            m_hasShot = true;
            m_lastShotMatched = false;
        }

        void OnMatchBubble(BubbleEntity startBubble, List<BubbleEntity> bubbles)
        {
            // Several matches from one shot count once.
            if (!m_hasShot || m_lastShotMatched)
            {
                return;
            }
            m_lastShotMatched = true;
            SetCombo(m_comboCount + 1);
        }

        void SetCombo(int count)
        {
            if (count == m_comboCount)
            {
                return;
            }
            int old = m_comboCount;
            m_comboCount = count;
            GameEvent.OnComboChanged(old, count);
        }
    }
}
