/*
 * Builds the start screen. It makes a disabled camera, a background sprite, and a canvas whose
 * lower part holds the Play, Rate, Leaderboard and Dev buttons, plus a version label. MenuScene
 * receives these objects, and the buttons' clicks are wired to its handlers. It also builds a logo
 * overlay with its own camera and canvas, and a two-dialog story cut scene whose lines come from
 * s_story.
 */
using SolneDex.Bubble;
using UnityEngine;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
    /// <summary>
    /// The MainMenu scene: the menu camera and background, and the menu buttons wired to MenuScene.
    /// </summary>
    public static class MainMenuScene
    {
        // The story told over the start screen: two dialogs of two lines.
        static readonly string[] s_story =
        {
            "The bubbles have trapped the forest animals.", "Only you can set them free!",
            "Aim, shoot and match three of a colour.", "Whatever no longer hangs will fall.",
        };

        public static void Build()
        {
            Camera camera = Add<Camera>(Go("MainCamera"));
            camera.tag = "MainCamera";
            // The camera is created disabled, and MenuScene gets it as _mainCamera.
            camera.enabled = false;
            SpriteRenderer background = Add<SpriteRenderer>(Go("Background"));

            GameObject canvas = Ui("MenuCanvas");
            Add<Canvas>(canvas).worldCamera = camera;
            GameObject content = Ui("Content", canvas.transform, false);
            // The buttons fill the bottom 40% of the canvas in a column, in the order they are
            // created. The content object starts inactive.
            KernelScene.Band(content, 0, 0.4f);
            Add<VerticalLayoutGroup>(content);
            Button play = Button("Play", content.transform, "Play");
            Button rate = Button("Rate", content.transform, "Rate");
            Button leaderboard = Button("Leaderboard", content.transform, "Leaderboard");
            Button dev = Button("Dev", content.transform, "Dev");
            GameObject version = Ui("Version", canvas.transform, false);
            // The label shows Application.version, the player's version string.
            Text versionText = Label("VersionText", version.transform, Application.version);

            MenuScene menu = Add<MenuScene>(Go("MenuScene"),
                "m_version", versionText,
                "m_devButton", dev,
                "_mainCamera", camera,
                "_uiContentGO", content,
                "backgroundSprite", background);
            play.onClick.AddPersistentListener(menu, "OnPlayBtnClicked");
            // Play gets an Animation with an empty one-second clip, and a PlayBtnAnimation with
            // rate 10.
            Add<Animation>(play.gameObject).clip = new AnimationClip { length = 1f };
            Add<PlayBtnAnimation>(play.gameObject).rate = 10;
            BuildLogo();
            BuildCutScene();
            rate.onClick.AddPersistentListener(menu, "OnRateClicked");
            leaderboard.onClick.AddPersistentListener(menu, "OnLeaderboardClicked");
        }

        /// <summary>
        /// The full-screen logo over the streamed menu picture, with its own canvas and camera, hidden until shown.
        /// </summary>
        static void BuildLogo()
        {
            GameObject root = Go("MainLogo");
            Camera camera = Add<Camera>(Go("LogoCamera", root.transform));
            GameObject canvas = Ui("LogoCanvas", root.transform);
            Canvas c = Add<Canvas>(canvas);
            c.worldCamera = camera;
            GameObject background = Ui("LogoBackground", canvas.transform);
            // Add returns the new MainLogoUI, and its m_backgroundRenderer gets the background
            // Image. GetComponent then fetches that same component so its other fields can be set.
            Add<MainLogoUI>(root).m_backgroundRenderer = Add<Image>(background);
            var logo = root.GetComponent<MainLogoUI>();
            logo.m_canvasGroup = Add<CanvasGroup>(canvas);
            logo.m_camera = camera;
            logo.m_canvas = c;
        }

        /// <summary>
        /// The story cut scene over the upper half of the start screen: a tap on it skips the running step, Skip ends it.
        /// </summary>
        static void BuildCutScene()
        {
            GameObject root = Ui("CutScene");
            Add<Canvas>(root);
            Add<CanvasGroup>(root);
            Button panel = Button("StoryPanel", root.transform);
            // The story panel button covers the upper half of the screen, so taps there reach
            // OnPanelClick.
            KernelScene.Band(panel.gameObject, 0.5f, 1);
            var dialogs = new SImpleCutScene.DialogInfo[2];
            for (int i = 0; i < dialogs.Length; i++)
            {
                GameObject dialog = Ui("Dialog" + (i + 1), root.transform);
                Image Picture(string name)
                {
                    Image image = Popups.Img(name, dialog.transform);
                    Add<CanvasGroup>(image.gameObject);
                    return image;
                }
                dialogs[i] = new SImpleCutScene.DialogInfo
                {
                    Dialog = dialog,
                    image01 = Picture("Picture1"),
                    text01 = Label("Line1", dialog.transform, ""),
                    textStr01 = s_story[i * 2],
                    image02 = Picture("Picture2"),
                    text02 = Label("Line2", dialog.transform, ""),
                    textStr02 = s_story[i * 2 + 1],
                };
            }
            Button skip = Button("Skip", root.transform, "Skip");
            SImpleCutScene cutScene = Add<SImpleCutScene>(root, "Dialogs", dialogs, "_actionManager", Add<SolneDex.SeqAction.SequenceActionManager>(root),
                "onCompleted", new SImpleCutScene.OnStoryLineCompete());
            panel.onClick.AddPersistentListener(cutScene, "OnPanelClick");
            skip.onClick.AddPersistentListener(cutScene, "OnSkipButtonClick");
        }
    }
}
