/*
 * Pairs every level and episode of the LevelHeader asset with a status object read from the JSON
 * save file, or with a fresh default. Init must run first, because every lookup indexes the arrays
 * it builds by name minus one. UnLockLevel and UpdateLevelStatus change those shared status
 * objects, recount the level's episode, and then rewrite the whole file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace SolneDex.Bubble.Level
{
    /// <summary>
    /// The levels and episodes of the LevelHeader asset with the player's progress in each, saved
    /// in the data folder on every change. Level and episode names run from 1 without gaps.
    /// </summary>
    public class LevelManager : Singleton<LevelManager>
    {
        /// <summary>
        /// The JSON shape of the save file; JsonUtility needs [Serializable] and public fields.
        /// </summary>
        [Serializable]
        private class SaveData
        {
            public List<LevelItemStatus> m_levels = new List<LevelItemStatus>();
            public List<EpisodeStatus> m_episodes = new List<EpisodeStatus>();
        }

        public EpisodeInfo[] m_episodeInfoList;
        /// <summary>
        /// The highest unlocked level name. Init and UnLockLevel only raise it through Max, and
        /// Init does not reset it first.
        /// </summary>
        public int m_lastUnlockLevelName;

        /// <summary>
        /// Kept in header order, so level n is found at index n - 1.
        /// </summary>
        private LevelItemInfo[] m_levelInfoList;

        private static string GetFileFullPath()
        {
            return Path.Combine(Application.persistentDataPath, "LevelStatus.json");
        }

        private static string GetLevelPath(int levelName)
        {
            return "Levels/Level" + levelName;
        }

        /// <summary>
        /// On the first run only level 1 and its episode are unlocked.
        /// </summary>
        public void Init()
        {
            var header = Resources.Load<LevelHeaderScriptableObject>("LevelHeader");
            var saveData = new SaveData();
            // On the first run no file exists, so the empty lists make every level and episode
            // take its default status.
            if (File.Exists(GetFileFullPath()))
            {
                saveData = JsonUtility.FromJson<SaveData>(File.ReadAllText(GetFileFullPath()));
            }

            m_levelInfoList = new LevelItemInfo[header.m_levels.Length];
            for (int i = 0; i < header.m_levels.Length; i++)
            {
                var definition = header.m_levels[i];
                // A level missing from the file gets a default status. Saved entries for names no
                // longer in the header are dropped at the next Save, because Save writes only
                // these arrays.
                var status = saveData.m_levels.Find(s => s.m_levelName == definition.m_levelName);
                if (status == null)
                {
                    status = new LevelItemStatus { m_levelName = definition.m_levelName, m_isUnlocked = definition.m_levelName == 1 };
                }
                // The status object is shared by reference, so changes made through GetLevelStatus
                // reach the next Save.
                m_levelInfoList[i] = new LevelItemInfo { m_levelName = definition.m_levelName, m_definition = definition, m_status = status };
                if (status.m_isUnlocked)
                {
                    m_lastUnlockLevelName = Mathf.Max(m_lastUnlockLevelName, definition.m_levelName);
                }
            }

            m_episodeInfoList = new EpisodeInfo[header.m_episodes.Length];
            for (int i = 0; i < header.m_episodes.Length; i++)
            {
                var definition = header.m_episodes[i];
                var status = saveData.m_episodes.Find(s => s.m_episodeName == definition.m_episodeName);
                if (status == null)
                {
                    status = new EpisodeStatus { m_episodeName = definition.m_episodeName, m_isUnlock = definition.m_episodeName == 1 };
                }
                m_episodeInfoList[i] = new EpisodeInfo { m_episodeName = definition.m_episodeName, m_episodeDefinition = definition, m_episodeStatus = status };
                // The episode totals are read from level statuses, so the level loop above has to
                // finish first.
                UpdateEpisodeCount(m_episodeInfoList[i]);
            }
        }

        /// <summary>
        /// Null for a name outside the header.
        /// </summary>
        public LevelItemInfo GetlevelInfo(int levelName)
        {
            // For example, 0 or the level count plus one returns null.
            if (levelName < 1 || levelName > m_levelInfoList.Length)
            {
                return null;
            }
            return m_levelInfoList[levelName - 1];
        }

        public LevelItemStatus GetLevelStatus(int levelName)
        {
            // levelName must lie between 1 and the level count, or the null from GetlevelInfo is
            // dereferenced.
            return GetlevelInfo(levelName).m_status;
        }

        public EpisodeInfo GetEpisodeInfo(int episodeName)
        {
            // There is no range check here; episodeName must lie between 1 and the episode count.
            return m_episodeInfoList[episodeName - 1];
        }

        public int GetLastLevelName()
        {
            return m_levelInfoList[m_levelInfoList.Length - 1].m_levelName;
        }

        public LevelItemFullDefinition LoadLevel(int levelName)
        {
            // For example, level 12 loads "Levels/Level12".
            return Resources.Load<LevelItemFullDefinitionScriptableObject>(GetLevelPath(levelName)).m_level;
        }

        public void UnLockLevel(int levelName, int coinUsed)
        {
            var info = GetlevelInfo(levelName);
            info.m_status.m_isUnlocked = true;
            info.m_status.m_coinUsedToUnlocked = coinUsed;
            // Max keeps the highest name even when a lower level is unlocked later.
            m_lastUnlockLevelName = Mathf.Max(m_lastUnlockLevelName, levelName);
            UpdateEpisodeCount(GetEpisodeInfo(info.m_definition.m_episodeName));
            Save();
        }

        public void UnLockEpisode(int episodeName, int coinUsed, float timeUsed)
        {
            // No recount is needed, since the episode totals are built only from level statuses.
            var status = GetEpisodeInfo(episodeName).m_episodeStatus;
            status.m_isUnlock = true;
            status.m_coinUsedToUnlocked = coinUsed;
            status.m_timeUsedToUnlocked = timeUsed;
            Save();
        }

        /// <summary>
        /// Records a play. Only a win raises the best score and stars.
        /// </summary>
        public void UpdateLevelStatus(int levelName, GameResultType result, int score, int stars)
        {
            var info = GetlevelInfo(levelName);
            var status = info.m_status;
            // The last-play fields change for every result, whether win, loss or anything else.
            status.m_lastScore = score;
            status.m_lastStars = stars;
            status.m_lastPlayResult = result;
            if (result == GameResultType.Win)
            {
                status.m_winCount++;
                // A weaker win keeps the best values: with 3 best stars, a 1-star win leaves 3 and
                // sets m_lastStars to 1.
                status.m_highestScore = Mathf.Max(status.m_highestScore, score);
                status.m_highestStars = Mathf.Max(status.m_highestStars, stars);
            }
            else if (result == GameResultType.Lost)
            {
                status.m_loseCount++;
            }
            UpdateEpisodeCount(GetEpisodeInfo(info.m_definition.m_episodeName));
            Save();
        }

        /// <summary>
        /// Rebuilds the totals from scratch over the names from start up to end, end excluded;
        /// start 1 and end 11 cover levels 1 to 10. Both flags compare the counts with the
        /// definition's GetLevelCount.
        /// </summary>
        private void UpdateEpisodeCount(EpisodeInfo episodeInfo)
        {
            var definition = episodeInfo.m_episodeDefinition;
            var status = episodeInfo.m_episodeStatus;
            status.m_starCount = 0;
            status.m_unlockedLevelCount = 0;
            status.m_passLevelCount = 0;
            for (int levelName = definition.m_levelNameStart; levelName < definition.m_levelNameEnd; levelName++)
            {
                var levelStatus = GetLevelStatus(levelName);
                // The sum takes the best stars of each level, so a later weaker play never lowers
                // it.
                status.m_starCount += levelStatus.m_highestStars;
                if (levelStatus.m_isUnlocked)
                {
                    status.m_unlockedLevelCount++;
                }
                // A level counts as passed once it has been won at least once.
                if (levelStatus.m_winCount > 0)
                {
                    status.m_passLevelCount++;
                }
            }
            status.m_isAllLevelUnlocked = status.m_unlockedLevelCount == definition.GetLevelCount();
            status.m_isAllLevelPass = status.m_passLevelCount == definition.GetLevelCount();
        }

        private void Save()
        {
            // Each save rebuilds the file from every current status.
            var saveData = new SaveData();
            foreach (var info in m_levelInfoList)
            {
                saveData.m_levels.Add(info.m_status);
            }
            foreach (var info in m_episodeInfoList)
            {
                saveData.m_episodes.Add(info.m_episodeStatus);
            }
            FileIoUtility.SaveFile(GetFileFullPath(), JsonUtility.ToJson(saveData, true));
        }
    }
}
