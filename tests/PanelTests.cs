/*
 * Tests of the map's side panel: the episode list with its counts, the level grid of one episode,
 * closing the panel, and the page scroll that snaps the episode list to whole pages. The second
 * test also checks that VelocityRecorder reports no swipe when the finger was held still before
 * its last move.
 */
using System.Linq;
using SolneDex;
using SolneDex.Bubble.LevelSceneNS;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class PanelTests
    {
        [Fact]
        public void SidePanelOpensEpisodesThenTheLevelGridAndBack()
        {
            using var run = new GameRun();
            run.Do("wait 3", "click Play", "wait 4", "click Episodes", "wait 1");
            string screen = run.Screen();
            Assert.Contains("button Episode1", screen);
            // A new player's first episode shows 0 of 6 levels and 0 of 18 stars, which is three
            // stars for each of the six levels.
            Assert.Contains("text LevelCount: 0/6", screen);
            Assert.Contains("text StarCount: 0/18", screen);
            // Episode 2 is locked, so clicking it opens no level grid.
            run.Do("click Episode2", "wait 1");
            Assert.DoesNotContain("LevelButton", run.Screen());
            run.Do("click Episode1", "wait 1");
            screen = run.Screen();
            // Episode 1's grid lists only level 1, the one unlocked level.
            Assert.Contains("button LevelButton \"1\"", screen);
            Assert.DoesNotContain("button LevelButton \"2\"", screen);
            // LevelsBack returns to the episode list, and the overlay click closes the whole
            // panel.
            run.Do("click LevelsBack", "wait 1", "click SideOverlay", "wait 1");
            Assert.DoesNotContain("Episode1", run.Screen());
        }

        [Fact]
        public void PageScrollSnapsToTheNearestPageAfterADrag()
        {
            using var run = new GameRun();
            run.Do("wait 3", "click Play", "wait 4", "click Episodes", "wait 1");
            var episodes = Object.FindObjectOfType<EpisodeViewCtrl>();
            var scroll = episodes.GetComponentInChildren<PageScrollRect>();
            Assert.Equal(1, episodes.m_currentSelectedEpisodeName);
            // A 400-pixel drag to the left moves the selection to episode 2.
            run.Do("drag Episode1 -400 0", "wait 2");
            Assert.Equal(2, episodes.m_currentSelectedEpisodeName);
            Vector3 settled = scroll.content.localPosition;
            // A 30-pixel drag is too short to change page, so the content snaps back to the same
            // x.
            run.Do("drag Episode2 30 0", "wait 2");
            Assert.Equal(2, episodes.m_currentSelectedEpisodeName);
            Assert.Equal(settled.x, scroll.content.localPosition.x, 1);
            // After the first page is hidden, UpdatePageList renumbers the remaining pages from 0
            // with no gaps.
            scroll.content.GetChild(0).gameObject.SetActive(false);
            scroll.UpdatePageList();
            Assert.Equal(Enumerable.Range(0, scroll.m_pageViewItemList.Count), scroll.m_pageViewItemList.Select(p => p.m_pageIndex));
            // A swipe after holding still a second counts only its newest move: no swipe.
            var recorder = new VelocityRecorder();
            recorder.StartRecord();
            recorder.AddData(new Vector2(-200, 0), 1f);
            recorder.AddData(new Vector2(-200, 0), 2f);
            recorder.StopRecord();
            Assert.Equal(VelocityRecorder.SwipeType.None, recorder.m_swipeType);
        }
    }
}
