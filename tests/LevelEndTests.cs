/*
 * Checks how a level ends: pausing, giving up, replaying, winning and losing, with their popups
 * and the way back to the map or into the level again. Ads, ShootLastBubble and MeetTarget are
 * shared with LevelEndRuleTests through using static. Each test opens level 1 fresh, forces the
 * end it wants through the shooter's ammo or the game target, and then checks the screen dump, the
 * heart count, the combat history and the ad network's counters.
 */
using System.Linq;
using SolneDex.Bubble;
using SolneDex.Bubble.Heart;
using SolneDex.Bubble.Level;
using SolneDex.Bubble.Play;
using SolneDex.Bubble.Play.Logic;
using UnityEngine;
using UnityEngine.Native;
using Xunit;
using static Tests.GamePlayTests;

namespace Tests
{
    /// <summary>
    /// How a level ends: pause, give up, replay, win and lose with their popups, and back to the map or again.
    /// </summary>
    public class LevelEndTests
    {
        /// <summary>
        /// Fetched on each use, so it always reads the current AdNetwork's flags and counters.
        /// </summary>
        internal static AdNetwork Ads { get { return NativeServices.Get<AdNetwork>(); } }

        /// <summary>Plays the last bubble: the shooter is left with one, shot straight up.</summary>
        internal static void ShootLastBubble(GameRun run)
        {
            // Empties the queue, awards a single bubble and lets it reach the turret. The
            // straight-up shot then uses the last ammo, ending the level unless the target is
            // already met.
            Shooter.ClearAmmo();
            Shooter.OnDropBubble(ReplenishmentReason.Award, BubbleType.Type.RegularBubble, 1);
            run.Do("wait 1");
            ShootAt(run, Shooter.GetFirstSlotPosition() + Vector3.up * 4);
        }

        internal static void MeetTarget()
        {
            // Calls OnCollectTarget until IsComplete, without popping any bubble.
            BaseGameTarget target = GamePlayScene.Instance.m_gameMode.m_gameTarget;
            while (!target.IsComplete)
            {
                target.OnCollectTarget();
            }
        }

        static string Scenes(GameRun run)
        {
            // The first line of the dump names the loaded scenes, such as "== scenes: Kernel,
            // Level".
            return run.Screen().Split('\n')[0];
        }

        [Fact]
        public void PauseShowsThePlainPanelContinueResumesQuitGivesUpToTheMap()
        {
            using var run = OpenLevel1();
            run.Do("click Pause", "wait 1");
            string screen = run.Screen();
            Assert.Contains("text Title: Paused", screen);
            Assert.Contains("button Replay", screen);
            // Below level 5, the pause panel shows no native ad.
            Assert.False(Ads.NativeShown);
            run.Do("click Continue", "wait 1");
            Assert.DoesNotContain("Paused", run.Screen());
            run.Do("click Pause", "wait 1", "click Quit", "wait 1");
            Assert.Contains("Give up?", run.Screen());
            // Ok counts as a loss: one heart is spent and the history records Lose.
            run.Do("click Ok", "wait 3");
            Assert.Contains("text Title: Out of bubbles", run.Screen());
            Assert.Equal(4, HeartManager.Instance.GetHeartCount());
            Assert.Equal(CombatHistory.ResultType.Lose, Player.Instance.m_combatHistory.m_combatInfoList.Last().result);
            run.Do("click Quit", "wait 5");
            Assert.Equal("== scenes: Kernel, Level", Scenes(run));
        }

