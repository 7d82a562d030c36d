using System;

namespace SolneDex.Bubble
{
    /// <summary>
    /// The player's item counts, kept in GameDataManager. Every change raises
    /// m_onGameItemChangeEvent with the new count.
    /// </summary>
    public class Inventory
    {
        public event Action<GameItem.Type, int> m_onGameItemChangeEvent;

        private static string GetItemKey(GameItem.Type type)
        {
            return "Item_" + type;
        }

        public int GetItemCount(GameItem.Type type)
        {
            return Singleton<GameDataManager>.Instance.GetInt(GetItemKey(type));
        }

        public void SetItem(GameItem.Type type, int count)
        {
            Singleton<GameDataManager>.Instance.SetInt(GetItemKey(type), count);
            if (m_onGameItemChangeEvent != null)
            {
                m_onGameItemChangeEvent(type, count);
            }
        }

        public void AddItem(GameItem.Type type, int count)
        {
            SetItem(type, GetItemCount(type) + count);
        }

        /// <summary>
        /// The count never goes below zero.
        /// </summary>
        public void ConsumeItem(GameItem.Type type, int count = 1)
        {
            SetItem(type, Math.Max(0, GetItemCount(type) - count));
        }
    }
}
