/*
 * Tests of the map scene reached from the main menu: markers and character placement, focus
 * scrolling, drag inertia and spring-back, settings, back-key order, the heart top bar, the level
 * start popup and the gift box. OpenMap builds a run, waits for the menu, runs the caller's
 * callback, then clicks Play and waits for the scene change. Progress set in the callback is
 * therefore already saved when the map is built. Most checks read the Screen text, whose first
 * line names the current scene.
 */
using System.Linq;
using SolneDex;
using SolneDex.Bubble;
using SolneDex.Bubble.Audio;
using SolneDex.Bubble.Heart;
using SolneDex.Bubble.Level;
using UnityEngine;
using UnityEngine.Native;
using Xunit;

namespace Tests
{
    public class MapTests
    {
        static GameRun OpenMap(System.Action before = null)
        {
            var run = new GameRun();
            run.Do("wait 3");
            before?.Invoke();
            run.Do("click Play", "wait 4");
            return run;
        }

        static LevelManager Levels { get { return Singleton<LevelManager>.Instance; } }

        /// <summary>
        /// Coins is read again on each access, so a read before a purchase and one after it give
        /// the amount spent.
        /// </summary>
        static int Coins { get { return Player.Instance.m_inventory.GetItemCount(GameItem.Type.Coin); } }

        [Fact]
        public void MapShowsMarkersAndCharacterOnLastUnlockedLevel()
        {
            using var run = OpenMap(() =>
            {
                // Level 1 is won with 2 stars and level 2 is unlocked. The map then shows the
                // stars on marker 1, no stars on marker 2, level 3 locked, the character on level
                // 2, and no marker for level 9.
                Levels.UpdateLevelStatus(1, GameResultType.Win, 500, 2);
                Levels.UnLockLevel(2, 0);
            });
            string screen = run.Screen();
            Assert.Contains("marker Level1 unlocked stars 2", screen);
            // The newline checks that nothing, such as a star count, follows "unlocked" on level
            // 2's line.
            Assert.Contains("marker Level2 unlocked\n", screen);
            Assert.Contains("marker Level3 locked", screen);
            Assert.Contains("character at Level2", screen);
            Assert.DoesNotContain("marker Level9", screen);
        }

        [Fact]
        public void MapFocusesOnTheCharacter()
        {
            using var run = OpenMap(() =>
            {
                // Opening episode 2 and level 8 puts the character in the second episode. The map
                // then shows level 12 and scrolls to a position between 0.3 and 1 to bring the
                // character into view.
                Levels.UnLockEpisode(2, 0, 0);
                Levels.UnLockLevel(8, 0);
            });
            string screen = run.Screen();
            Assert.Contains("character at Level8", screen);
            Assert.Contains("marker Level8 unlocked", screen);
            Assert.Contains("marker Level12", screen);
            var scroller = Object.FindObjectOfType<MapScroller>();
            Assert.InRange(scroller.verticalNormalizedPosition, 0.3f, 1f);
            // Setting the position reads back the same value within three decimals.
            scroller.verticalNormalizedPosition = 0.5f;
            Assert.Equal(0.5f, scroller.verticalNormalizedPosition, 3);
        }

        [Fact]
        public void DragScrollsWithInertiaSpringsBackAndSwitchesEpisodes()
        {
            using var run = OpenMap();
            var scroller = Object.FindObjectOfType<MapScroller>();
            float start = scroller.verticalNormalizedPosition;
            // A downward drag raises the normalized position, and it keeps rising after release
            // because of inertia.
            run.Do("drag Map 0 -300");
            float released = scroller.verticalNormalizedPosition;
            run.Do("wait 0.5");
            Assert.True(released > start);
            Assert.True(scroller.verticalNormalizedPosition > released);
            // A very long drag overshoots past 1. Within three seconds the spring pulls it back to
            // between 0.99 and 1.001.
            run.Do("drag Map 0 -8000");
            Assert.True(scroller.verticalNormalizedPosition > 1.01f);
            run.Do("wait 3");
            Assert.InRange(scroller.verticalNormalizedPosition, 0.99f, 1.001f);
            string screen = run.Screen();
            // At the top the map shows level 17 and the coming-soon note. The trailing space in
            // "Level1 " keeps Level10 and above from matching, so the check is for level 1's
            // marker only.
            Assert.Contains("marker Level17", screen);
            Assert.Contains("More levels coming soon", screen);
            Assert.DoesNotContain("marker Level1 ", screen);
            // Destroying a trigger removes it from the manager's list within a tenth of a second.
            var triggers = Object.FindObjectOfType<SolneDex.RangeTrigger.RangeTriggerManager>().m_triggers;
            int count = triggers.Count;
            Object.Destroy(triggers[0]);
            run.Do("wait 0.1");
            Assert.Equal(count - 1, triggers.Count);
        }

