/*
 * Checks game rules inside a running game. It covers the order of a scene's setup and unload
 * hooks, and a load requested mid-transition being dropped. It covers the event bus calling
 * regular handlers before post handlers and deferring a publish to a later frame. It also covers
 * the no-ad and rate-prompt thresholds, and how combat history keeps entries and counts streaks.
 * Tests needing the game open a GameRun in a using declaration and advance it with text commands
 * such as waits.
 */
using System.Collections;
using System.Collections.Generic;
using SolneDex;
using SolneDex.Bubble;
using SolneDex.Bubble.Level;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class RuleTests
    {
        /// <summary>A scene that records the hooks SceneManager runs on it.</summary>
        public class RecordingScene : BaseScene
        {
            /// <summary>
            /// Static so the test can read the log without a reference to the scene; it outlives
            /// each test, so tests clear it before recording.
            /// </summary>
            public static List<string> s_calls = new List<string>();
            public override SceneInfo.Type SceneType { get { return SceneInfo.Type.Level; } }
            public override IEnumerator SetupSceneAsync(SceneSettings settings)
            {
                // Logs whether settings arrived and whether an active object named "Loading"
                // exists at that moment, so the test can see the loading screen is up during
                // setup.
                s_calls.Add("setup " + (settings == null ? "null" : "settings") + " loading " + LoadingShown());
                yield return null;
            }
            public override void OnFinishSetupScene(SceneSettings settings) { s_calls.Add("finish setup"); }
            public override IEnumerator UnLoadSceneAsync() { s_calls.Add("unload"); yield break; }
            public override void OnFinishUnLoadScene() { s_calls.Add("finish unload"); }
            static bool LoadingShown() { return GameObject.Find("Loading") != null; }
        }

        [Fact]
        public void SceneManagerRunsHooksInOrderAndIgnoresCallsDuringChange()
        {
            using var run = new GameRun();
            run.Do("wait 3");
            int builds = 0;
            RecordingScene.s_calls.Clear();
            // Counting builds lets the test prove that the second request below built nothing.
            Engine.RegisterScene("Level", () => { builds++; new GameObject("Recording").AddComponent<RecordingScene>(); });
            var sm = CachedMonoBehavior<SolneDex.Bubble.SceneManager>.Instance;
            var settings = new LevelSceneSettings();
            sm.LoadScene(SceneInfo.Type.Level, settings, 0.1f);
            // Sent while the Level transition is still running; the asserts expect it dropped: one
            // build, no GamePlay hooks, and no transition left after the wait.
            sm.LoadScene(SceneInfo.Type.GamePlay, null);
            run.Do("wait 2");
            Assert.Equal(1, builds);
            Assert.Equal(new[] { "setup settings loading True", "finish setup" }, RecordingScene.s_calls);
            Assert.False(sm.IsInSceneTransition);
            Assert.Null(GameObject.Find("Loading"));

            RecordingScene.s_calls.Clear();
            // Leaving for the main menu runs both unload hooks, destroys the recording scene and
            // leaves a MenuScene in its place.
            sm.LoadScene(SceneInfo.Type.MainMenu, null);
            run.Do("wait 3");
            Assert.Equal(new[] { "unload", "finish unload" }, RecordingScene.s_calls);
            Assert.Null(Object.FindObjectOfType<RecordingScene>());
            Assert.NotNull(Object.FindObjectOfType<MenuScene>());
        }

        class Ping { public int m_value; }

        [Fact]
        public void EventBusDeliversToSubscribersAndPostsNextFrame()
        {
            using var run = new GameRun();
            var got = new List<string>();
            System.Action<Ping> now = p => got.Add("now " + p.m_value);
            System.Action<Ping> after = p => got.Add("after " + p.m_value);
            // Subscribed first, yet the expected order puts the regular handler ahead of it.
            CurrentEventManager.SubscribePost(after);
            CurrentEventManager.Subscribe(now);
            CurrentEventManager.Publish(new Ping { m_value = 1 });
            Assert.Equal(new[] { "now 1", "after 1" }, got);
            // With true as the second argument delivery is held back, so the count stays at 2
            // until the wait lets a frame pass.
            CurrentEventManager.GetInstance().Publish(new Ping { m_value = 2 }, true);
            Assert.Equal(2, got.Count);
            run.Do("wait 0.1");
            Assert.Equal(new[] { "now 1", "after 1", "now 2", "after 2" }, got);
            CurrentEventManager.Unsubscribe(now);
            CurrentEventManager.Unsubscribe(after);
            CurrentEventManager.Publish<Ping>();
            Assert.Equal(4, got.Count);
        }

        [Fact]
        public void NoAdsUpToLevelThreeAndRatePromptSchedule()
        {
            using var run = new GameRun();
            run.Do("wait 3");
            var lm = Singleton<LevelManager>.Instance;
            var player = Player.Instance;
            // Unlocking up to level 3 keeps no-ad mode; unlocking level 4 ends it.
            lm.UnLockLevel(3, 0);
            Assert.True(player.IsNoAdMode());
            lm.UnLockLevel(4, 0);
            Assert.False(player.IsNoAdMode());

            // Before any rating the prompt is expected at 3 and 9 but not at 2 or 10.
            Assert.False(player.IsNeedShowRatePopupLevel(2));
            Assert.True(player.IsNeedShowRatePopupLevel(3));
            Assert.True(player.IsNeedShowRatePopupLevel(9));
            Assert.False(player.IsNeedShowRatePopupLevel(10));
            // Recording 4 after 5 leaves 5 as the rated level; from then on level 6 gets no prompt
            // but 15 does.
            player.RecordUserRatedLevel(5);
            player.RecordUserRatedLevel(4);
            Assert.Equal(5, player.GetUserRatedLevel());
            Assert.False(player.IsNeedShowRatePopupLevel(6));
            Assert.True(player.IsNeedShowRatePopupLevel(15));
            Assert.Equal(9, player.GetPlayFreeVideoMaxCountByRate());
        }

        [Fact]
        public void CombatHistoryStreaksKeepTheLastEight()
        {
            var h = new CombatHistory();
            h.AddCombatInfo(1, CombatHistory.ResultType.Victory, 1);
            // Eight alternating Lose and Surrent entries push out the first Victory, so the list
            // holds eight and starts at level 2.
            for (int i = 0; i < 8; i++)
            {
                h.AddCombatInfo(2, i % 2 == 0 ? CombatHistory.ResultType.Lose : CombatHistory.ResultType.Surrent, 1);
            }
            Assert.Equal(8, h.m_combatInfoList.Count);
            Assert.Equal(2, h.m_combatInfoList[0].levelName);
            // Counting Lose while passing over Surrent reaches four Lose entries back from the
            // newest: asking for 3 yields 3, four holds and five fails. Without Surrent allowed,
            // the newest entry is a Surrent and the count is 0.
            Assert.Equal(3, h.GetContinueResult(CombatHistory.ResultType.Lose, 3, CombatHistory.ResultType.Surrent));
            Assert.Equal(0, h.GetContinueResult(CombatHistory.ResultType.Lose));
            Assert.True(h.HasContinueResult(CombatHistory.ResultType.Lose, 4, CombatHistory.ResultType.Surrent));
            Assert.False(h.HasContinueResult(CombatHistory.ResultType.Lose, 5, CombatHistory.ResultType.Surrent));
            // One trailing Victory: a streak of 2 fails while 0 holds.
            h.AddCombatInfo(3, CombatHistory.ResultType.Victory, 1);
            Assert.False(h.HasContinueResult(CombatHistory.ResultType.Victory, 2));
            Assert.True(h.HasContinueResult(CombatHistory.ResultType.Victory, 0));
        }
    }
}
