/*
 * Side drawer with tab buttons. It slides m_moverTransform along x between its starting position
 * (closed) and 0 (open), and shows the overlay and content root while it is not closed. State
 * moves Closed, Openning, Openned, Closing, then back to Closed, and the canvas group ignores
 * raycasts until an opening finishes. Clicking a tab shows that tab's content page, opens the
 * drawer if closed and highlights the tab. Clicking the overlay closes the drawer, which clears
 * the highlight. At most one content page is active at a time, and m_selectedIndex records which
 * one.
 */
using UnityEngine;
using System;
using DG.Tweening;
using SolneDex.UI;
using UnityEngine.UI;
using SolneDex.UI.InOut;
using SolneDex.Bubble.Level;
using SolneDex.Bubble.Level.Config;

namespace SolneDex.Bubble.GameUI
{
    public class UISliderBarCtrl : MonoBehaviour
    {
        /// <summary>
        /// One tab: its button, highlight image and content page; m_index is filled in Start from
        /// the array position.
        /// </summary>
        [Serializable]
        public class SliderItem 
        {
            public Button m_button;
            public Image m_selectedImage;
            public Transform m_contentTr;
            [NonSerialized]
            public int m_index;
        }

        //fields
        [SerializeField]
        RectTransform m_moverTransform;
        [SerializeField]
        GameObject m_overlayGameObject;
        [SerializeField]
        GameObject m_contentRootGameObject;

        public SliderItem[] m_sliderItems;
        public float m_animDuration = 0.5f;

        CanvasGroup m_canvasGroup;
        /// <summary>
        /// Read from the mover in Start, so the scene layout defines the closed position that
        /// closing animates back to.
        /// </summary>
        float m_defaultClosedX;


        /// <summary>
        /// Index of the content page last shown; SwitchContent and OpenSlider treat -1 as no page.
        /// </summary>
        public int m_selectedIndex { get; private set;}
        public PanelState m_state { get; private set;}
        // Use this for initialization
        void Start () {
            for (int j = 0; j < m_sliderItems.Length; ++j) {
                var sliderItem = m_sliderItems [j];
                sliderItem.m_index = j;
                // sliderItem is declared inside the loop, so each listener captures its own item
                // rather than the last one.
                sliderItem.m_button.onClick.AddListener (() => {
                    OnButtonClick (sliderItem);
                });
                sliderItem.m_selectedImage.enabled =false;
                sliderItem.m_contentTr.gameObject.SetActive (false);
            }

            m_state = PanelState.Closed;
            m_canvasGroup = GetComponent<CanvasGroup> ();
            m_selectedIndex = 0;

            m_defaultClosedX = m_moverTransform.anchoredPosition.x;
            m_overlayGameObject.GetComponent<Button>().onClick.AddListener(OnOverlayClick);
            m_overlayGameObject.SetActive(false);
            m_contentRootGameObject.SetActive(false);
        }

        public void OpenSlider(bool withAnim, bool showLast = false)
        {
            if(m_state == PanelState.Closing)
            {
                // Completing the running close tween fires OnSliderClosed, which sets the state to
                // Closed so this open can go ahead.
                m_moverTransform.DOKill(true);
            }
            // An open call while opening or already open returns here.
            if(m_state != PanelState.Closed)
            {
                return;
            }

            // Re-shows the remembered page; for example, with index 2 selected, page 2 becomes
            // active again.
            if(showLast)
            {
                if(m_selectedIndex == -1)
                    m_selectedIndex = 0;
                SwitchContent(m_selectedIndex);
            }

            // Raycasts stay blocked while the drawer moves; OnSliderOpenned turns them back on.
            m_canvasGroup.blocksRaycasts = false;
            m_state = PanelState.Openning;

            m_overlayGameObject.SetActive(true);
            m_contentRootGameObject.SetActive(true);
            if(withAnim)
            {
                m_moverTransform.DOAnchorPosX(0.0f, m_animDuration).OnComplete(OnSliderOpenned);
            }
            else
            {
                OnSliderOpenned();
            }
        }

        public void CloseSlider(bool withAnim)
        {
            // Only a fully open drawer closes; a close request during opening is ignored.
            if(m_state != PanelState.Openned)
            {
                return;
            }

            m_state = PanelState.Closing;

            if(withAnim)
            {
                m_moverTransform.DOAnchorPosX(m_defaultClosedX, m_animDuration).OnComplete(OnSliderClosed);
            }
            else
            {
                OnSliderClosed();
            }
        }

        void OnSliderOpenned()
        {
            m_state = PanelState.Openned;
            m_canvasGroup.blocksRaycasts = true;
        }

        void OnSliderClosed()
        {
            m_state = PanelState.Closed;
            m_overlayGameObject.SetActive(false);
            m_contentRootGameObject.SetActive(false);
            // Clears the tab highlight, but the content page stays active and m_selectedIndex
            // still names it.
            SetFocusTab(-1);
        }

        void SwitchContent(int newSelected)
        {
            SliderItem newSelectedItem = m_sliderItems[newSelected];
            // Returns early when the requested page is already visible, such as a second click on
            // tab 1.
            if(newSelected == m_selectedIndex && newSelectedItem.m_contentTr.gameObject.activeSelf)
                return;

            // The old page is hidden only when it differs from the new one and exists.
            if(m_selectedIndex != -1 && m_selectedIndex != newSelected)
            {
                SliderItem oldItem = m_sliderItems[m_selectedIndex];
                oldItem.m_contentTr.gameObject.SetActive(false);
            }

            m_selectedIndex = newSelected;
            newSelectedItem.m_contentTr.gameObject.SetActive(true);
        }


        void OnButtonClick(SliderItem item)
        {
            SwitchContent(item.m_index);

            // Clicking a tab while open only switches content, since OpenSlider returns when not
            // closed. The highlight comes after it, as finishing a close clears it.
            OpenSlider(true);
            SetFocusTab(item.m_index);
        }

        void OnOverlayClick()
        {
            CloseSlider(true);
        }

        void SetFocusTab(int index)
        {
            foreach (var si in m_sliderItems) {
                si.m_selectedImage.enabled =false;
            }

            // -1 leaves every tab unhighlighted, which is how OnSliderClosed clears the focus.
            if(index == -1)
                return;

            m_sliderItems [index].m_selectedImage.enabled =true;
        }
    }
}
