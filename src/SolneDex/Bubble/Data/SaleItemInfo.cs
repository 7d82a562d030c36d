using System;
using System.Collections.Generic;
using UnityEngine;

namespace SolneDex.Bubble.Data
{
    /// <summary>
    /// What the game sells for coins, and where: shop, start popup or in game.
    /// </summary>
    public class SaleItemInfo : ScriptableObject
    {
        [Flags]
        public enum SaleAt
        {
            Shop = 1 << 0,
            PreGame = 1 << 1,
            InGame = 1 << 2,
        }

        [Serializable]
        public class Item
        {
            public GameItem.Type m_name;
            public SaleAt m_saleAt;
            // Coins for each of the m_count items of the pack.
            public int m_coin;
            public int m_count;
            public string m_title;
            public string m_desc;
            public Sprite m_icon;
        }

        public List<Item> m_items = new List<Item>();

        /// <summary>
        /// The item of that type sold at any of the places in saleAt, or null.
        /// </summary>
        public Item GetItemByGameItemType(GameItem.Type type, SaleAt saleAt)
        {
            return m_items.Find(item => item.m_name == type && (item.m_saleAt & saleAt) != 0);
        }
    }
}
