using System;
using UnityEngine;

namespace SolneDex.Bubble.Level
{
    [Serializable]
    public class LevelItemStatus
    {
        //Level name
        public int m_levelName;

        public int m_highestScore;

        public int m_lastScore;

        public int m_highestStars;

        public int m_lastStars;


        //Is unlocked?
        public bool m_isUnlocked;

        [Tooltip("In Second")] public float m_timeLeftToUnlock;

        public int m_coinUsedToUnlocked;

        //result of the last play
        public GameResultType m_lastPlayResult;

        //count how many user has won this level
        public int m_winCount;

        //count how many user has lost this level
        public int m_loseCount;

        public int m_version = 0;

        /// <summary>
        /// The play count is derived from wins plus losses and is not stored separately.
        /// </summary>
        public int m_playCount => m_winCount + m_loseCount;

        public LevelItemStatus()
        {
            // A status that has never been played reports GameResultType.None as its last result.
            m_lastPlayResult = GameResultType.None;
        }
    }
}
