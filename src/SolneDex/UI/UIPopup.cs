using SolneDex.UI.InOut;
using UnityEngine;
using UnityEngine.UI;

namespace SolneDex.UI
{
    /// <summary>
    /// Root of a popup opened by UIManager. m_mainAnimation plays when it shows and hides.
    /// </summary>
    public class UIPopup : MonoBehaviour
    {
        public UIInOutAnimation m_mainAnimation;

        /// <summary>
        /// Pressed by the back key when set, so back does what the popup's own close button does;
        /// without it back just hides the popup.
        /// </summary>
        [SerializeField]
        private Button m_backKeyButton;

        public void Hide()
        {
            UIManager.Instance.HidePopup(this);
        }

        public void OnBackKeyPressed()
        {
            if (m_backKeyButton == null)
            {
                Hide();
            }
            else if (m_backKeyButton.interactable && m_backKeyButton.gameObject.activeInHierarchy)
            {
                m_backKeyButton.onClick.Invoke();
            }
        }
    }
}
