/*
 * Keeps a rolling record of recent combat results, capped at eight when adding, and saves it as
 * JSON under the app's persistent data path. OnInit loads the saved list, AddCombatInfo appends
 * and drops the oldest entry, the streak queries scan from newest to oldest, and WriteToFile saves
 * the whole object through JsonUtility.
 */
namespace SolneDex.Bubble
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.IO.IsolatedStorage;
    using UnityEngine;

    [Serializable]
    public class CombatHistory
    {
        [Serializable]
        public enum ResultType
        {
            None = 0,
            Victory = 1,
            Lose = 2,
            Surrent = 3,
        }

        [Serializable]
        public class CombatInfo
        {
            public int levelName;
            public ResultType result;
            public int usedTime;
        }
        
        /// <summary>
        /// Also used as the list's initial capacity; adding a ninth result removes the oldest one
        /// at index 0.
        /// </summary>
        public static readonly int MAX_COMBAT_RESULT = 8;

        /// <summary>
        /// Private but serialized so that JsonUtility writes and reads it; the list runs oldest
        /// first and newest last.
        /// </summary>
        [SerializeField]
        private List<CombatInfo> _combatInfoList = new List<CombatInfo>(CombatHistory.MAX_COMBAT_RESULT);
        public List<CombatInfo> m_combatInfoList
        {
            get { return this._combatInfoList; }
        }
        
        public void OnInit()
        {
            this.ReadFromFile();
        }
        
        public void AddCombatInfo(int levelName, CombatHistory.ResultType result, int usedTime)
        {
            CombatInfo combatInfo = new CombatInfo()
            {
                levelName = levelName,
                result = result,
                usedTime = usedTime,
            };
            if (_combatInfoList.Count >= MAX_COMBAT_RESULT)
            {
                this._combatInfoList.RemoveAt(0);
            }
            this._combatInfoList.Add(combatInfo);
        }

        /// <summary>
        /// Counts the unbroken streak of result at the newest end, skipping ignoreResult entries
        /// and stopping at max. Example: oldest to newest Lose, Victory, Surrent, Victory, with
        /// result Victory and ignore Surrent, gives 2.
        /// </summary>
        public int GetContinueResult(ResultType result, int max = 3, ResultType ignoreResult = ResultType.None)
        {
            var count = 0;
            for (var i = this._combatInfoList.Count-1; i >= 0; --i)
            {
                var combatInfo = this._combatInfoList[i];
                if (combatInfo.result == ignoreResult)
                {
                    continue;
                }

                if (combatInfo.result != result)
                {
                    break;
                }
                count++;
                if (count >= max)
                {
                    break;
                }
            }
            
            return count;
        }

        /// <summary>
        /// Works like GetContinueResult but counts time down. It is true once the newest streak,
        /// skipping ignoreResult, reaches time entries. A time of zero or less gives true even on
        /// an empty list.
        /// </summary>
        public bool HasContinueResult(ResultType result, int time, ResultType ignoreResult = ResultType.None)
        {
            for (var i = this._combatInfoList.Count-1; i >= 0; --i)
            {
                var combatInfo = this._combatInfoList[i];
                if (combatInfo.result == ignoreResult)
                {
                    continue;
                }

                if (combatInfo.result != result)
                {
                    break;
                }
                time--;
                if (time <= 0)
                {
                    break;
                }
            }

            return time <= 0;
        }

        public string GetFileFullPath()
        {
            // The file holds JSON text despite the .bin name.
            return System.IO.Path.Combine(Application.persistentDataPath, "CombatInfo.bin");
        }

        public void ReadFromFile()
        {
            // The list is cleared first, so a missing, unreadable or unparsable file leaves the
            // history empty rather than stale.
            this._combatInfoList.Clear();
            try
            {
                var filePath = GetFileFullPath();
                if (!File.Exists(filePath))
                {
                    return;
                }
                string jsonStr = File.ReadAllText(filePath);
                if (jsonStr == null)
                {
                    return;
                }

                // FromJson builds a separate CombatHistory, and its entries are copied into this
                // one.
                var item = JsonUtility.FromJson<CombatHistory>(jsonStr);
                if (item == null)
                {
                    return;
                }

                this._combatInfoList.AddRange(item.m_combatInfoList);
            }
            catch (Exception)
            {
                Debug.LogWarning("read combat file fail");
            }
            finally
            {
            }
        }

        public void WriteToFile()
        {
            var jsonstr = JsonUtility.ToJson(this, true);
            
            FileIoUtility.SaveFile(GetFileFullPath(), jsonstr);
        }
    }
}
