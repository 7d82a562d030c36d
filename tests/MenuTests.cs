/*
 * Tests of the main menu: the buttons it shows, the music it plays, its banner and icon-ad calls,
 * the Rate, Leaderboard and Dev buttons, and the switch to the level scene. The native services
 * come from NativeServices.Get, and their recorders count calls by name, which the assertions
 * compare.
 */
using System.Linq;
using Fabric;
using SolneDex.Bubble;
using UnityEngine.Native;
using Xunit;

namespace Tests
{
    public class MenuTests
    {
        static AdNetwork Ads { get { return NativeServices.Get<AdNetwork>(); } }

        [Fact]
        public void StartOpensMenuWithMusicAndNoBannerForNewPlayer()
        {
            using var run = new GameRun();
            // The menu is ready after three seconds, with no loading text left.
            string screen = run.Do("wait 3", "screen");
            Assert.Contains("MainMenu", screen);
            Assert.Contains("button Play", screen);
            Assert.Contains("button Rate", screen);
            Assert.Contains("button Leaderboard", screen);
            Assert.Contains("button Dev", screen);
            Assert.DoesNotContain("Loading...", screen);
            // The music switch is playing, with Music_Level as its selected child.
            var music = (SwitchComponent)GetFabricManager.Instance().GetComponentByName("Audio_Music");
            Assert.True(music.IsPlaying());
            Assert.Equal("Music_Level", music._selectedComponent.name);
            // A new player gets no banner, and the menu asks once to hide it.
            Assert.False(Ads.BannerShown);
            Assert.Equal(1, Ads.Count("hideBanner"));
        }

        [Fact]
        public void DevButtonOnlyWithIconAd()
        {
            using var run = new GameRun();
            // Turned off before the three-second wait; the menu then shows no Dev button.
            AdNetwork.IconAdAvailable = false;
            Assert.DoesNotContain("button Dev", run.Do("wait 3", "screen"));
        }

        [Fact]
        public void MenuButtonsReachRatingLeaderboardAndIconAd()
        {
            using var run = new GameRun();
            // Each button calls its service once. Dev also records setResumeAdOffNextTime once.
            run.Do("wait 3", "click Rate", "click Leaderboard", "click Dev");
            Assert.Equal(1, NativeServices.Get<RatingDialog>().Shown);
            Assert.Equal(1, NativeServices.Get<Leaderboard>().Count("showLeaderboards"));
            Assert.Equal(1, Ads.Count("devAdClick"));
            Assert.Equal(1, Ads.Count("setResumeAdOffNextTime"));
        }

        [Fact]
        public void PlayChangesToLevelSceneBehindLoadingScreenOnce()
        {
            using var run = new GameRun();
            // Play is clicked twice. After 0.6 s a transition is underway behind the loading
            // screen.
            run.Do("wait 3", "click Play", "click Play", "wait 0.6");
            Assert.True(CachedMonoBehavior<SceneManager>.Instance.IsInSceneTransition);
            Assert.Contains("Loading...", run.Screen());
            // After four more seconds the level scene is current and the transition has ended.
            // Only one LevelScene exists, so the second click started no second load.
            run.Do("wait 4");
            string screen = run.Screen();
            Assert.Contains("Level", screen.Split('\n')[0]);
            Assert.DoesNotContain("MainMenu", screen.Split('\n')[0]);
            Assert.DoesNotContain("Loading...", screen);
            Assert.False(CachedMonoBehavior<SceneManager>.Instance.IsInSceneTransition);
            Assert.Single(UnityEngine.Object.FindObjectsOfType<LevelScene>());
        }
    }
}
