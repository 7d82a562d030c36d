/*
 * Wires a menu's sound and music toggles and back button to the audio and scene managers; a toggle
 * being on means audio enabled, so values are inverted into mute flags.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using SolneDex.Bubble.Audio;

namespace SolneDex.Bubble
{
	public class MenuButtonController : MonoBehaviour
	{
		public Toggle m_soundToggle;
		public Toggle m_musicToggle;
		public Button m_backButton;
		private MenuButton m_menuButton;

		void Start ()
		{
			// Runs before the listeners are added, so setting isOn from the preferences does not
			// write them back.
			UpdateFromSettings();

			m_soundToggle.onValueChanged.AddListener(OnSoundToggle);
			m_musicToggle.onValueChanged.AddListener(OnMusicToggle);
			
			m_backButton.onClick.AddListener(OnBackClick);

			m_menuButton = GetComponent<MenuButton>();
		}

		private void UpdateFromSettings()
		{
			m_musicToggle.isOn = !AudioManager.Instance.IsPrefsMusicMute();
			m_soundToggle.isOn = !AudioManager.Instance.IsPrefsSfxMute();
		}

		private void OnSoundToggle(bool value)
		{
			AudioManager.Instance.SetSfxMute(!value);
		}

		private void OnMusicToggle(bool value)
		{
			AudioManager.Instance.SetMusicMute(!value);
		}

		private void OnBackClick()
		{
			// The back button acts only when every sub-item is fully open.
			if (m_menuButton.GetState() != PanelState.Openned)
			{
				return;
			}

			this.FindObjectOfTypeInCache<SceneManager>().LoadScene(SceneInfo.Type.MainMenu, null, 0.25f);
			m_menuButton.HideAllItem(false);	
		}
	}
}
