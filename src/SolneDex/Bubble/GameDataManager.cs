/*
 * Keeps every value as an invariant-culture string in one dictionary. The dictionary is loaded
 * from GameData.json on first access and written back whole by Save. Typed getters parse on read
 * and return the default only when the key is absent. Setters change only memory, so nothing
 * reaches the file until Save or quit.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace SolneDex.Bubble
{
    /// <summary>
    /// Key/value store of the player's settings and counters, saved as JSON in the data folder
    /// by Save and on quit.
    /// </summary>
    public class GameDataManager : Singleton<GameDataManager>
    {
        public static class Keys
        {
            public const string PlayCount = "PlayCount";
            public const string UnlimitedLifeTime = "UnlimitedLifeTime";
            public const string LastShowAdPlayCount = "LastShowAdPlayCount";
            public const string LifeCount = "LifeCount";
        }

        [Serializable]
        private class Entry
        {
            public string m_key;
            public string m_value;
        }

        [Serializable]
        private class SaveData
        {
            public List<Entry> m_entries = new List<Entry>();
        }

        private Dictionary<string, string> m_data;

        /// <summary>
        /// Every read and write goes through here, so Load runs on first use, and after that the
        /// file is not read again.
        /// </summary>
        private Dictionary<string, string> Data
        {
            get
            {
                if (m_data == null)
                {
                    Load();
                }
                return m_data;
            }
        }

        private static string GetFileFullPath()
        {
            return Path.Combine(Application.persistentDataPath, "GameData.json");
        }

        private void Load()
        {
            // The dictionary is created before the file check, so a missing file gives an empty
            // store and Load is not tried again.
            m_data = new Dictionary<string, string>();
            var filePath = GetFileFullPath();
            if (!File.Exists(filePath))
            {
                return;
            }
            var saveData = JsonUtility.FromJson<SaveData>(File.ReadAllText(filePath));
            foreach (var entry in saveData.m_entries)
            {
                // If the file lists a key twice, the later entry wins.
                m_data[entry.m_key] = entry.m_value;
            }
        }

        public void Save()
        {
            var saveData = new SaveData();
            foreach (var pair in Data)
            {
                saveData.m_entries.Add(new Entry { m_key = pair.Key, m_value = pair.Value });
            }
            // Writes the whole store, pretty-printed, replacing the previous file.
            FileIoUtility.SaveFile(GetFileFullPath(), JsonUtility.ToJson(saveData, true));
        }

        protected override void OnApplicationQuit()
        {
            base.OnApplicationQuit();
            Save();
        }

        public bool GetBool(string key, bool defaultValue = false)
        {
            string value;
            // A stored value other than "True" or "False" (any case) makes bool.Parse throw
            // instead of returning the default.
            return Data.TryGetValue(key, out value) ? bool.Parse(value) : defaultValue;
        }

        public void SetBool(string key, bool value)
        {
            Data[key] = value.ToString();
        }

        public int GetInt(string key, int defaultValue = 0)
        {
            string value;
            return Data.TryGetValue(key, out value) ? int.Parse(value, CultureInfo.InvariantCulture) : defaultValue;
        }

        public void SetInt(string key, int value)
        {
            // Invariant culture matches the parse in GetInt, whatever the device locale.
            Data[key] = value.ToString(CultureInfo.InvariantCulture);
        }

        public float GetFloat(string key, float defaultValue = 0)
        {
            string value;
            return Data.TryGetValue(key, out value) ? float.Parse(value, CultureInfo.InvariantCulture) : defaultValue;
        }

        public void SetFloat(string key, float value)
        {
            // "R" round-trips the float, so GetFloat reads back the same value; invariant culture
            // stores 0.5 as "0.5", never "0,5".
            Data[key] = value.ToString("R", CultureInfo.InvariantCulture);
        }
    }
}
