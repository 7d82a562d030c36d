using System;
using SolneDex.Bubble.Audio;
using SolneDex.UI;
using UnityEngine;
using UnityEngine.UI;

namespace SolneDex.Bubble.GameUI
{
    /// <summary>
    /// Continue offer after a loss: the free button watches a video for more bubbles, the close
    /// button declines it.
    /// </summary>
    public class UIFreeVideoPopup : MonoBehaviour
    {
        [SerializeField]
        Button m_buttonFree;
        [SerializeField]
        Button m_buttonClose;

        public event Action m_onButtonFreeClickEvent;

        void Start()
        {
            m_buttonFree.onClick.AddListener(OnButtonFreeClick);
            m_buttonClose.onClick.AddListener(OnButtonCloseClick);
        }

        void OnButtonFreeClick()
        {
            AudioManager.Instance.PlaySound(SfxSoundType.Sfx_Generic_Button_1);
            if (m_onButtonFreeClickEvent != null)
            {
                m_onButtonFreeClickEvent();
            }
        }

        void OnButtonCloseClick()
        {
            AudioManager.Instance.PlaySound(SfxSoundType.Sfx_Generic_Button_2);
            UIManager.Instance.HidePopup(GetComponent<UIPopup>());
        }

        /// <summary>
        /// Each showing gets its handlers anew.
        /// </summary>
        void OnDisable()
        {
            m_onButtonFreeClickEvent = null;
        }
    }
}
