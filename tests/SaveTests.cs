/*
 * Sets music mute, a video counter, combat history, inventory and level progress in one run. It
 * then opens a second run on the same data directory and expects them all back. It ends by
 * checking that a cut-off history file loads as an empty history.
 */
using SolneDex.Bubble;
using SolneDex.Bubble.Audio;
using SolneDex.Bubble.Level;
using UnityEngine.Native;
using Xunit;

namespace Tests
{
    public class SaveTests
    {
        [Fact]
        public void RestartWithSameDataKeepsWhatWasSaved()
        {
            string dir = GameRun.NewDataDir();
            // The first run is disposed before the second opens the same directory.
            using (var first = new GameRun(dir))
            {
                first.Do("wait 3");
                AudioManager.Instance.SetMusicMute(true);
                Singleton<GameDataManager>.Instance.SetInt("RecordPlayVideoCount", 4);
                Player.Instance.m_combatHistory.AddCombatInfo(1, CombatHistory.ResultType.Victory, 30);
                Player.Instance.m_inventory.AddItem(GameItem.Type.FireBubble, 2);
                Singleton<LevelManager>.Instance.UnLockLevel(4, 0);
            }
            using var second = new GameRun(dir);
            second.Do("wait 3");
            Assert.True(AudioManager.Instance.IsPrefsMusicMute());
            Assert.Equal(4, Player.Instance.GetContinuePlayVideoCount());
            Assert.Single(Player.Instance.m_combatHistory.m_combatInfoList);
            Assert.Equal(2, Player.Instance.m_inventory.GetItemCount(GameItem.Type.FireBubble));
            Assert.Equal(4, Singleton<LevelManager>.Instance.m_lastUnlockLevelName);
            // Level 4 unlocked ends no-ad mode, so the restored run is expected to show the
            // banner.
            Assert.True(NativeServices.Get<AdNetwork>().BannerShown);
            // A cut-off history file reads as no history.
            var history = Player.Instance.m_combatHistory;
            System.IO.File.WriteAllText(history.GetFileFullPath(), "{\"_combatInfoList\": [");
            history.OnInit();
            Assert.Empty(history.m_combatInfoList);
            // Reached only when every assert above passes.
            System.IO.Directory.Delete(dir, true);
        }
    }
}
