/*
 * Booster slot that shows an inventory item's sprite and count, and switches between a locked look
 * and a normal look. UpdateState drives it. An UNKNOWN type, or an item the player has not
 * unlocked, gets the locked look. Otherwise the slot unlocks, loads the sprite from the resource
 * manager and writes the inventory count. SetBlock works separately from SetLock: it only toggles
 * the block image's enabled flag, while SetLock toggles that image's GameObject.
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
	public class UIBooster : UIBaseBooster
	{
		[SerializeField] private Image _backgroundImage;
		[SerializeField] private Image _itemImage;

		[SerializeField] private Sprite _lockBgSprite;
		[SerializeField] private Sprite _normalBgSprite;

		[SerializeField] private GameItem.Type _type;

		[SerializeField] private TextMeshProUGUI _countText;
		[SerializeField] private Image _countImageBg;

		public Button m_button;
		[SerializeField] Image _blockImage;

		public override GameItem.Type m_type { get { return _type; } }

		public override bool m_blocked{ get; protected set; }

		/// <summary>
		/// Locking hides the block overlay's GameObject and unlocking shows it again, so the block
		/// state set by SetBlock is visible only while unlocked.
		/// </summary>
		public override void SetLock (bool locked)
		{
			if (locked) {
				_backgroundImage.sprite = _lockBgSprite;
				m_button.interactable = false;
				_itemImage.enabled = false;
				_countImageBg.gameObject.SetActive (false);
				_blockImage.gameObject.SetActive (false);
			} else {
				_backgroundImage.sprite = _normalBgSprite;
				m_button.interactable = true;
				_itemImage.enabled = true;
				_countImageBg.gameObject.SetActive (true);
				_blockImage.gameObject.SetActive (true);
			}
		}

		/// <summary>
		/// Keeps the flag and the image in step; a blocked slot shows its overlay only if
		/// SetLock(false) has left the overlay's GameObject active.
		/// </summary>
		public override void SetBlock (bool b)
		{
			m_blocked = b;
			_blockImage.enabled = m_blocked;
		}

		void UpdateImage ()
		{
			// UNKNOWN has no inventory image, so the current sprite is left in place.
			if (m_type == GameItem.Type.UNKNOWN)
				return;
			_itemImage.sprite = ResourceManager.Instance.getInventoryImage (m_type);
		}

		public override void UpdateState ()
		{
			if (m_type == GameItem.Type.UNKNOWN) {
				SetLock (true);
				return;
			}
			UpdateImage ();
			var bag = Player.Instance.m_inventory;
			var isLocked = !Player.Instance.IsItemUnlocked (m_type);
			if (isLocked) {
				SetLock (true);
				return;
			}
			SetLock (false);


			var count = bag.GetItemCount (m_type);
			// A count of zero or less shows "+" instead of a number.
			if (count <= 0) {
				_countText.text = "+";
			} else {
				_countText.text = count.ToString ();
			}
		}

		public override string ToString ()
		{
			return string.Format ("[InventoryItem: type={0}]", m_type);
		}
	}
  
}
