/*
 * Setup is given the settings the scene was loaded with; with none it falls back to the scene's
 * test level index, and a level definition still missing is then loaded by index from
 * LevelManager. Boosters bought before the game can be queried by type and consumed one at a time.
 */
using System.Collections.Generic;
using SolneDex.Bubble.Data;
using SolneDex.Bubble.Level;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// The level being played and the boosters bought for it, taken from the settings the scene
    /// was loaded with; a scene started on its own plays the scene's test level.
    /// </summary>
    public class PlaySceneSettings : MonoBehaviour
    {
        public static PlaySceneSettings Instance
        {
            get { return CachedMonoBehavior<PlaySceneSettings>.Instance; }
        }

        public int m_levelName;
        public bool m_isFromLevelScene;
        public LevelItemFullDefinition levelDefinition;
        public List<SaleItemInfo.Item> m_preGameBoosterList = new List<SaleItemInfo.Item>();

        public bool IsLevelCanScroll { get; set; }

        public void Setup(GamPlaySettings settings)
        {
            // True only when settings were passed in.
            m_isFromLevelScene = settings != null;
            if (settings != null)
            {
                m_levelName = settings.m_levelName;
                levelDefinition = settings.m_levelDefinition;
                // The settings' list itself is stored, not a copy, so RemovePreGameBooster changes
                // that list too.
                m_preGameBoosterList = settings.m_preGameBooster;
            }
            else
            {
                m_levelName = GamePlayScene.Instance.defaultLevelIndexForTest;
            }
            // Covers both branches: a definition already held or passed in is kept, and only a
            // missing one is loaded.
            if (levelDefinition == null)
            {
                levelDefinition = LevelManager.Instance.LoadLevel(m_levelName);
            }
        }

        public bool HasPreGameBooster(GameItem.Type type)
        {
            return m_preGameBoosterList.Exists(item => item.m_name == type);
        }

        public void RemovePreGameBooster(GameItem.Type type)
        {
            // Only the first item of that type is removed; a missing type changes nothing.
            int index = m_preGameBoosterList.FindIndex(item => item.m_name == type);
            if (index >= 0)
            {
                m_preGameBoosterList.RemoveAt(index);
            }
        }
    }
}
