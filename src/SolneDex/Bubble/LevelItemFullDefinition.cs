using System;
using EasyEditor;

using UnityEngine;

namespace SolneDex.Bubble
{
    /// <summary>
    /// Complete level layout, serialized inside LevelItemFullDefinitionScriptableObject assets.
    /// </summary>
    [Serializable]
    public class LevelItemFullDefinition
    {
        public int m_levelName;
        public int randomColors;
        public int queue;
        public int targetCount;
        public BubbleDefinition[] bubbleList;
        public WindMillDefinition[] windMillDefinitionList;

        // Version of level
        public int version;

        // The episode that this level belong to
        public int m_episodeName;

        public int plotDialogId;
        public int tutorialDialogId;
        public TargetType m_targetType;

        //Level's start, has 3 number represent 3 value to achive that star
        public int[] starLevel;

        //Level's use colors
        public BubbleColor.Color[] usedColors;

        public Vector2Int pivotPoint;
        public int roofPositionY;

        //config for level using item
        public GameItem.Type[] m_gameItems;

        //config for free start
        public float m_timeToUnlock;
        public int m_coinToUnlock;

        [Serializable]
        public class WindMillDefinition
        {
            public Vector2Int[] brotherList;
            public Vector2Int[] neighbourChainList;
        }
    }

    /// <summary>
    /// One bubble placed at grid position pos, with its color, its type and a combination of
    /// attribute flags.
    /// </summary>
    [Serializable]
    public class BubbleDefinition
    {
        public BubbleColor.Color color;
        public BubbleType.Type type;
        /// <summary>
        /// attr is a flags enum, so one bubble may carry several attributes at once.
        /// </summary>
        [EnumFlag] public BubbleAttrFlagType attr;
        public Vector2Int pos;
    }
}
