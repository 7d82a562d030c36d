using System;
using SolneDex.Advertisement;
using SolneDex.Bubble.Audio;
using SolneDex.UI;
using UnityEngine;
using UnityEngine.UI;

namespace SolneDex.Bubble.GameUI
{
    /// <summary>
    /// Tells the player a heart was granted by the gift box; OK shows the gift-box ad and closes.
    /// </summary>
    public class UISupplementLifePopup : MonoBehaviour
    {
        [SerializeField]
        private Button m_okButton;

        public event Action m_onHidedEvent;

        void Start()
        {
            m_okButton.onClick.AddListener(OnOkButtonClick);
        }

        void OnOkButtonClick()
        {
            AudioManager.Instance.PlaySound(SfxSoundType.Sfx_Generic_Button_1);
            AdvertisementManager.Instance.ShowGameAd(-1);
            UIManager.Instance.HidePopup(GetComponent<UIPopup>());
        }

        /// <summary>
        /// Subscribers hear of the hide once, then are dropped.
        /// </summary>
        void OnDisable()
        {
            Action onHided = m_onHidedEvent;
            m_onHidedEvent = null;
            if (onHided != null)
            {
                onHided();
            }
        }
    }
}
