/*
 * Loads the item and sale ScriptableObjects from Resources and gives each of their items its icon.
 * Init must run before any lookup, since both fields stay null until then.
 */
using UnityEngine;

namespace SolneDex.Bubble.Data
{
    /// <summary>
    /// The game's item data, loaded from Resources.
    /// </summary>
    public class ResourceManager : Singleton<ResourceManager>
    {
        public GameItemInfo m_gameItemInfo;
        public SaleItemInfo m_saleItemInfo;

        /// <summary>
        /// Icons are loaded by item name from Resources/Icons.
        /// </summary>
        public void Init()
        {
            m_gameItemInfo = Resources.Load<GameItemInfo>("GameItemInfo");
            m_saleItemInfo = Resources.Load<SaleItemInfo>("SaleItemInfo");
            // Resources.Load returns null for a missing sprite, so an item with no icon under
            // Icons keeps a null m_icon.
            foreach (var item in m_gameItemInfo.m_items)
            {
                item.m_icon = Resources.Load<Sprite>("Icons/" + item.m_name);
            }
            foreach (var item in m_saleItemInfo.m_items)
            {
                item.m_icon = Resources.Load<Sprite>("Icons/" + item.m_name);
            }
        }

        public Sprite getInventoryImage(GameItem.Type type)
        {
            // Needs an entry for type in GameItemInfo; with none, Find returns null and reading
            // m_icon throws.
            return m_gameItemInfo.GetItemInfo(type).m_icon;
        }
    }
}
