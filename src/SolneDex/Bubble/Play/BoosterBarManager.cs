/*
 * Keeps the right booster bar in step with play: it hides while the turret is dragged, shows
 * otherwise, and refreshes when inventory counts change. On a consume event it takes one item from
 * the player's inventory and reports the use to analytics. Subscriptions made in Start are removed
 * in OnDestroy, and the player check there skips the inventory unsubscribe once the player
 * singleton is gone.
 */
using UnityEngine;
using SolneDex.Analytics;
using SolneDex.Bubble.Data;
using SolneDex.Bubble.Play.Event;

namespace SolneDex.Bubble.Play
{
	public class BoosterBarManager : MonoBehaviour
	{
		public UIBoosterBar3 m_rightBoosterBar;
		
		void Start()
		{
			GameEvent.m_onTurretDragStateChangeEvent += OnTurretDragStateChange;
			
			CurrentEventManager.Subscribe <OnComsumeInventoryItemEvent> (OnComsumeInventoryItem);
			Singleton<Player>.Instance.m_inventory.m_onGameItemChangeEvent += OnInventoryCountChange;
		}
		
		void OnDestroy()
		{
			GameEvent.m_onTurretDragStateChangeEvent -= OnTurretDragStateChange;
			
			CurrentEventManager.Unsubscribe <OnComsumeInventoryItemEvent> (OnComsumeInventoryItem);
			if(Singleton<Player>.HasInstance)
				Singleton<Player>.Instance.m_inventory.m_onGameItemChangeEvent -= OnInventoryCountChange;
		}
		
		public void OnInventoryCountChange(GameItem.Type name, int c)
		{
			UpdateAllBoosterBarUI();
		}
		
		void OnTurretDragStateChange(BaseBubbleTurret obj)
		{
			if(obj.m_isDraging)
			{
				HideAllBoosterBar();
			}else
			{
				ShowAllBoosterBar();
			}
		}
	
		public void InitALlBoosterBar()
		{
			if(m_rightBoosterBar != null)
				m_rightBoosterBar.InitBooster();
		}
		
		// show all boosters
		public void ShowAllBoosterBar()
		{
			if(m_rightBoosterBar != null)
				m_rightBoosterBar.Show();

		}
		
		//hide all boosters
		public void HideAllBoosterBar()
		{
			if(m_rightBoosterBar != null)
				m_rightBoosterBar.Hide();
		}
		
		// update all booster ui
		void UpdateAllBoosterBarUI()
		{
			if(m_rightBoosterBar != null)
				m_rightBoosterBar.UpdateBoosterUI();
		}

		void OnComsumeInventoryItem(OnComsumeInventoryItemEvent e)
		{
			Inventory inventory = Singleton<Player>.Instance.m_inventory;
			GameItem.Type type = e.itemType;
			// When the event carries no item type, the bubble type is mapped to one; a bubble with
			// no matching item consumes nothing.
			if(e.itemType == GameItem.Type.None)
			{
				GameItem.Type itemType = BubbleUtility.BubbleTypeToItemType(e.bubbleType);
				if(itemType == GameItem.Type.None)
				{
					return;
				}
				
				type = itemType;
				
				inventory.ConsumeItem(itemType,1);
			} else {
				inventory.ConsumeItem(e.itemType,1);
			}
			
			// None, Coin and Award10 are still consumed but are not reported.
			if(type == GameItem.Type.None || type == GameItem.Type.Coin || type == GameItem.Type.Award10)
			{
				return;
			}
			SaleItemInfo saleItemInfo = Singleton<ResourceManager>.Instance.m_saleItemInfo;

			SaleItemInfo.Item item = saleItemInfo.GetItemByGameItemType(type,
				SaleItemInfo.SaleAt.Shop | SaleItemInfo.SaleAt.PreGame | SaleItemInfo.SaleAt.InGame);

			// The unit price is the integer coin cost per item in the sale bundle; for example,
			// 300 coins for 3 gives 100.
			int perPrice = item.m_coin / item.m_count;
			GameAnalyticsManager am = this.FindObjectOfTypeInCache <GameAnalyticsManager> ();
			am.UseProp(type.ToString(),1,perPrice);
		}
	}
}
