// Stand-in for the engine's animation, particle and audio components: state only (no art, no sound).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Loop = 2 }
    public enum PlayMode { StopSameLayer = 0 }

    public sealed class AnimationClip : Object
    {
        public float length { get; set; } = 0.5f;
        public WrapMode wrapMode { get; set; }
    }

    // Legacy Animation: a clip plays for its length (0.5 s when the clip is missing) unless it loops.
    public sealed class Animation : Behaviour, IEnumerable<AnimationClip>
    {
        float m_endTime = -1f;
        public AnimationClip clip { get; set; }
        public WrapMode wrapMode { get; set; }

        public bool isPlaying { get { return m_endTime >= 0f && Time.time < m_endTime; } }

        public bool Play() { return Play(PlayMode.StopSameLayer); }
        public bool Play(PlayMode mode)
        {
            bool loop = (clip != null ? clip.wrapMode : wrapMode) == WrapMode.Loop;
            // Unlike Unity, which returns false when there is no clip to play, this always returns
            // true and runs a missing clip for 0.5 s.
            m_endTime = loop ? float.MaxValue : Time.time + (clip != null ? clip.length : 0.5f);
            return true;
        }
        public void Stop() { m_endTime = -1f; }
        public void Sample() { }

        public IEnumerator<AnimationClip> GetEnumerator() { if (clip != null) yield return clip; }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public sealed class Animator : Behaviour
    {
    }

    // Particle system: plays for its duration (looping systems until stopped).
    public sealed class ParticleSystem : Component
    {
        public struct MainModule
        {
            internal ParticleSystem m_system;
            public float duration { get { return m_system.m_duration; } set { m_system.m_duration = value; } }
        }

        /// <summary>
        /// New systems here last 1 s and don't loop, while a new Unity particle system loops with a
        /// 5 s duration.
        /// </summary>
        internal float m_duration = 1f;
        internal bool m_loop;
        float m_endTime = -1f;

        public MainModule main { get { return new MainModule { m_system = this }; } }

        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            m_endTime = m_loop ? float.MaxValue : Time.time + m_duration;
            if (withChildren) foreach (var ps in GetComponentsInChildren<ParticleSystem>()) if (ps != this) ps.Play(false);
        }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren)
        {
            m_endTime = -1f;
            if (withChildren) foreach (var ps in GetComponentsInChildren<ParticleSystem>()) if (ps != this) ps.Stop(false);
        }
    }

    public sealed class AudioListener : Behaviour
    {
    }
}
