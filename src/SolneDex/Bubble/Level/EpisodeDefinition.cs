using System;

namespace SolneDex.Bubble.Level
{
    [Serializable]
    public class EpisodeDefinition
    {
        //Episode name  
        public int m_episodeName;

        //Level name start
        public int m_levelNameStart;

        //Level name end
        public int m_levelNameEnd;

        //coind to unlock
        public int m_coinToUnlock;

        //star to unlock
        public int m_starToUnlock;

        //time need to unlock
        [UnityEngine.Tooltip("In Second")] public int m_timeToUnlock;

        public bool m_isTBC;

        /// <summary>
        /// This is the difference of the two level names. Start 1 and end 21 give 20.
        /// </summary>
        public int GetLevelCount()
        {
            return m_levelNameEnd - m_levelNameStart;
        }
    }
}
