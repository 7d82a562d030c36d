/*
 * A confirmation popup whose OK button runs any subscribed callback and then hides the popup. On
 * disable it hides the top bar and drops all callbacks, so subscribers must register again for
 * each showing.
 */
using UnityEngine;
using UnityEngine.UI;
using SolneDex.UI;
using SolneDex.Bubble.Play;

namespace SolneDex.Bubble.GameUI
{
    /// <summary>
    /// 放弃购买弹出框
    /// </summary>
    public class UISurrenderPopup : MonoBehaviour
    {
        [SerializeField] private Button m_okBtn;

        public event System.Action m_onOkClickedEvent;

        void Start()
        {
            m_okBtn.onClick.AddListener(OnOkBtnClk);
        }

        private void OnDisable()
        {
            this.FindObjectOfTypeInCache<UITopBar>().Hide(true);
            m_onOkClickedEvent = null;
        }

        private void OnOkBtnClk()
        {
            if (m_onOkClickedEvent != null)
            {
                m_onOkClickedEvent.Invoke();
            }

            var popup = GetComponent<UIPopup>();
            popup.Hide();
        }
    }
}
