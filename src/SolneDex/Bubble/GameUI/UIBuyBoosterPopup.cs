/*
 * Init looks up the in-game sale entry for an item type and fills in the texts, the icon and the
 * buy button. The buy handler checks the coins again, trades coins for the pack and hides the
 * popup. Init must run before a buy click, since m_item is set only there.
 */
using SolneDex.Bubble.Audio;
using SolneDex.Bubble.Data;
using SolneDex.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SolneDex.Bubble.GameUI
{
    /// <summary>
    /// In-game offer of one booster pack for coins. Buy is enabled only when the player has the
    /// coins; buying or closing hides the popup.
    /// </summary>
    public class UIBuyBoosterPopup : MonoBehaviour
    {
        public Button m_buyButton;
        public Button m_closeButton;
        public TextMeshProUGUI m_titleText;
        public TextMeshProUGUI m_descText;
        public TextMeshProUGUI m_countText;
        public TextMeshProUGUI m_priceText;
        public Image m_itemImage;

        private SaleItemInfo.Item m_item;

        private void Start()
        {
            m_buyButton.onClick.AddListener(OnBuyButtonClick);
            m_closeButton.onClick.AddListener(OnCloseButtonClick);
        }

        public void Init(GameItem.Type type)
        {
            // Needs an entry of this type sold InGame; otherwise Find returns null and the next
            // line throws.
            m_item = ResourceManager.Instance.m_saleItemInfo.GetItemByGameItemType(type, SaleItemInfo.SaleAt.InGame);
            m_titleText.text = m_item.m_title;
            m_descText.text = m_item.m_desc;
            m_countText.text = "x" + m_item.m_count;
            m_priceText.text = GetPrice().ToString();
            m_itemImage.sprite = ResourceManager.Instance.getInventoryImage(type);
            // This check runs only at Init; OnBuyButtonClick checks again at click time.
            m_buyButton.interactable = GetPrice() <= Player.Instance.m_inventory.GetItemCount(GameItem.Type.Coin);
        }

        private int GetPrice()
        {
            // Example: 30 coins each for a pack of 3 costs 90 coins.
            return m_item.m_coin * m_item.m_count;
        }

        private void OnBuyButtonClick()
        {
            Inventory inventory = Player.Instance.m_inventory;
            // Checked again because the coin count may have changed since Init.
            if (GetPrice() > inventory.GetItemCount(GameItem.Type.Coin))
            {
                return;
            }
            AudioManager.Instance.PlaySound(SfxSoundType.Sfx_Generic_Button_1);
            inventory.ConsumeItem(GameItem.Type.Coin, GetPrice());
            inventory.AddItem(m_item.m_name, m_item.m_count);
            // GetComponent looks on this same GameObject, so the UIPopup must sit there.
            UIManager.Instance.HidePopup(GetComponent<UIPopup>());
        }

        private void OnCloseButtonClick()
        {
            AudioManager.Instance.PlaySound(SfxSoundType.Sfx_Generic_Button_2);
            UIManager.Instance.HidePopup(GetComponent<UIPopup>());
        }
    }
}
