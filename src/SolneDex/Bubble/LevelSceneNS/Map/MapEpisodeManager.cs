/*
 * Links the map's episode and level markers to level data and manages the pooled clickable icon on
 * each level. SetupLevel must run first, because it creates the icon pool and fills in the episode
 * and level info that icon creation and click handling read. Each level gets its icon once; later
 * updates refresh it in place, and removal returns it to the pool. Clicks on unlocked levels are
 * forwarded as a level name through m_onLevelItemClickEvent.
 */
using SolneDex.Bubble.Level;
using SolneDex.RangeTrigger;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SolneDex.Bubble.LevelSceneNS.Map
{
    public class MapEpisodeManager: MonoBehaviour
    {
        public event Action<int> m_onLevelItemClickEvent;

        public List<MapEpisode>          m_mapEpisodes;

        public UIMapLevelItem            m_levelIconPrefab;
        private FastPool                 m_levelIconPrefabPool;

        public void SetupLevel()
        {
            m_levelIconPrefabPool = FastPoolManager.CreatePool(m_levelIconPrefab.gameObject, false);

            var levelManager = Singleton<LevelManager>.Instance;
            for (int i = 0; i < m_mapEpisodes.Count; ++i)
            {
                MapEpisode mapEpisode = m_mapEpisodes[i];
                mapEpisode.m_episodeInfo = levelManager.GetEpisodeInfo(mapEpisode.m_episodeName);

                for (int z = 0;z<mapEpisode.m_levelItems.Count;++z)
                {
                    MapLevelItem levelItem = mapEpisode.m_levelItems[z];
                    levelItem.m_levelItemInfo = levelManager.GetlevelInfo(levelItem.m_levelName);
                    // Gives each level a back-link to its episode.
                    levelItem.m_mapEpisode = mapEpisode;
                }
            }
        }

        public void CreateUIForAllLevel()
        {
            var levelManager = Singleton<LevelManager>.Instance;
            for (int i = 0; i < m_mapEpisodes.Count; ++i)
            {
                MapEpisode mapEpisode = m_mapEpisodes[i];
                for (int z = 0; z < mapEpisode.m_levelItems.Count; ++z)
                {
                    MapLevelItem levelItem = mapEpisode.m_levelItems[z];
                    CreateUIForLevel(levelItem);
                }
            }
        }

        /// <summary>
        /// Creates the icon if the level has none yet, since CreateUIForLevel also sets it up;
        /// otherwise only refreshes the existing icon.
        /// </summary>
        public void UpdateUIForLevel(int levelName)
        {
            MapLevelItem mapLevel = GetMapLevelItem(levelName);
            if(mapLevel.m_ui == null)
            {
                CreateUIForLevel(mapLevel);
                return;
            }

            LevelItemIconHelper.SetupUI(mapLevel.m_ui);
        }

        /// <summary>
        /// Returns early when an icon already exists, so repeated calls never stack icons or
        /// subscribe the click handler twice.
        /// </summary>
        public void CreateUIForLevel(MapLevelItem levelItem)
        {
            if(levelItem.m_ui!= null)
            {
                return;
            }

            var levelItemUI = m_levelIconPrefabPool.FastInstantiate<UIMapLevelItem>(levelItem.m_cacheTr);
            levelItem.m_ui = levelItemUI;
            levelItemUI.m_mapLevelItem = levelItem;
            levelItemUI.m_cacheTr.localPosition = new Vector3(0, 0, -1);
            levelItemUI.Init();

            LevelItemIconHelper.SetupUI(levelItemUI);
            levelItemUI.m_onClickedEvent += OnLevelItemClick;
            
        }

        public void RemoveUIForLevel(MapLevelItem levelItem)
        {
            if (levelItem.m_ui == null)
            {
                return;
            }

            var ui = levelItem.m_ui;
            // The reference is cleared before the icon goes back to the pool, so the level no
            // longer points at an object the pool may hand out again.
            levelItem.m_ui = null;

            ui.m_onClickedEvent -= OnLevelItemClick;
            m_levelIconPrefabPool.FastDestroy(ui.gameObject);
        }

        /// <summary>
        /// Locked levels are ignored, so listeners only hear about unlocked ones.
        /// </summary>
        private void OnLevelItemClick(UIMapLevelItem ui)
        {
            if (!ui.m_mapLevelItem.m_levelItemInfo.m_status.m_isUnlocked)
            {
                return;
            }
            var levelName = ui.m_mapLevelItem.m_levelName;
            if (m_onLevelItemClickEvent != null)
            {
                m_onLevelItemClickEvent(levelName);
            }
        }

        public MapLevelItem GetMapLevelItem(int levelName)
        {
            LevelItemDefinition levelDef = Singleton<LevelManager>.Instance.GetlevelInfo(levelName).m_definition;
            int episodeName = levelDef.m_episodeName;
            var episodeInfo = Singleton<LevelManager>.Instance.GetEpisodeInfo(episodeName);

            // Episode names are 1-based list positions, and levels are offsets from the episode's
            // first level name. For episode 2 starting at level 21, level 25 maps to
            // m_mapEpisodes[1].m_levelItems[4]. This needs m_mapEpisodes in episode order and each
            // m_levelItems in level order, and an index outside a list throws
            // ArgumentOutOfRangeException.
            var mapEpisode = m_mapEpisodes[episodeName - 1];
            int levelInEpisodeIndex = levelName - episodeInfo.m_episodeDefinition.m_levelNameStart;
            return mapEpisode.m_levelItems[levelInEpisodeIndex];
        }

    }

}
