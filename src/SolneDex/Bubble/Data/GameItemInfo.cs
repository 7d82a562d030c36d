using System;
using System.Collections.Generic;
using UnityEngine;

namespace SolneDex.Bubble.Data
{
    /// <summary>
    /// Per item: the amount a player starts with or gets on unlock, the level that unlocks it,
    /// and whether it is a pre-game booster.
    /// </summary>
    public class GameItemInfo : ScriptableObject
    {
        [Serializable]
        public class Item
        {
            public GameItem.Type m_name;
            public int m_defaultAmount;
            // 0 means unlocked from the start.
            public int m_unlockLevel;
            public bool m_isPreBooster;
            public string m_unlockTitle;
            public string m_unlockDesc;
            public Sprite m_icon;
        }

        public List<Item> m_items = new List<Item>();

        public Item GetItemInfo(GameItem.Type type)
        {
            return m_items.Find(item => item.m_name == type);
        }
    }
}
