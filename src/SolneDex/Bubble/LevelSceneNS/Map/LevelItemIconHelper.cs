/*
 * Sets a map level item's look from its level status. An unlocked level gets the unlock sprite and
 * its number, plus star icons when its best score has stars. A locked level gets the locked
 * sprite, with its number and stars hidden. The number text is set in both cases.
 */
using UnityEngine;

namespace SolneDex.Bubble.LevelSceneNS.Map
{
	public static class LevelItemIconHelper 
	{
		public static void SetupUI(UIMapLevelItem mapLevelItem )
		{
			SetupDefaultUI(mapLevelItem);
		}

		private static void SetupDefaultUI(UIMapLevelItem levelItemUI)
		{
			Level.LevelItemInfo itemInfo = levelItemUI.m_mapLevelItem.m_levelItemInfo;

			bool showItemIcon = itemInfo.m_status.m_isUnlocked;

			Sprite icon = showItemIcon ? levelItemUI.m_spriteUnlock : levelItemUI.m_spriteLocked;
			levelItemUI.m_spriteRenderer.sprite = icon;

			if(showItemIcon)
			{
				if(itemInfo.m_status.m_highestStars > 0)
				{
					levelItemUI.m_starContainer.SetActive(true);
					SetupStar(levelItemUI,itemInfo.m_status.m_highestStars);
				}
				else
				{
					levelItemUI.m_starContainer.SetActive(false);
				}
			}
			else
			{
				levelItemUI.m_starContainer.SetActive(false);
			}

			levelItemUI.m_levelNameRenderer.gameObject.SetActive(showItemIcon);

			levelItemUI.m_levelNameRenderer.text = levelItemUI.m_mapLevelItem.m_levelName.ToString();
		}

		private static void SetupStar(UIMapLevelItem levelItemUI, int starCount)
		{
			// One star shows the middle icon, two add the left, and three show all three. Any
			// other count leaves the star icons as they were.
			if(starCount == 1)
			{
				levelItemUI.m_starRendererMiddle.gameObject.SetActive(true);
				levelItemUI.m_starRendererLeft.gameObject.SetActive(false);
				levelItemUI.m_starRendererRight.gameObject.SetActive(false);
			}
			else if(starCount == 2)
			{
				levelItemUI.m_starRendererLeft.gameObject.SetActive(true);
				levelItemUI.m_starRendererMiddle.gameObject.SetActive(true);
				levelItemUI.m_starRendererRight.gameObject.SetActive(false);
			}
			else if(starCount == 3)
			{
				levelItemUI.m_starRendererLeft.gameObject.SetActive(true);
				levelItemUI.m_starRendererMiddle.gameObject.SetActive(true);
				levelItemUI.m_starRendererRight.gameObject.SetActive(true);
			}
		}
	}
}
