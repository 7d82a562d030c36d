/*
 * Binds a Toggle to the music or sound-effect mute preference chosen by type, where the toggle
 * being on means muted, both when syncing in Start and when a click writes back.
 */
using UnityEngine;
using UnityEngine.UI;

public class AudioBtn : MonoBehaviour {
    public enum AudioType : int
    {
        Music =0,
        Effect = 1

    }
	private Toggle mToggle;
	public AudioType type = AudioType.Music;

	void Awake()
	{
		mToggle = GetComponent<Toggle>();
		if (mToggle == null) 
			return;
		mToggle.onValueChanged.AddListener(OnMuteClicked);
	} 

	void Start()
	{ 
		updateUi();
	}

	public void  updateUi()
	{
		// Sets the state without raising onValueChanged, so syncing never reaches OnMuteClicked.
		mToggle.SetIsOnWithoutNotify(isMute());
	}

	bool isMute()
	{
		var audio = Singleton<SolneDex.Bubble.Audio.AudioManager>.Instance;
		if(type == AudioType.Effect)
			return audio.IsPrefsSfxMute();
		else
			return audio.IsPrefsMusicMute();
	}

	public void OnMuteClicked(bool isOn)
	{
		var audio = Singleton<SolneDex.Bubble.Audio.AudioManager>.Instance;
		audio.PlaySound(SolneDex.Bubble.Audio.SfxSoundType.Sfx_Generic_Button_1, null);
		if(type == AudioType.Effect)
			audio.SetSfxMute(isOn);
		else
			audio.SetMusicMute(isOn);
	}
 
}
