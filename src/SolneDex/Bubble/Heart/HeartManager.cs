using System;
using UnityEngine;

namespace SolneDex.Bubble.Heart
{
    /// <summary>
    /// The player's hearts. Below the maximum one comes back every m_recoverSeconds; the time the
    /// next one is due is saved, so the refill goes on while the game is closed.
    /// </summary>
    public class HeartManager : Singleton<HeartManager>
    {
        private const string NextHeartTimeKey = "NextHeartTime";

        [SerializeField]
        private float m_recoverSeconds = 1800f;

        public Action<int> m_onHeartChangedCallback;
        public Action<float> m_onTimerUpdateCallback;

        private int m_heartCount;
        private float m_remainTime;

        void Awake()
        {
            GameDataManager data = Singleton<GameDataManager>.Instance;
            m_heartCount = data.GetInt(GameDataManager.Keys.LifeCount, GetMaxHeart());
            if (m_heartCount >= GetMaxHeart())
            {
                return;
            }
            // Hearts that came due while the game was closed are given now.
            float remain = Mathf.Min(data.GetInt(NextHeartTimeKey) - GetNowSeconds(), m_recoverSeconds);
            while (remain <= 0 && m_heartCount < GetMaxHeart())
            {
                m_heartCount++;
                remain += m_recoverSeconds;
            }
            m_remainTime = m_heartCount < GetMaxHeart() ? remain : 0;
            Save();
        }

        void Update()
        {
            if (m_heartCount >= GetMaxHeart())
            {
                return;
            }
            m_remainTime -= Time.unscaledDeltaTime;
            if (m_remainTime <= 0)
            {
                m_remainTime += m_recoverSeconds;
                AddHeartIsLimit(1);
            }
            if (m_onTimerUpdateCallback != null)
            {
                m_onTimerUpdateCallback(m_remainTime);
            }
        }

        protected override void OnApplicationQuit()
        {
            base.OnApplicationQuit();
            Save();
        }

        public int GetHeartCount()
        {
            return m_heartCount;
        }

        public int GetMaxHeart()
        {
            return LocalPushManager.MAX_HEALTH;
        }

        /// <summary>
        /// Seconds until the next heart; 0 when the hearts are full.
        /// </summary>
        public float GetRemainTime()
        {
            return m_remainTime;
        }

        /// <summary>
        /// Adds hearts up to the maximum at most.
        /// </summary>
        public void AddHeartIsLimit(int count)
        {
            SetHeartCount(Mathf.Min(m_heartCount + count, GetMaxHeart()));
        }

        public void ConsumeHeart()
        {
            SetHeartCount(Mathf.Max(m_heartCount - 1, 0));
        }

        /// <summary>
        /// The timer starts when the hearts drop below the maximum and stops when they are full.
        /// </summary>
        private void SetHeartCount(int count)
        {
            if (count >= GetMaxHeart())
            {
                m_remainTime = 0;
            }
            else if (m_heartCount >= GetMaxHeart())
            {
                m_remainTime = m_recoverSeconds;
            }
            m_heartCount = count;
            Save();
            if (m_onHeartChangedCallback != null)
            {
                m_onHeartChangedCallback(m_heartCount);
            }
        }

        private void Save()
        {
            GameDataManager data = Singleton<GameDataManager>.Instance;
            data.SetInt(GameDataManager.Keys.LifeCount, m_heartCount);
            data.SetInt(NextHeartTimeKey, (int)(GetNowSeconds() + m_remainTime));
            data.Save();
        }

        private static long GetNowSeconds()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }
    }
}
