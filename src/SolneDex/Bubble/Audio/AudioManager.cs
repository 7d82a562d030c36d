/*
 * Wraps the Fabric audio system with music playback, sound-effect playback and saved mute
 * settings. Awake fills a static table of effect event names. Start finds the "Audio_Music" switch
 * component and reapplies the mute flags stored in PlayerPrefs, so the music methods need Start to
 * have run first. Music is chosen by posting a switch event named after the MusicType, and every
 * sound is posted from the main audio listener's object.
 */
using UnityEngine;
using Fabric;

namespace SolneDex.Bubble.Audio
{
    public class AudioManager : Singleton<AudioManager>
    {
        SwitchComponent _musicSwitchComponent;
        static string[] _sfxSoundTypeEventName;
        void Awake()
        {

            CacheSfxSoundEventName();
        }

        static void CacheSfxSoundEventName()
        {
            // The table is static and built once for all instances. Index i holds the name of
            // SfxSoundType value i for 1 to 63, and index 0 stays null. A value with no named
            // member gives its number as text, as Enum.ToString does.
            if (_sfxSoundTypeEventName != null)
                return;
            _sfxSoundTypeEventName = new string[64];

            for (int i = 1; i < _sfxSoundTypeEventName.Length; ++i)
            {
                SfxSoundType sfxSoundType = (SfxSoundType)i;
                _sfxSoundTypeEventName[i] = sfxSoundType.ToString();
            }
        }

        void Start()
        {
            _musicSwitchComponent = GetFabricManager.Instance().GetComponentByName("Audio_Music") as SwitchComponent;

            SetMusicMute(IsPrefsMusicMute());
            SetSfxMute(IsPrefsSfxMute());
        }

        public bool IsPrefsMusicMute()
        {
            // Stored as 1 or 0. Any nonzero value reads as muted, and a missing key reads as not
            // muted.
            return PlayerPrefs.GetInt("Music_Mute", 0) != 0;
        }

        void SetPrefMusicMute(bool mute)
        {
            PlayerPrefs.SetInt("Music_Mute", mute ? 1 : 0);
        }

        public bool IsPrefsSfxMute()
        {
            return PlayerPrefs.GetInt("Sfx_Mute", 0) != 0;
        }

        void SetPrefSfxMute(bool mute)
        {
            PlayerPrefs.SetInt("Sfx_Mute", mute ? 1 : 0);
        }

        public void ResumeMusic()
        {
            if (!_musicSwitchComponent.IsPlaying())
            {
                GameObject fromObject = MainAudioListener.Instance.gameObject;
                EventManager.Instance.PostEvent("Music", EventAction.PlaySound, fromObject);
            }
        }

        public void StopMusic()
        {
            _musicSwitchComponent.Stop();
        }

        public void PlayMusic(MusicType type)
        {
            string eventName = MusicTypeToName(type);
            // The switch is posted only when nothing is selected or a different child is selected.
            // Calling PlayMusic with the current type therefore just resumes it.
            if (_musicSwitchComponent._selectedComponent == null || _musicSwitchComponent._selectedComponent.name != eventName)
            {
                GameObject fromObject = MainAudioListener.Instance.gameObject;
                EventManager.Instance.PostEvent("Music", EventAction.SetSwitch, eventName, fromObject);
            }

            ResumeMusic();
        }
        
        public void PlaySound(SfxSoundType type, GameObject fromObject = null)
        {
            string eventName = SfxSoundTypeToEventName(type);
            // The fromObject argument is always overwritten, so every effect comes from the
            // listener's object.
            fromObject = MainAudioListener.Instance.gameObject;
            EventManager.Instance.PostEvent(eventName, fromObject);
        }


        public void SetSfxMute(bool mute)
        {
            var group1= GetFabricManager.Instance().GetComponentByName("Audio_PlaySceneSfx") as GroupComponent; // may be null
            if (group1 != null)
            {
                group1.Mute = mute;
            }
            var group2= GetFabricManager.Instance().GetComponentByName("Audio_DialogSfx") as GroupComponent; //may be null
            if (group2 != null)
            {
                group2.Mute = mute;
            }
            // The preference is saved even when neither group exists.
            SetPrefSfxMute(mute);
        }

        public static string SfxSoundTypeToEventName(SfxSoundType type)
        {
            // Needs the table built in Awake and a value from 0 to 63; otherwise this throws.
            return _sfxSoundTypeEventName[(int)type];
        }

        public static string MusicTypeToName(MusicType type)
        {
            return "Music_" + type.ToString();
        }

        public void SetMusicVolume(float volume)
        {
            _musicSwitchComponent.SetVolume(volume);
        }

        public void SetMusicMute(bool mute)
        {
            _musicSwitchComponent.Mute = mute;
            SetPrefMusicMute(mute);
        }
    }
}