        [Fact]
        public void PastTheNoAdsLevelsPauseShowsTheNativeAdUntilClosed()
        {
            using var run = OpenLevel1();
            // With level 5 unlocked, the pause uses the native-ad panel.
            LevelManager.Instance.UnLockLevel(5, 0);
            run.Do("click Pause", "wait 1");
            Assert.Contains("NativeAdsPanel", string.Join(",", Object.FindObjectsOfType<SolneDex.Bubble.GameUI.UIPauseNativeAdsPopup>().Select(p => p.name)));
            Assert.True(Ads.NativeShown);
            // On the screen, in the panel's ad container, above the 150-pixel banner.
            Rect ad = Ads.NativeRect;
            Rect box = GameUtil.GetScreenRect((RectTransform)Object.FindObjectOfType<AdContainer>().transform, SolneDex.UI.UIManager.Instance.m_UICamera);
            // The ad must lie within the 640 × 960 screen, above the 150-pixel banner, and inside
            // the container's rectangle, allowing one pixel at the lower edges. On failure, the
            // message prints both rectangles.
            Assert.True(ad.xMin >= Mathf.Max(0, box.xMin - 1) && ad.xMax <= Mathf.Min(640, box.xMax) && ad.yMin >= Mathf.Max(150, box.yMin - 1) && ad.yMax <= Mathf.Min(960, box.yMax), ad + " in " + box);
            run.Do("click Continue", "wait 1");
            Assert.False(Ads.NativeShown);
            // Closing the pause hides the native ad and shows the banner again.
            Assert.True(Ads.BannerShown);
        }

        [Fact]
        public void TouchUnderThePausePopupShootsNothingAndAfterContinueShoots()
        {
            using var run = OpenLevel1();
            run.Do("click Pause", "wait 1");
            int shots = Shooter.GetBubbleQueueCount();
            string touch = Touch(Shooter.GetFirstSlotPosition() + Vector3.up * 4);
            run.Do(touch, "release", "wait 2");
            // A touch under the open popup is ignored, and the queue is unchanged.
            Assert.Equal(shots, Shooter.GetBubbleQueueCount());
            // While the pause popup is up, the Pause button cannot be clicked.
            Assert.Contains("nothing to click: Pause", run.Do("click Pause"));
            run.Do("click Continue", "wait 1", touch, "release", "wait 2");
            Assert.Equal(shots - 1, Shooter.GetBubbleQueueCount());
        }

        [Fact]
        public void ReplayAsksToGiveUpOnceShotElseRestartsFromTheStartPopup()
        {
            using var run = OpenLevel1();
            // Before any shot, Replay goes straight to the start popup. It counts a second play
            // and refills the whole queue.
            run.Do("click Pause", "wait 1", "click Replay", "wait 1");
            Assert.Contains("text LevelName: Level 1", run.Screen());
            run.Do("click Play", "wait 5", "click GotIt", "wait 1");
            Assert.Equal(2, Player.Instance.GetPlayCount());
            Assert.Equal(PlaySceneSettings.Instance.levelDefinition.queue, Shooter.GetBubbleQueueCount());
            ShootAt(run, Shooter.GetFirstSlotPosition() + Vector3.up * 4);
            // After a shot, Replay first asks to give up. Ok takes the loss, and Retry then Play
            // start a fresh third play with no shots recorded.
            run.Do("click Pause", "wait 1", "click Replay", "wait 1");
            Assert.Contains("Give up?", run.Screen());
            run.Do("click Ok", "wait 3", "click Retry", "wait 1", "click Play", "wait 5");
            Assert.Equal(3, Player.Instance.GetPlayCount());
            Assert.Empty(Level.m_gameContext.m_shootHistory);
            Assert.Equal(4, HeartManager.Instance.GetHeartCount());
        }

