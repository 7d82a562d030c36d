/*
 * Checks the rules behind a level's end. Some tests call DoubleCoinHelper directly; others play a
 * full run to a win or a loss using helpers from GamePlayTests and LevelEndTests. Each run first
 * sets its conditions directly: combat history entries, the video count, unlocked levels, hearts
 * and preset boosters. It then shoots the last bubble or meets the target, and reads the popups
 * from the screen dump and the counters from NativeServices objects. The one test that needs a
 * save to survive creates its own data folder and deletes it at the end.
 */
using System.Linq;
using SolneDex.Bubble;
using SolneDex.Bubble.Data;
using SolneDex.Bubble.Heart;
using SolneDex.Bubble.Level;
using SolneDex.Bubble.Play;
using UnityEngine;
using UnityEngine.Native;
using Xunit;
using static Tests.GamePlayTests;
using static Tests.LevelEndTests;

namespace Tests
{
    /// <summary>
    /// The rules a level's end rests on: stars and coins of a win, the order of the offers after a loss, what a quit
    /// or a retry spends, what a won or lost level saves, and the ads and rate prompt after a win.
    /// </summary>
    public class LevelEndRuleTests
    {
        [Fact]
        public void CoinsComeFromStarsScoreAndLevelAndDoubleWithTheBooster()
        {
            // The expected values are written as parts named after the test: ten per star, plus a
            // score part and a level part. For level 12, score 2500 and 3 stars, that is 30 + 2 +
            // 1 = 33. For level 1, score 999 and 1 star, the last two parts are 0, and the booster
            // doubles 10 to 20.
            Assert.Equal(3 * 10 + 2 + 1, DoubleCoinHelper.GetWinRewardCoins(12, 2500, 3, false));
            Assert.Equal(2 * (10 + 0 + 0), DoubleCoinHelper.GetWinRewardCoins(1, 999, 1, true));
            // A failed level with score 3999 pays 1 coin; score 2000 with the booster pays 2.
            Assert.Equal(1, DoubleCoinHelper.GetFailRewardCoins(3999, false));
            Assert.Equal(2, DoubleCoinHelper.GetFailRewardCoins(2000, true));
        }

        [Fact]
        public void WinPaysTheStarsStillReachedAndTheDoubleCoinsBooster()
        {
            using var run = OpenLevel1();
            int[] thresholds = PlaySceneSettings.Instance.levelDefinition.starLevel;
            // Adding the booster to the settings makes the win pay double.
            PlaySceneSettings.Instance.m_preGameBoosterList.Add(new SaleItemInfo.Item { m_name = GameItem.Type.DoubleCoins });
            int coins = Player.Instance.m_inventory.GetItemCount(GameItem.Type.Coin);
            // Shots left under the third star's threshold leave two stars.
            Shooter.ClearAmmo();
            // Exactly thresholds[2] bubbles are given, and the shot below spends one of them.
            Shooter.OnDropBubble(ReplenishmentReason.Award, BubbleType.Type.RegularBubble, thresholds[2]);
            run.Do("wait 1");
            MeetTarget();
            ShootAt(run, Shooter.GetFirstSlotPosition() + Vector3.up * 4, wait: 10);
            int score = GamePlayScene.Instance.scoreManager.m_score;
            Assert.Equal(2, LevelManager.Instance.GetLevelStatus(1).m_lastStars);
            // The expected reward uses level 1, the run's score, 2 stars and the booster.
            Assert.Equal(coins + DoubleCoinHelper.GetWinRewardCoins(1, score, 2, true), Player.Instance.m_inventory.GetItemCount(GameItem.Type.Coin));
        }

        [Fact]
        public void AfterTheVideoLimitAnUnratedPlayerIsOfferedTheRateInsteadAndOnlyOncePerGame()
        {
            using var run = OpenLevel1();
            var player = Player.Instance;
            // One earlier loss makes this the second loss in a row, the case that earns an offer.
            player.m_combatHistory.AddCombatInfo(1, CombatHistory.ResultType.Lose, 1000);
            // Setting the video count to its limit turns the video offer into the rate offer.
            player.SetPlayVideoCount(player.GetPlayFreeVideoMaxCountByRate());
            ShootLastBubble(run);
            Assert.Contains("Rate the game for 5 more bubbles!", run.Screen());
            run.Do("click Rate", "wait 1");
            Assert.Equal(1, NativeServices.Get<RatingDialog>().Shown);
            // Rating records level 1, adds five bubbles and resets the continue-video count.
            Assert.Equal(1, player.GetUserRatedLevel());
            Assert.Equal(5, Shooter.GetBubbleQueueCount());
            Assert.Equal(0, player.GetContinuePlayVideoCount());
            // The same game gets no second offer.
            ShootLastBubble(run);
            Assert.Contains("text Title: Out of bubbles", run.Screen());
        }

