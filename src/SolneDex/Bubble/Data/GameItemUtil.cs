using System.Collections.Generic;

namespace SolneDex.Bubble.Data
{
    public static class GameItemUtil
    {
        /// <summary>
        /// GameDataManager key of the flag set once the item is unlocked.
        /// </summary>
        public static string GetItemLockedKey(GameItem.Type type)
        {
            return "ItemUnlocked_" + type;
        }

        /// <summary>
        /// Items that levelName (or an earlier level) unlocks and that are still locked.
        /// </summary>
        public static IEnumerable<GameItemInfo.Item> GetLockedItemListByLevel(int levelName)
        {
            var result = new List<GameItemInfo.Item>();
            foreach (var item in Singleton<ResourceManager>.Instance.m_gameItemInfo.m_items)
            {
                if (item.m_unlockLevel > 0 && item.m_unlockLevel <= levelName && !Singleton<Player>.Instance.IsItemUnlocked(item.m_name))
                {
                    result.Add(item);
                }
            }
            return result;
        }
    }
}
