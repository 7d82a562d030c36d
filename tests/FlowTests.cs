/*
 * Drives the game through GameRun's text commands to check how the map hands off to a level and
 * takes it back. The tests cover starting level 1 with hearts and a booster, the offers when no
 * hearts are left, and the map's handling of a win. The first test registers a recorder in place
 * of the GamePlay scene, then reads the settings SceneManager passed to it. The win tests skip
 * play: they write the result into LevelManager and load the Level scene directly, either with
 * LevelSceneSettings or with null plus the PlayWinLevelName pref.
 */
using System.Collections;
using SolneDex.Bubble;
using SolneDex.Bubble.Heart;
using SolneDex.Bubble.Level;
using UnityEngine;
using UnityEngine.Native;
using Xunit;

namespace Tests
{
    public class FlowTests
    {
        /// <summary>Stands where the GamePlay scene goes and keeps the settings SceneManager hands it.</summary>
        public class GamePlayRecorder : BaseScene
        {
            /// <summary>
            /// Static, so it outlives a test; it is reset to null before the recorder is used, so a
            /// value left from another run cannot pass the assertions.
            /// </summary>
            public static SceneSettings s_settings;
            public override SceneInfo.Type SceneType { get { return SceneInfo.Type.GamePlay; } }
            /// <summary>
            /// Finishes at once and builds nothing, so the load completes with only the settings
            /// captured.
            /// </summary>
            public override IEnumerator SetupSceneAsync(SceneSettings settings)
            {
                s_settings = settings;
                yield break;
            }
        }

        static GameRun OpenMap()
        {
            var run = new GameRun();
            // Boot, Play on the title, then time for the map to load.
            run.Do("wait 3", "click Play", "wait 4");
            return run;
        }

        [Fact]
        public void PlayWithHeartsHandsLevelAndBoostersToGamePlay()
        {
            using var run = OpenMap();
            GamePlayRecorder.s_settings = null;
            // Registered before the Play click, so the GamePlay load that click starts builds the
            // recorder.
            Engine.RegisterScene("GamePlay", () => new GameObject("GamePlay").AddComponent<GamePlayRecorder>());
            run.Do("click 1", "wait 1", "click Booster2", "click Play", "wait 4");
            // IsType requires exactly GamPlaySettings, not a subclass.
            var settings = Assert.IsType<GamPlaySettings>(GamePlayRecorder.s_settings);
            Assert.Equal(1, settings.m_levelName);
            Assert.NotNull(settings.m_levelDefinition);
            Assert.Single(settings.m_preGameBooster);
            // The first line of the screen dump lists the loaded scenes.
            Assert.Contains("GamePlay", run.Screen().Split('\n')[0]);
        }

        [Fact]
        public void PlayWithoutHeartsOffersRecoverHeartElseNoLifeHint()
        {
            using var run = OpenMap();
            for (int i = 0; i < 5; i++)
            {
                HeartManager.Instance.ConsumeHeart();
            }
            run.Do("click 1", "wait 1", "click Play", "wait 1");
            // After the five consumptions, the Play click yields one recovered heart and a popup
            // with Ok.
            Assert.Equal(1, HeartManager.Instance.GetHeartCount());
            Assert.Contains("button Ok", run.Screen());
            run.Do("click Ok", "wait 1");
            HeartManager.Instance.ConsumeHeart();
            // With no gift box, the second attempt gets no recovered heart and stays on the map.
            AdNetwork.GiftboxAvailable = false;
            run.Do("click Play", "wait 1");
            Assert.Contains("No hearts left", run.Screen());
            Assert.Equal(0, HeartManager.Instance.GetHeartCount());
            Assert.DoesNotContain("GamePlay", run.Screen().Split('\n')[0]);
        }

        [Fact]
        public void WinningUnlocksNextLevelWalksThereShowsItemPopupThenStartPopup()
        {
            using var run = new GameRun();
            run.Do("wait 3");
            var lm = Singleton<LevelManager>.Instance;
            // Records a three-star win for level 1 before the map reloads, as a finished level
            // would.
            lm.UpdateLevelStatus(1, GameResultType.Win, 800, 3);
            CachedMonoBehavior<SceneManager>.Instance.LoadScene(SceneInfo.Type.Level,
                new LevelSceneSettings { m_isFromGamePlay = true, m_resultType = GameResultType.Win, m_levelName = 1 });
            bool walked = false;
            // Polls for up to 80 steps of 0.1 s (8 s) because "(walking)" only shows while the
            // character moves; |= keeps it once seen.
            for (int i = 0; i < 80; i++)
            {
                walked |= run.Do("wait 0.1", "screen").Contains("(walking)");
            }
            Assert.True(walked);
            string screen = run.Screen();
            Assert.Equal(2, lm.m_lastUnlockLevelName);
            Assert.Contains("marker Level2 unlocked", screen);
            Assert.Contains("marker Level1 unlocked stars 3", screen);
            Assert.Contains("character at Level2", screen);
            Assert.Contains("Fire Bubble", screen);
            Assert.Equal(2, NativeServices.Get<Leaderboard>().LastScore);
            Assert.True(Player.Instance.IsItemUnlocked(GameItem.Type.FireBubble));
            // Continue closes the item popup, and the start popup for level 2 follows.
            run.Do("click Continue", "wait 1");
            Assert.Contains("text LevelName: Level 2", run.Screen());
        }
    
        [Fact]
        public void WinningAnEpisodesLastLevelUnlocksTheFreeNextEpisode()
        {
            using var run = new GameRun();
            run.Do("wait 3");
            var lm = Singleton<LevelManager>.Instance;
            // Level 6 is unlocked first so its win can be recorded. The map then learns of the win
            // from the pref alone, since the settings are null.
            lm.UnLockLevel(6, 0);
            lm.UpdateLevelStatus(6, GameResultType.Win, 800, 1);
            PlayerPrefs.SetInt("PlayWinLevelName", 6);
            CachedMonoBehavior<SceneManager>.Instance.LoadScene(SceneInfo.Type.Level, null);
            run.Do("wait 8");
            Assert.True(lm.GetEpisodeInfo(2).m_episodeStatus.m_isUnlock);
            Assert.Equal(7, lm.m_lastUnlockLevelName);
            // The map removes the pref once it has used it.
            Assert.False(PlayerPrefs.HasKey("PlayWinLevelName"));
            Assert.DoesNotContain("LevelName", run.Screen());
        }
    }
}
