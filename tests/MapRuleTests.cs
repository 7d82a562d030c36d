/*
 * Tests of the level, heart and popup rules. Each test starts a fresh GameRun and waits three
 * seconds before it reads the singletons. The level test records wins and losses and checks which
 * results change the best score, stars, pass count and unlock state. The heart test shortens the
 * refill period and steps time forward to watch refills. The popup test pushes two popups and
 * closes them with the back key.
 */
using SolneDex.Bubble;
using SolneDex.Bubble.Heart;
using SolneDex.Bubble.Level;
using SolneDex.UI;
using Xunit;

namespace Tests
{
    public class MapRuleTests
    {
        [Fact]
        public void LevelManagerUnlocksAndCountsOnlyWinsAsPasses()
        {
            using var run = new GameRun();
            run.Do("wait 3");
            var lm = Singleton<LevelManager>.Instance;
            // A new player starts with only level 1 unlocked, so the second episode is still
            // locked.
            Assert.Equal(1, lm.m_lastUnlockLevelName);
            Assert.False(lm.GetEpisodeInfo(2).m_episodeStatus.m_isUnlock);
            // Level 1 gets three results. The loss counts as a play, and the best score 400 and 2
            // stars come from the first win, because the later win (300 points, 1 star) is lower.
            // The play count is 3 because every result counts.
            lm.UpdateLevelStatus(1, GameResultType.Lost, 900, 3);
            lm.UpdateLevelStatus(1, GameResultType.Win, 400, 2);
            lm.UpdateLevelStatus(1, GameResultType.Win, 300, 1);
            LevelItemStatus s = lm.GetLevelStatus(1);
            Assert.Equal(400, s.m_highestScore);
            Assert.Equal(2, s.m_highestStars);
            Assert.Equal(3, s.m_playCount);
            lm.UnLockLevel(2, 0);
            // Level 2 is unlocked and then lost. Episode 1 therefore sums 2 stars, counts 1 pass
            // (only level 1 was won) and 2 unlocked levels, and not all of its levels are
            // unlocked.
            lm.UpdateLevelStatus(2, GameResultType.Lost, 100, 0);
            EpisodeStatus e = lm.GetEpisodeInfo(1).m_episodeStatus;
            Assert.Equal(2, e.m_starCount);
            Assert.Equal(1, e.m_passLevelCount);
            Assert.Equal(2, e.m_unlockedLevelCount);
            Assert.False(e.m_isAllLevelUnlocked);
            lm.UnLockEpisode(2, 0, 0);
            // Once episode 2 is open, unlocking level 7 moves the last-unlocked marker to 7. Level
            // 18 has no info, so the lookup returns null.
            lm.UnLockLevel(7, 0);
            Assert.Equal(7, lm.m_lastUnlockLevelName);
            Assert.Null(lm.GetlevelInfo(18));
        }

        [Fact]
        public void HeartsRefillOneAtATimeUpToTheMaximum()
        {
            using var run = new GameRun();
            run.Do("wait 3");
            var hearts = HeartManager.Instance;
            // The refill period drops to 2 seconds, so refills happen within a short wait.
            Host.Build.Set(hearts, "m_recoverSeconds", 2f);
            // Two hearts are spent from a full five, leaving 3 with 2 seconds left on the timer.
            // After 2.1 s one heart returns; after 2 s more the count is back at five and the
            // timer reads zero.
            hearts.ConsumeHeart();
            hearts.ConsumeHeart();
            Assert.Equal(3, hearts.GetHeartCount());
            Assert.Equal(2f, hearts.GetRemainTime(), 1);
            run.Do("wait 2.1");
            Assert.Equal(4, hearts.GetHeartCount());
            run.Do("wait 2");
            Assert.Equal(5, hearts.GetHeartCount());
            Assert.Equal(0f, hearts.GetRemainTime());
            run.Do("wait 3");
            Assert.Equal(5, hearts.GetHeartCount());
            // Adding through the limited call never raises the count past the full five.
            hearts.AddHeartIsLimit(3);
            Assert.Equal(5, hearts.GetHeartCount());
        }

        [Fact]
        public void PopupStackClosesTopFirstOnBackKey()
        {
            using var run = new GameRun();
            run.Do("wait 3");
            var ui = UIManager.Instance;
            UIPopup setting = ui.PushPopup(UIPopupNameType.Setting);
            UIPopup hint = ui.PushPopup(UIPopupNameType.NoneLifeHint);
            run.Do("wait 1");
            // ShowPopup on the Setting popup, which is already open, returns the same instance.
            // The back-key order below shows that it also puts Setting above the hint.
            Assert.Same(setting, ui.ShowPopup(UIPopupNameType.Setting));
            // Each back key closes only the top popup, so the hint stays open after the first
            // press.
            Assert.True(ui.BackKeyPressed());
            run.Do("wait 1");
            Assert.False(setting.gameObject.activeSelf);
            Assert.True(hint.gameObject.activeSelf);
            Assert.True(ui.BackKeyPressed());
            run.Do("wait 1");
            Assert.False(hint.gameObject.activeSelf);
            // With no popup left, the back key is not handled and returns false.
            Assert.False(ui.BackKeyPressed());
        }
    }
}
