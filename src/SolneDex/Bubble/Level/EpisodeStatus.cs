/*
 * Saved per-episode unlock progress; the fields marked NonSerialized are runtime tallies kept out
 * of serialized data.
 */
using System;
using UnityEngine;

namespace SolneDex.Bubble.Level
{
    [Serializable]
    public class EpisodeStatus
    {
        //Episode name
        public int m_episodeName;

        //Is unlocked?
        public bool m_isUnlock;

        [Tooltip("In Second")] public float m_timeLeftToUnlock;

        public int m_coinUsedToUnlocked;

        public float m_timeUsedToUnlocked;

        /// <summary>
        /// Star and level tallies are excluded from serialization, so they hold their defaults
        /// after loading until set at runtime.
        /// </summary>
        [NonSerialized] public int m_starCount;

        [NonSerialized] public int m_unlockedLevelCount;
        [NonSerialized] public bool m_isAllLevelUnlocked;

        [NonSerialized] public int m_passLevelCount;
        [NonSerialized] public bool m_isAllLevelPass;

        public int m_version = 0;
    }
}
