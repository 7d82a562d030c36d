/*
 * Opens and closes a group of sub-items together with an overlay: clicking the main button toggles
 * the group, clicking the overlay closes it, and the group starts closed because Start hides
 * everything instantly. The group's state is taken from the sub-items only.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

namespace SolneDex
{
	public class MenuButton : MonoBehaviour
	{
		public Transform m_mainTransform;
		public MenuButtonOverlay  m_overlay;
		public List<MenuButtonSubItem> m_subItemList{get;private set;}

		void Awake()
		{
			MenuButtonSubItem[] list = GetComponentsInChildren<MenuButtonSubItem>();
			m_subItemList = new List<MenuButtonSubItem>();
			m_subItemList.AddRange(list);
			m_mainTransform.GetComponent<Button>().onClick.AddListener(OnClick);
			m_overlay.GetComponent<Button>().onClick.AddListener(OnOverlayClick);
		}

		void Start()
		{
			HideAllItem(true);
		}

		public PanelState GetState()
		{
			// Needs at least one sub-item; returns their shared state, or None while they differ,
			// such as when their delays make them finish at different times.
			PanelState state = m_subItemList[0].m_state;
			for (int i = 1; i < m_subItemList.Count; i++)
			{
				if (state != m_subItemList[i].m_state)
				{
					return PanelState.None;
				}
			}

			return state;
		}

		void OnOverlayClick()
		{
			HideAllItem(false);
		}

		void OnClick()
		{
			PanelState state = GetState();
			// Clicks are ignored while the sub-items are in mixed states.
			if (state == PanelState.None)
			{
				return;
			}

			if (state == PanelState.Openned || state == PanelState.Openning)
			{
				HideAllItem(false);
			}
			else
			{
				ShowAllItem(false);
			}
        }

		public void ShowAllItem(bool instant)
		{
			foreach (MenuButtonSubItem item in m_subItemList)
			{
				item.Show(instant);
			}
			m_overlay.Show(instant);
		}

		public void HideAllItem(bool instant)
		{
			foreach (MenuButtonSubItem item in m_subItemList)
			{
				item.Hide(instant);
			}
			m_overlay.Hide(instant);
		}
	}
}
