/*
 * Fills one row of the item explanation panel with the title, description and icon of a pre-game
 * sale entry, and redraws it whenever SetItemType assigns a type.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using SolneDex.Bubble.Data;

namespace SolneDex.Bubble.GameUI
{
    public class UIStartGame_ExplainPropItem : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI m_propTitleText;

        [SerializeField] private TextMeshProUGUI m_propDescText;

        [SerializeField] private Image m_propImg;

        private GameItem.Type m_itemType;

        private void Start()
        {
        }

        public void SetItemType(GameItem.Type type)
        {
            m_itemType = type;
            UpdateUI();
        }

        public void UpdateUI()
        {
            var item = ResourceManager.Instance.m_saleItemInfo.GetItemByGameItemType(m_itemType,
                SaleItemInfo.SaleAt.PreGame);
            if (item == null)
            {
                Debug.LogErrorFormat("Can't get game item type info ,type name is {0}", m_itemType);
                return;
            }

            // The icon size is the sprite's bounds times 100; for example, bounds of 1.28 by 1.28
            // give a 128 by 128 rect. The z component is dropped in the Vector2 assignment.
            var size = item.m_icon.bounds.size * 100;
            m_propImg.rectTransform.sizeDelta = size;
            m_propImg.overrideSprite = item.m_icon;
            m_propTitleText.text = item.m_title;
            m_propDescText.text = item.m_desc;
        }
    }
}
