// Stand-in for the engine's animation, particle and audio components: state only (no art, no sound).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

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
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }

        public bool isPlaying { get { return m_endTime >= 0f && Time.time < m_endTime; } }
        public bool IsPlaying(string name) { return isPlaying; }

        public bool Play() { return Play(PlayMode.StopSameLayer); }
        public bool Play(PlayMode mode)
        {
            bool loop = (clip != null ? clip.wrapMode : wrapMode) == WrapMode.Loop;
            m_endTime = loop ? float.MaxValue : Time.time + (clip != null ? clip.length : 0.5f);
            return true;
        }
        public bool Play(string animation) { return Play(); }
        public void Stop() { m_endTime = -1f; }
        public void Stop(string name) { Stop(); }
        public void Sample() { }
        public void Rewind() { }

        public IEnumerator<AnimationClip> GetEnumerator() { if (clip != null) yield return clip; }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class RuntimeAnimatorController : Object { }

    public sealed class Animator : Behaviour
    {
        readonly Dictionary<string, object> m_params = new Dictionary<string, object>();
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;
        public string currentState { get; private set; } = "";

        public void Play(string stateName) { currentState = stateName; }
        public void Play(string stateName, int layer) { currentState = stateName; }
        public void Play(string stateName, int layer, float normalizedTime) { currentState = stateName; }
        public void SetTrigger(string name) { m_params[name] = true; }
        public void ResetTrigger(string name) { m_params.Remove(name); }
        public void SetBool(string name, bool value) { m_params[name] = value; }
        public bool GetBool(string name) { return m_params.TryGetValue(name, out var v) && v is bool b && b; }
        public void SetInteger(string name, int value) { m_params[name] = value; }
        public int GetInteger(string name) { return m_params.TryGetValue(name, out var v) && v is int i ? i : 0; }
        public void SetFloat(string name, float value) { m_params[name] = value; }
        public float GetFloat(string name) { return m_params.TryGetValue(name, out var v) && v is float f ? f : 0f; }
        public static int StringToHash(string name) { return Shader.PropertyToID("anim:" + name); }
    }

    // Particle system: plays for its duration (looping systems until stopped).
    public sealed class ParticleSystem : Component
    {
        public struct MainModule
        {
            internal ParticleSystem m_system;
            public float duration { get { return m_system.m_duration; } set { m_system.m_duration = value; } }
            public bool loop { get { return m_system.m_loop; } set { m_system.m_loop = value; } }
            public bool playOnAwake { get; set; }
        }

        internal float m_duration = 1f;
        internal bool m_loop;
        float m_endTime = -1f;

        public MainModule main { get { return new MainModule { m_system = this }; } }
        public bool isPlaying { get { return m_endTime >= 0f && Time.time < m_endTime; } }
        public bool isStopped { get { return !isPlaying; } }
        public bool isEmitting { get { return isPlaying; } }
        public int particleCount { get { return isPlaying ? 1 : 0; } }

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
        public void Pause() { }
        public void Clear() { }
        public void Clear(bool withChildren) { }
        public void Emit(int count) { }
        public void Simulate(float t) { }
    }

    public sealed class AudioClip : Object
    {
        public float length { get; set; } = 1f;
        public int samples { get { return (int)(length * frequency); } }
        public int frequency { get { return 44100; } }
        public int channels { get { return 2; } }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    // Audio source: keeps what would be playing; a clip ends after its length unless it loops.
    public sealed class AudioSource : Behaviour
    {
        float m_endTime = -1f;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float time { get; set; }
        public float spatialBlend { get; set; }
        public bool isPlaying { get { return m_endTime >= 0f && (loop || Time.unscaledTime < m_endTime); } }

        public void Play() { m_endTime = Time.unscaledTime + (clip != null ? clip.length : 0f); }
        public void Play(ulong delay) { Play(); }
        public void PlayDelayed(float delay) { Play(); }
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
        public void Stop() { m_endTime = -1f; }
        public void Pause() { m_endTime = -1f; }
        public void UnPause() { Play(); }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
    }
}
