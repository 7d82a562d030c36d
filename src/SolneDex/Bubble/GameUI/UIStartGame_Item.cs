/*
 * One slot of the start popup. Sale slots let the player pay coins for an item and click again to
 * get them back. The active state of m_selectedImg is the only record of that purchase, and the
 * popup and the award logic both read it. Award slots only show an icon. Init resets the type,
 * selection and position before each showing; SetItemType then assigns the item, and UpdateUI
 * redraws price and affordability.
 */
using SolneDex.Bubble.Audio;
using SolneDex.Bubble.Data;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SolneDex.Bubble.GameUI
{
    public class UIStartGame_Item : MonoBehaviour
    {
        public enum PropType
        {
            //免费赠送的道具，并且必须是游戏道具//礼物盒中免费的道具
            AwardProp = 0,

            /// <summary>
            /// Sale the of prop.The prop will can be player buy,can use coin to buy.
            /// </summary>
            SaleProp = 1,
        }

        public Image m_image;

        public TextMeshProUGUI m_coinCountText;

        public Button m_getButton;

        public Image m_selectedImg;

        /// <summary>
        /// 购买的道具类型
        /// </summary>
        public GameItem.Type m_itemType;

        /// <summary>
        /// The r ect transform.
        /// </summary>
        public RectTransform m_rectTransform;

        /// <summary>
        /// The type of the prop.
        /// </summary>
        public PropType m_propType;

        private void Start()
        {
            m_getButton.onClick.AddListener(OnGetButtonClick);
        }

        public void Init()
        {
            m_itemType = GameItem.Type.None;
            // The selection image and coin text are optional on this path, hence the null checks.
            if (m_selectedImg != null)
            {
                m_selectedImg.gameObject.SetActive(false);
            }

            if (m_rectTransform == null)
            {
                m_rectTransform = GetComponent<RectTransform>();
            }

            // Puts the slot back at x 0, undoing the slide played by the award animation.
            m_rectTransform.anchoredPosition = Vector2.zero;

            UpdateUI();
        }

        /// <summary>
        /// Refunds coin times count when the slot is selected and its button is still interactable,
        /// so slots granted by the giftbox, whose buttons are disabled, get no refund. For example,
        /// coin 50 and count 2 return 100 coins. The type is cleared in either case.
        /// </summary>
        public void CancelObtainItem()
        {
            //说明已经购买了，但是没有完成购买
            bool isObtaioned = m_selectedImg.gameObject.activeSelf;
            var item = ResourceManager.Instance.m_saleItemInfo.GetItemByGameItemType(m_itemType,
                SaleItemInfo.SaleAt.PreGame);

            int price = item.m_coin * item.m_count;

            if (isObtaioned && m_getButton.interactable)
            {
                Player.Instance.m_inventory.AddItem(GameItem.Type.Coin, price);
                m_selectedImg.gameObject.SetActive(false);
            }

            //删除一开始的道具
            m_itemType = GameItem.Type.None;
        }

        /// <summary>
        /// Toggles the purchase. A selected slot refunds its price and deselects; an unselected one
        /// is charged and selected only when the balance covers the price, and otherwise only the
        /// sound plays.
        /// </summary>
        private void OnGetButtonClick()
        {
            var sale = ResourceManager.Instance.m_saleItemInfo;

            //说明已经购买了，但是没有完成购买
            bool isObtaioned = m_selectedImg.gameObject.activeSelf;
            var item = sale.GetItemByGameItemType(m_itemType, SaleItemInfo.SaleAt.PreGame);

            int price = item.m_coin * item.m_count;

            if (isObtaioned)
            {
                Player.Instance.m_inventory.AddItem(GameItem.Type.Coin, price);
                m_selectedImg.gameObject.SetActive(!isObtaioned);
            }
            else
            {
                //扣除金币
                if (price <= Player.Instance.m_inventory.GetItemCount(GameItem.Type.Coin))
                {
                    Player.Instance.m_inventory.ConsumeItem(GameItem.Type.Coin, price);
                    m_selectedImg.gameObject.SetActive(!isObtaioned);
                }
            }

            AudioManager.Instance.PlaySound(SfxSoundType.Sfx_Generic_Button_1);
        }

        public void SetItemType(GameItem.Type type)
        {
            m_itemType = type;
            UpdateUI();
        }

        public void UpdateUI()
        {
            //不显示默认内容的界面 
            if (m_selectedImg != null && m_selectedImg.gameObject.activeSelf)
            {
                // A selected slot keeps its button state, so the player can still click to get a
                // refund after the balance drops below the price.
                return;
            }

            if (m_itemType == GameItem.Type.None)
            {
                m_getButton.interactable = false;
                m_image.gameObject.SetActive(false);
                if (m_coinCountText != null)
                {
                    m_coinCountText.text = "0";
                }

                return;
            }

            var items = ResourceManager.Instance.m_saleItemInfo.GetItemByGameItemType(m_itemType,
                SaleItemInfo.SaleAt.PreGame);

            if (items == null)
            {
                Debug.LogErrorFormat("Can't get game item type info ,type name is {0}", m_itemType);
                return;
            }

            var size = items.m_icon.bounds.size * 100;
            m_image.rectTransform.sizeDelta = size;
            m_image.overrideSprite = items.m_icon;
            m_image.gameObject.SetActive(true);

            // Award slots stop after the icon: they show no price, and their button is left as it
            // was.
            if (m_propType == PropType.AwardProp)
            {
                return;
            }

            int price = items.m_coin * items.m_count; // Get the price from property.
            m_coinCountText.text = price.ToString();
            m_getButton.gameObject.SetActive(true);
            // For example, a price of 100 with 99 coins disables the button, and 100 coins enable
            // it.
            if (price <= Player.Instance.m_inventory.GetItemCount(GameItem.Type.Coin))
            {
                m_getButton.interactable = true;
            }
            else
            {
                m_getButton.interactable = false;
            }
        }
    }
}