        [Fact]
        public void SettingsTogglesSaveMutesAndBackReturnsToMenu()
        {
            using var run = OpenMap();
            // Toggling Sound and Music in the settings mutes both and saves Music_Mute as 1. Back
            // then leaves the map for the main menu.
            run.Do("click Menu", "wait 1", "toggle Sound", "toggle Music");
            Assert.True(AudioManager.Instance.IsPrefsSfxMute());
            Assert.True(AudioManager.Instance.IsPrefsMusicMute());
            Assert.Equal(1, PlayerPrefs.GetInt("Music_Mute"));
            run.Do("click Back", "wait 3");
            Assert.Contains("MainMenu", run.Screen().Split('\n')[0]);
        }

        [Fact]
        public void BackKeyClosesPopupThenSidePanelThenGoesToMenu()
        {
            using var run = OpenMap();
            // Opens level 1's start popup through the side panel's episode list.
            run.Do("click Episodes", "wait 1", "click Episode1", "wait 1", "click 1", "wait 1");
            Assert.Contains("text LevelName: Level 1", run.Screen());
            // Each escape closes one layer: first the popup, then the side panel while the map
            // scene stays. The third escape returns to MainMenu.
            run.Do("key escape", "wait 1");
            string screen = run.Screen();
            Assert.DoesNotContain("LevelName", screen);
            Assert.Contains("Level", screen.Split('\n')[0]);
            run.Do("key escape", "wait 1");
            Assert.Contains("Level", run.Screen().Split('\n')[0]);
            run.Do("key escape", "wait 3");
            Assert.Contains("MainMenu", run.Screen().Split('\n')[0]);
        }

        [Fact]
        public void TopBarShowsHeartsTimerAndFreeHeart()
        {
            using var run = OpenMap();
            string screen = run.Screen();
            // With full hearts the bar shows "Full" and no free-heart button.
            Assert.Contains("text Hearts: 5", screen);
            Assert.Contains("text HeartTimer: Full", screen);
            Assert.DoesNotContain("FreeHeart", screen);
            // After two hearts are used the count is 3, the timer shows mm:ss, and the FreeHeart
            // button can be clicked.
            HeartManager.Instance.ConsumeHeart();
            HeartManager.Instance.ConsumeHeart();
            screen = run.Do("wait 0.1", "screen");
            Assert.Contains("text Hearts: 3", screen);
            Assert.Matches("HeartTimer: [0-9]{2}:[0-9]{2}", screen);
            // FreeHeart followed by Ok shows one game ad with argument -1 and grants one heart.
            run.Do("click FreeHeart", "wait 1", "click Ok", "wait 1");
            Assert.Equal(4, HeartManager.Instance.GetHeartCount());
            Assert.Equal(1, NativeServices.Get<AdNetwork>().Count("showGameAd -1"));
            var topBar = Object.FindObjectOfType<SolneDex.Bubble.GameUI.UITopBar>();
            // Hiding and showing the bar again leaves it with the current count of 4.
            topBar.Hide(false);
            topBar.Show();
            Assert.Contains("text Hearts: 4", run.Do("wait 1", "screen"));
        }

        [Fact]
        public void StartPopupBuysRefundsExplainsAndIgnoresLockedLevels()
        {
            using var run = OpenMap();
            // Level 2 is locked, so clicking it opens no start popup.
            run.Do("click 2");
            Assert.DoesNotContain("LevelName", run.Screen());
            int coins = Coins;
            // Booster1 costs 100 coins and is marked Taken. Closing the popup without playing
            // returns the 100 coins.
            run.Do("click 1", "wait 1", "click Booster1");
            Assert.Equal(coins - 100, Coins);
            Assert.Contains("Taken", run.Screen());
            run.Do("click Explain", "wait 1");
            Assert.Contains("button ExplainClose", run.Screen());
            run.Do("click ExplainClose", "wait 1", "click Close", "wait 1");
            Assert.Equal(coins, Coins);
            Assert.DoesNotContain("LevelName", run.Screen());
        }

        [Fact]
        public void GiftBoxGrantsFreeBoostersWithUnlockAnimationOnce()
        {
            // Level 4 is unlocked before the map opens, so the gift box is offered. The loop
            // clicks Continue until no such button remains.
            using var run = OpenMap(() => Levels.UnLockLevel(4, 0));
            Assert.True(Player.Instance.IsFirstOpenGiftbox());
            while (run.Screen().Contains("button Continue"))
            {
                run.Do("click Continue", "wait 1");
            }
            // Opening the gift box clears the first-open flag and fills one or two award slots
            // with real items.
            run.Do("click 4", "wait 1", "click GiftBox", "wait 3");
            Assert.False(Player.Instance.IsFirstOpenGiftbox());
            var award = Object.FindObjectOfType<SolneDex.Bubble.GameUI.UIStartGame_AwardProp>();
            Assert.InRange(award.m_propItems.Count(i => i.gameObject.activeSelf && i.m_itemType != GameItem.Type.None), 1, 2);
        }
    }
}
