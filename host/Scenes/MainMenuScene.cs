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
        public static void Build()
        {
            Camera camera = Add<Camera>(Go("MainCamera"));
            camera.tag = "MainCamera";
            camera.enabled = false;
            SpriteRenderer background = Add<SpriteRenderer>(Go("Background"));

            GameObject canvas = Ui("MenuCanvas");
            Add<Canvas>(canvas).worldCamera = camera;
            GameObject content = Ui("Content", canvas.transform, false);
            Button play = Button("Play", content.transform, "Play");
            Button rate = Button("Rate", content.transform, "Rate");
            Button leaderboard = Button("Leaderboard", content.transform, "Leaderboard");
            Button dev = Button("Dev", content.transform, "Dev");
            GameObject version = Ui("Version", canvas.transform, false);
            Text versionText = Label("VersionText", version.transform, Application.version);

            MenuScene menu = Add<MenuScene>(Go("MenuScene"),
                "m_version", versionText,
                "m_devButton", dev,
                "_mainCamera", camera,
                "_uiContentGO", content,
                "backgroundSprite", background);
            play.onClick.AddPersistentListener(menu, "OnPlayBtnClicked");
            rate.onClick.AddPersistentListener(menu, "OnRateClicked");
            leaderboard.onClick.AddPersistentListener(menu, "OnLeaderboardClicked");
        }
    }
}
