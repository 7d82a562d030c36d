// Stands in for Fabric's audio Component: a named sound node that keeps its play, mute and volume state (no sound).
using UnityEngine;

namespace Fabric
{
    public class Component : MonoBehaviour
    {
        // The event this component answers; empty means its GameObject's name.
        public string _eventName;

        bool m_playing;
        float m_volume = 1f;

        public bool Mute { get; set; }

        internal string EventName
        {
            get { return string.IsNullOrEmpty(_eventName) ? name : _eventName; }
        }

        // Muted when it or a parent component is muted.
        internal bool IsAudible()
        {
            for (var tr = transform; tr != null; tr = tr.parent)
            {
                var c = tr.GetComponent<Component>();
                if (c != null && c.Mute) return false;
            }
            return true;
        }

        public bool IsPlaying()
        {
            return m_playing;
        }

        internal virtual string Play()
        {
            m_playing = true;
            return string.Empty;
        }

        public void Stop()
        {
            if (m_playing) Debug.Log("[audio] " + name + " Stop");
            Halt();
        }

        internal virtual void Halt()
        {
            m_playing = false;
        }

        public void SetVolume(float volume)
        {
            m_volume = volume;
        }
    }
}
