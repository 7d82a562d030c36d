using System;
using System.Collections.Generic;
using SolneDex.Bubble;
using SolneDex.UI.InOut;
using UnityEngine;

namespace SolneDex.UI
{
    /// <summary>
    /// Opens popups by name from the prefabs the kernel scene lists, keeps the open ones in a stack
    /// (last opened on top) and reuses each instance once created.
    /// </summary>
    public class UIManager : Singleton<UIManager>
    {
        [Serializable]
        public class PopupPrefabInfo
        {
            public UIPopupNameType m_name;
            public UIPopup m_prefab;
        }

        public Camera m_UICamera;
        public Transform m_UIContainerTr;

        [SerializeField]
        private List<PopupPrefabInfo> m_popupPrefabs = new List<PopupPrefabInfo>();

        private Dictionary<UIPopupNameType, UIPopup> m_popups = new Dictionary<UIPopupNameType, UIPopup>();
        private List<UIPopup> m_popupStack = new List<UIPopup>();

        void Awake()
        {
            CurrentEventManager.Subscribe<OnSceneLoadedEvent>(OnSceneLoaded);
        }

        void OnDestroy()
        {
            CurrentEventManager.Unsubscribe<OnSceneLoadedEvent>(OnSceneLoaded);
        }

        /// <summary>
        /// Popups left open by the previous scene (the win popup, for one) close with it.
        /// </summary>
        void OnSceneLoaded(OnSceneLoadedEvent e)
        {
            for (int i = m_popupStack.Count - 1; i >= 0; i--)
            {
                HidePopup(m_popupStack[i], true);
            }
        }

        public UIPopup ShowPopup(UIPopupNameType name)
        {
            return PushPopup(name, false, false);
        }

        /// <summary>
        /// A popup that is already open only moves to the top; one still leaving comes back in.
        /// </summary>
        public UIPopup PushPopup(UIPopupNameType name, bool hideOthers = false, bool instant = false)
        {
            if (hideOthers)
            {
                for (int i = m_popupStack.Count - 1; i >= 0; i--)
                {
                    HidePopup(m_popupStack[i], instant);
                }
            }

            UIPopup popup = GetPopup(name);
            bool isOpen = m_popupStack.Contains(popup);
            m_popupStack.Remove(popup);
            m_popupStack.Add(popup);
            popup.transform.SetAsLastSibling();
            if (isOpen)
            {
                return popup;
            }

            popup.m_mainAnimation.FinishAllAnimation();
            popup.gameObject.SetActive(true);
            popup.m_mainAnimation.PlayAnimation(UIAnimationType.In, instant);
            return popup;
        }

        public void HidePopup(UIPopupNameType name, bool instant = false)
        {
            UIPopup popup;
            if (m_popups.TryGetValue(name, out popup))
            {
                HidePopup(popup, instant);
            }
        }

        /// <summary>
        /// The popup leaves the stack at once and turns inactive when its Out animation ends.
        /// </summary>
        public void HidePopup(UIPopup popup, bool instant = false)
        {
            if (!m_popupStack.Remove(popup))
            {
                return;
            }
            popup.m_mainAnimation.PlayAnimation(UIAnimationType.Out, instant);
        }

        /// <summary>
        /// Gives the back key to the top popup; false when no popup is open.
        /// </summary>
        public bool BackKeyPressed()
        {
            if (m_popupStack.Count == 0)
            {
                return false;
            }
            m_popupStack[m_popupStack.Count - 1].OnBackKeyPressed();
            return true;
        }

        private UIPopup GetPopup(UIPopupNameType name)
        {
            UIPopup popup;
            if (m_popups.TryGetValue(name, out popup) && popup != null)
            {
                return popup;
            }

            PopupPrefabInfo info = m_popupPrefabs.Find(p => p.m_name == name);
            popup = Instantiate(info.m_prefab.gameObject).GetComponent<UIPopup>();
            popup.transform.SetParent(m_UIContainerTr, false);
            popup.m_mainAnimation.GetAnimationSet(UIAnimationType.Out).m_onAnimtionCompleteEvent.AddListener((animSet, instant) =>
            {
                popup.gameObject.SetActive(false);
            });
            m_popups[name] = popup;
            return popup;
        }
    }
}