        [Fact]
        public void NoOfferWithoutAVideoOrAfterGivingUp()
        {
            using (var run = OpenLevel1())
            {
                Player.Instance.m_combatHistory.AddCombatInfo(1, CombatHistory.ResultType.Lose, 1000);
                // With no video available, the loss goes straight to the lose popup.
                AdNetwork.VideoAvailable = false;
                ShootLastBubble(run);
                Assert.Contains("text Title: Out of bubbles", run.Screen());
            }
            using (var run = OpenLevel1())
            {
                Player.Instance.m_combatHistory.AddCombatInfo(1, CombatHistory.ResultType.Lose, 1000);
                // Giving up through Pause, Quit and Ok counts as a loss but brings no offer.
                run.Do("click Pause", "wait 1", "click Quit", "wait 1", "click Ok", "wait 3");
                Assert.Contains("text Title: Out of bubbles", run.Screen());
            }
        }

        [Fact]
        public void RetryWithoutHeartsOffersARecoveredHeartInsteadOfTheStartPopup()
        {
            using var run = OpenLevel1();
            // These four, plus the heart the loss itself takes, leave none.
            for (int i = 0; i < 4; i++)
            {
                HeartManager.Instance.ConsumeHeart();
            }
            ShootLastBubble(run);
            Assert.Equal(0, HeartManager.Instance.GetHeartCount());
            // Retry then gives a free heart in place of the start popup.
            run.Do("click Retry", "wait 1");
            string screen = run.Screen();
            Assert.Contains("You got a free heart!", screen);
            Assert.DoesNotContain("text LevelName: Level 1", screen);
            Assert.Equal(1, HeartManager.Instance.GetHeartCount());
        }

        [Fact]
        public void LostLevelKeepsItsScoreAndTheHistoryIsOnDiskForTheNextRun()
        {
            // GameRun does not delete a folder it is given, so the second run sees the first run's
            // save, and this test deletes the folder at the end.
            string dir = GameRun.NewDataDir();
            int score;
            using (var run = new GameRun(dir))
            {
                run.Do("wait 3", "click Play", "wait 4", "click Level1", "wait 1", "click Play", "wait 5", "click GotIt", "wait 1");
                // The added score keeps the saved score above zero; the range below allows
                // whatever the shot adds.
                GamePlayScene.Instance.scoreManager.AddScore(1234);
                ShootLastBubble(run);
                score = GamePlayScene.Instance.scoreManager.m_score;
                Assert.InRange(score, 1234, 99999);
                Assert.Equal(score, LevelManager.Instance.GetLevelStatus(1).m_lastScore);
                // A loss leaves no PlayWinLevelName behind.
                Assert.False(PlayerPrefs.HasKey("PlayWinLevelName"));
            }
            using (var run = new GameRun(dir))
            {
                // Only boots, so every value checked comes from the save on disk.
                run.Do("wait 3");
                Assert.Equal(CombatHistory.ResultType.Lose, Player.Instance.m_combatHistory.m_combatInfoList.Last().result);
                Assert.Equal(score, LevelManager.Instance.GetLevelStatus(1).m_lastScore);
            }
            System.IO.Directory.Delete(dir, true);
        }

        [Fact]
        public void ThirdWinInARowPastTheNoAdsLevelsShowsTheInterstitials()
        {
            using var run = OpenLevel1();
            // Unlocking level 5 takes the run past the levels without ads.
            LevelManager.Instance.UnLockLevel(5, 0);
            // Two earlier plays and two recorded victories make this win the third in a row.
            Player.Instance.IncreasePlayCount();
            Player.Instance.IncreasePlayCount();
            var history = Player.Instance.m_combatHistory;
            history.AddCombatInfo(1, CombatHistory.ResultType.Victory, 1000);
            history.AddCombatInfo(1, CombatHistory.ResultType.Victory, 1000);
            MeetTarget();
            ShootAt(run, Shooter.GetFirstSlotPosition() + Vector3.up * 4, wait: 10);
            Assert.Contains("text Title: Level complete!", run.Screen());
            Assert.Equal(2, Ads.Count("showGameAd"));
            Assert.True(Ads.NativeShown);
        }

        [Fact]
        public void EveryThirdPauseShowsAGameAd()
        {
            using var run = OpenLevel1();
            LevelManager.Instance.UnLockLevel(5, 0);
            var ads = new System.Collections.Generic.List<int>();
            // Records the running ad count after each of six pause cycles; an ad follows the 3rd
            // and the 6th pause.
            for (int i = 0; i < 6; i++)
            {
                run.Do("click Pause", "wait 1", "click Continue", "wait 1");
                ads.Add(Ads.Count("showGameAd 0"));
            }
            Assert.Equal(new[] { 0, 0, 1, 1, 1, 2 }, ads);
        }

        [Fact]
        public void WinOnARateLevelShowsTheRatePromptAndNoAds()
        {
            using var run = OpenLevel1();
            LevelManager.Instance.UnLockLevel(5, 0);
            // The run is relabelled as level 3, which the rating then records.
            PlaySceneSettings.Instance.m_levelName = 3;
            MeetTarget();
            ShootAt(run, Shooter.GetFirstSlotPosition() + Vector3.up * 4, wait: 10);
            Assert.Contains("Having fun? Rate the game!", run.Screen());
            Assert.Equal(0, Ads.Count("showGameAd"));
            run.Do("click Rate", "wait 1");
            Assert.Equal(1, NativeServices.Get<RatingDialog>().Shown);
            Assert.Equal(3, Player.Instance.GetUserRatedLevel());
        }
    }
}
