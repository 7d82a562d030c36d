/*
 * Booster button for one item type that reports its clicks to the enclosing UIBoosterBar3. Init
 * must run first: it records the parent RectTransform as the slot, hooks the button's click and
 * finds the bar among the parents. UpdateUI shows the inventory count and sprite, and disables the
 * button when the count is zero or less. For UNKNOWN, UpdateUI leaves the UI untouched.
 */
using DG.Tweening;
using SolneDex.Bubble.Data;
using SolneDex.Bubble.Widget;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SolneDex.Bubble.Play
{
	/// <summary>
	/// UI Booster
	/// </summary>
	public class UIBooster3 : MonoBehaviour
	{

    
		public RectTransform m_slotTransform{ get; private set;}
		[SerializeField] GameItem.Type m_itemType;
		[SerializeField] Button m_button;
		[SerializeField] Image m_image;
		[SerializeField] TextMeshProUGUI m_count;

		UIBoosterBar3 m_boosterBar;

		public void Init ()
		{
			m_slotTransform = transform.parent as RectTransform;
			m_button.onClick.AddListener (OnClick);
			m_boosterBar = GetComponentInParent<UIBoosterBar3>();
		}

		void OnClick ()
		{
			m_boosterBar.OnBoosterClick (this);
		}

		public void SetGameItemType (GameItem.Type t)
		{
			m_itemType = t;
			UpdateUI ();
		}

		public GameItem.Type GetGameItemType ()
		{
			return m_itemType;
		}

		public void UpdateUI ()
		{
			if (m_itemType == GameItem.Type.UNKNOWN)
				return;
			var count = Player.Instance.m_inventory.GetItemCount (m_itemType);
			m_button.interactable = count > 0;
			m_count.text = count.ToString ();
			m_image.sprite = ResourceManager.Instance.getInventoryImage (m_itemType);
		
		}
	}
}
