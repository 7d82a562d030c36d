/*
 * Builds the Kernel scene's objects in one pass. It adds an event system and an audio tree with
 * one child per music and sound-effect name. It adds the audio, scene, analytics, texture and app
 * managers, and a UI canvas drawn by a depth-1 camera. The canvas holds the popup container, the
 * top bar and the loading panel. UIManager then gets the camera and the container and is filled
 * with the popup prefabs from Popups.Fill. Stretch and Band anchor UI rects for the other scene
 * builders as well.
 */
using System;
using Fabric;
using SolneDex.Bubble;
using SolneDex.Bubble.Audio;
using SolneDex.Bubble.GameUI;
using SolneDex.UI;
using SolneDex.UI.InOut;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
    /// <summary>
    /// The Kernel scene: the managers that live for the whole run, the UI canvas with the top bar, the popup
    /// container and the loading screen, and the audio components.
    /// </summary>
    public static class KernelScene
    {
        public static void Build()
        {
            Add<EventSystem>(Go("EventSystem"));

            GameObject audio = Go("Fabric");
            Add<FabricManager>(audio);
            Add<SwitchComponent>(Go("Audio_Music", audio.transform), "_eventName", "Music");
            // One Music_ child per MusicType name goes under Audio_Music. Find looks that child up
            // by the name given on the line above, so the two names must match.
            foreach (string music in Enum.GetNames(typeof(MusicType)))
            {
                Add<Fabric.Component>(Go("Music_" + music, audio.transform.Find("Audio_Music")));
            }
            Transform sceneSfx = Add<GroupComponent>(Go("Audio_PlaySceneSfx", audio.transform)).transform;
            Transform dialogSfx = Add<GroupComponent>(Go("Audio_DialogSfx", audio.transform)).transform;
            // A sound-effect name that contains "Button" goes to the dialog group; the check is
            // case-sensitive. Every other name goes to the scene group, so Sfx_Get_Star, for
            // instance, ends up under Audio_PlaySceneSfx.
            foreach (string sfx in Enum.GetNames(typeof(SfxSoundType)))
            {
                Add<Fabric.Component>(Go(sfx, sfx.Contains("Button") ? dialogSfx : sceneSfx));
            }
            GameObject listener = Go("MainAudioListener");
            // The AudioListener is added first, because it is the value handed to
            // MainAudioListener's _audioListener field.
            Add<MainAudioListener>(listener, "_audioListener", listener.AddComponent<AudioListener>());
            Add<AudioManager>(Go("AudioManager"));

            Add<SolneDex.Bubble.SceneManager>(Go("SceneManager"));
            Add<SolneDex.Analytics.GameAnalyticsManager>(Go("GameAnalyticsManager"));

            Camera uiCamera = Add<Camera>(Go("UICamera"));
            // Depth 1 makes this camera render after cameras of lower depth.
            uiCamera.depth = 1;
            GameObject canvas = Ui("UICanvas");
            Add<Canvas>(canvas).worldCamera = uiCamera;
            Add<CanvasScaler>(canvas);
            GameObject container = Ui("Container", canvas.transform);
            Stretch(container);
            BuildTopBar(canvas.transform);

            // The loading panel covers the whole canvas. It is created after the top bar, so as a
            // later sibling it draws over it.
            GameObject loading = Ui("Loading", canvas.transform);
            Stretch(loading);
            Add<CanvasGroup>(loading);
            Add<Image>(loading);
            Label("LoadingText", loading.transform, "Loading...");
            Add<LoadingUIManager>(Go("LoadingUIManager"), "_loadingPanel", loading);

            UIManager ui = Add<UIManager>(Go("UIManager"));
            // Both fields are set before Popups.Fill, because the Paused and Win popups read
            // m_UICamera while their prefabs are being built.
            ui.m_UICamera = uiCamera;
            ui.m_UIContainerTr = container.transform;
            Popups.Fill(ui);

            Add<SolneDex.TextureManager>(Go("TextureManager"));
            Add<GameApp>(Go("GameApp"));
        }

        static void BuildTopBar(Transform canvas)
        {
            GameObject bar = Ui("TopBar", canvas);
            Band(bar, 0.9f, 1);
            // The bar's content starts inactive. Its UIInOutAnimation, added below, is the one
            // passed to UITopBar as m_topBarAnim.
            GameObject anim = Ui("TopBarContent", bar.transform, false);
            Stretch(anim);
            Add<HorizontalLayoutGroup>(anim);
            Add<CanvasGroup>(anim);
            Add<UIInOutAnimation>(anim);
            TextMeshProUGUI hearts = Ui("Hearts", anim.transform).AddComponent<TextMeshProUGUI>();
            TextMeshProUGUI timer = Ui("HeartTimer", anim.transform).AddComponent<TextMeshProUGUI>();
            Add<UITopBar>(bar,
                "m_topBarAnim", anim.GetComponent<UIInOutAnimation>(),
                "m_settingBtn", Button("Settings", anim.transform),
                "m_recoverHeartBtn", Button("FreeHeart", anim.transform, "Free heart"),
                "m_timerTxt", timer,
                "m_heartTxt", hearts);
        }

        public static void Stretch(GameObject go)
        {
            Band(go, 0, 1);
        }

        /// <summary>
        /// Stretches the object across its parent's width, from yMin to yMax of its height (0 the bottom, 1 the top).
        /// </summary>
        public static void Band(GameObject go, float yMin, float yMax)
        {
            var rt = (RectTransform)go.transform;
            rt.anchorMin = new Vector2(0, yMin);
            rt.anchorMax = new Vector2(1, yMax);
            // With the anchors spanning the band and a zero size delta, the rect equals the anchor
            // area. Band(go, 0.9f, 1), for example, gives the top tenth of the parent.
            rt.sizeDelta = Vector2.zero;
        }
    }
}
