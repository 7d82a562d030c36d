/*
 * Shows a newly unlocked game item. SetItemType copies the title, icon and description from the
 * ResourceManager's item info for that type. The continue button asks UIManager to hide the
 * UIPopup on the same GameObject.
 */
using DG.Tweening;
using SolneDex.Bubble.Data;
using SolneDex.Bubble.Level;
using SolneDex.UI;
using SolneDex.UI.InOut;
using UnityEngine;
using System;
using TMPro;
using UnityEngine.UI;
using SolneDex.Bubble.Audio;

namespace SolneDex.Bubble.GameUI
{
    public class UIUnlockItemPopup : MonoBehaviour
    {
        public Button m_continueButton;
        public TextMeshProUGUI m_titleText;
        public Image m_itemImage;
        public TextMeshProUGUI m_descText;

        private void Start()
        {
            m_continueButton.onClick.AddListener(OnContinueButtonClick);
        }

        public void SetItemType(GameItem.Type type)
        {
            GameItemInfo.Item item = Singleton<ResourceManager>.Instance.m_gameItemInfo.GetItemInfo(type);
            m_titleText.text = item.m_unlockTitle;
            m_itemImage.sprite = item.m_icon;
            m_descText.text = item.m_unlockDesc;
        }

        private void OnContinueButtonClick()
        {
            Singleton<UIManager>.Instance.HidePopup(GetComponent<UIPopup>());
        }
    }
}