        [Fact]
        public void WinDropsTheBoardPaysTheFountainAndCoinsSavesAndReturnsToTheMap()
        {
            using var run = OpenLevel1();
            int coins = Player.Instance.m_inventory.GetItemCount(GameItem.Type.Coin);
            MeetTarget();
            // Ten seconds lets the win sequence drop the board, empty the queue and show the
            // popup.
            ShootAt(run, Shooter.GetFirstSlotPosition() + Vector3.up * 4, wait: 10);
            string screen = run.Screen();
            Assert.Contains("text Title: Level complete!", screen);
            Assert.Contains("text GoldStar: star 3", screen);
            Assert.Empty(Level.m_bubbleLists);
            Assert.Equal(0, Shooter.GetBubbleQueueCount());
            int score = GamePlayScene.Instance.scoreManager.m_score;
            Assert.Contains("text Score: " + score, screen);
            // Computed with the helper for level 1, 3 stars and no booster.
            int reward = DoubleCoinHelper.GetWinRewardCoins(1, score, 3, false);
            Assert.Contains("text Coins: " + reward, screen);
            Assert.Equal(coins + reward, Player.Instance.m_inventory.GetItemCount(GameItem.Type.Coin));
            LevelItemStatus status = LevelManager.Instance.GetLevelStatus(1);
            Assert.Equal(score, status.m_highestScore);
            Assert.Equal(3, status.m_lastStars);
            Assert.Equal(CombatHistory.ResultType.Victory, Player.Instance.m_combatHistory.m_combatInfoList.Last().result);
            // No interstitial follows a win on level 1.
            Assert.Equal(0, Ads.InterstitialsShown);
            // Next returns to the map, which unlocks level 2 and walks the character there.
            run.Do("click Next", "wait 8");
            screen = run.Screen();
            Assert.Equal("== scenes: Kernel, Level", screen.Split('\n')[0]);
            Assert.Contains("marker Level2 unlocked", screen);
            Assert.Contains("character at Level2", screen);
            Assert.Contains("level_pass", NativeServices.Get<Analytics>().Events);
        }

        [Fact]
        public void SecondLossInARowOffersAVideoThatAddsFiveBubblesWhenItEnds()
        {
            using var run = OpenLevel1();
            // One earlier loss makes this the second loss in a row, which brings the video offer.
            Player.Instance.m_combatHistory.AddCombatInfo(1, CombatHistory.ResultType.Lose, 1000);
            ShootLastBubble(run);
            Assert.Contains("Watch a video for 5 more bubbles!", run.Screen());
            // The video lasts 30 frames. Half a second in, no bubbles have been added yet; after
            // one more second the video has finished.
            AdNetwork.VideoFrames = 30;
            run.Do("click FreeVideo", "wait 0.5");
            Assert.Equal(0, Shooter.GetBubbleQueueCount());
            run.Do("wait 1");
            Assert.Equal(1, Ads.VideosCompleted);
            Assert.Equal(5, Shooter.GetBubbleQueueCount());
            // Continuing through the video takes no heart and leaves shooting enabled.
            Assert.Equal(5, HeartManager.Instance.GetHeartCount());
            Assert.True(CachedMonoBehavior<LogicManager>.Instance.m_shootLogic.CanShoot);
            Assert.DoesNotContain("Out of bubbles", run.Screen());
        }

        [Fact]
        public void LossWithoutOfferShowsTheLosePopupRetryPlaysAgainQuitGoesToTheMap()
        {
            using var run = OpenLevel1();
            // A loss with no earlier loss brings no offer and takes one heart.
            ShootLastBubble(run);
            Assert.Contains("text Title: Out of bubbles", run.Screen());
            Assert.Equal(GameResultType.Lost, CachedMonoBehavior<GameState>.Instance.m_resultType);
            Assert.Equal(4, HeartManager.Instance.GetHeartCount());
            // Retry and Play restore the level's full queue and board, with the target back at
            // zero.
            run.Do("click Retry", "wait 1", "click Play", "wait 5", "click GotIt", "wait 1");
            Assert.Equal(PlaySceneSettings.Instance.levelDefinition.queue, Shooter.GetBubbleQueueCount());
            Assert.Equal(PlaySceneSettings.Instance.levelDefinition.bubbleList.Length, Level.m_bubbleLists.Count);
            Assert.Contains("text TargetCount: 0/11", run.Screen());
            ShootLastBubble(run);
            // A second loss, then Close and Quit, leads to the map with a second heart spent.
            run.Do("click Close", "wait 1", "click Quit", "wait 5");
            Assert.Equal("== scenes: Kernel, Level", Scenes(run));
            Assert.Equal(3, HeartManager.Instance.GetHeartCount());
        }
    }
}
