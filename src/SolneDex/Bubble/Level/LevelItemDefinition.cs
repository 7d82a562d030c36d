using System;
using SolneDex.Bubble.Renderer.BubbleRenderer;
using UnityEngine;

namespace SolneDex.Bubble.Level
{
    /// <summary>
    /// Light per-level entry kept in the LevelHeader asset. The bubble layout lives in
    /// LevelItemFullDefinition.
    /// </summary>
    [Serializable]
    public class LevelItemDefinition
    {
        //Level name  
        public int m_levelName;

        //coind to unlock
        public int m_coinToUnlock;

        //time need to unlock
        [Tooltip("In Second")] public int m_timeToUnlock;

        public GameModeType m_mode;

        //The episode that this level belong to
        public int m_episodeName;
    }
}
