/*
 * Play rule tests built on the helpers imported statically from GamePlayTests. Most tests open
 * level 1, lay out bubbles with Board as (column, row, colour), then call the grid, finder,
 * shooter, combo, collector or progress code directly and check fields or the Screen text. Row 0
 * is the roof row, and lower rows take negative numbers, as the hang test shows.
 */
using System.Collections.Generic;
using System.Linq;
using SolneDex.Bubble;
using SolneDex.Bubble.Play;
using SolneDex.Bubble.Play.Logic;
using SolneDex.Bubble.Widget;
using UnityEngine;
using Xunit;
using static Tests.GamePlayTests;

namespace Tests
{
    /// <summary>
    /// The rules play rests on: the hex grid, the finder's searches, the guide's bounce, the ammo's colours, scores,
    /// combos, stars and the shot count.
    /// </summary>
    public class PlayRuleTests
    {
        const BubbleColor.Color Red = BubbleColor.Color.Red;
        const BubbleColor.Color Blue = BubbleColor.Color.Blue;

        [Fact]
        public void HexPointsConvertToOffsetCellsAndWorldPositionsBothWays()
        {
            using var run = OpenLevel1();
            float cell = Level.m_cellWidth;
            for (int row = -5; row <= 0; row++)
            {
                // Odd rows have one column fewer, because (row & 1) is 1 for odd rows; in two's
                // complement this also holds for negative rows such as -1.
                for (int column = 0; column < GameLevel.COLUMN_COUNT - (row & 1); column++)
                {
                    HexPoint p = Hex(column, row);
                    Assert.Equal(new Vector2Int(column, row).ToString(), GameUtil.HexPointToOffsetPoint(p).ToString());
                    Vector2 world = Level.CubicToWorldPosition(p);
                    // A world position nudged 0.3 of a cell right and 0.2 of a cell down still
                    // maps back to the same cell.
                    Assert.Equal(p, Level.WorldPositionToCubic(world + new Vector2(cell * 0.3f, -cell * 0.2f)));
                    // The six neighbours lie one cell away, around the cell.
                    foreach (HexPoint dir in new[] { HexPoint.East, HexPoint.West, HexPoint.NorthEast, HexPoint.NorthWest, HexPoint.SouthEast, HexPoint.SouthWest })
                    {
                        Assert.Equal(cell, (Level.CubicToWorldPosition(p + dir) - world).magnitude, 3);
                    }
                }
            }
            // An odd row is shifted half a cell right of an even one; a point past the edge keeps to the last column.
            Assert.Equal(cell / 2, Level.CubicToWorldPosition(Hex(0, -1)).x - Level.CubicToWorldPosition(Hex(0, 0)).x, 3);
            // A point one unit right of column 10 maps to the last column, COLUMN_COUNT - 1.
            Assert.Equal(Hex(GameLevel.COLUMN_COUNT - 1, 0), Level.WorldPositionToCubic(Level.CubicToWorldPosition(Hex(10, 0)) + Vector2.right));
        }

        [Fact]
        public void GridRowsOfHeightsThatWrapOntoOneSlotStayApart()
        {
            // Rows far from 0 are used. None of them reads, removes or overwrites the cell at row
            // 0, and SetCell at row 600 returns false.
            var grid = new SolneDex.GridList<string>();
            Assert.True(grid.SetCell(0, 0, "a"));
            Assert.Null(grid.GetCell(0, 500));
            Assert.False(grid.Contain(0, -500));
            Assert.False(grid.RemoveCell(0, 1000));
            Assert.False(grid.SetCell(0, 600, "b"));
            Assert.Equal("a", grid.GetCell(0, 0));
        }

        [Fact]
        public void FinderMatchesLinkedRegularBubblesOfTheColourOnly()
        {
            using var run = OpenLevel1();
            // A red match from (4,-1) collects the linked reds (4,0), (3,0) and (4,-2) along with
            // the start. It does not reach (6,0), which the blue (5,0) cuts off, or the separate
            // (8,-2).
            Board((3, 0, Red), (4, 0, Red), (5, 0, Blue), (6, 0, Red), (4, -1, Red), (4, -2, Red), (3, -2, Blue), (8, -2, Red));
            var finder = CachedMonoBehavior<BubbleFinder>.Instance;
            var found = new List<BubbleEntity>();
            finder.FindMatchBubbles(At(4, -1), Red, found);
            Assert.Equal(new[] { At(4, -1), At(4, 0), At(3, 0), At(4, -2) }.OrderBy(b => b.GetHashCode()), found.OrderBy(b => b.GetHashCode()));
            // (3,0) is two steps from the start, so its match depth is 2.
            Assert.Equal(2, At(3, 0).m_matchDepth);
            // Once (4,0) is pending destroy, the search neither includes it nor passes through it,
            // which leaves (4,-1) and (4,-2).
            At(4, 0).m_isPendingDestroy = true;
            found.Clear();
            finder.FindMatchBubbles(At(4, -1), Red, found);
            Assert.Equal(2, found.Count);
        }

        [Fact]
        public void HangSearchDropsWhatNoLongerLinksToTheRoofRow()
        {
            using var run = OpenLevel1();
            // Each blue column hangs from a red bubble in the roof row. At first nothing is loose,
            // so UpdateHangBubble returns false.
            Board((4, 0, Red), (4, -1, Blue), (4, -2, Blue), (8, 0, Red), (8, -1, Blue));
            var finder = CachedMonoBehavior<BubbleFinder>.Instance;
            Assert.False(finder.UpdateHangBubble());
            At(4, 0).DestroyBubble();
            // After (4,0) is destroyed, (4,-1) and (4,-2) lose their link to the roof and are
            // dropped. Only column 8's two bubbles remain on the board, and the screen shows 2
            // falling.
            Assert.True(finder.UpdateHangBubble());
            Assert.Equal(new[] { new Vector2Int(8, 0).ToString(), new Vector2Int(8, -1).ToString() }, Level.m_bubbleLists.Select(b => b.m_gridSpace.m_offsetPoint.ToString()));
            run.Do("wait 0.1");
            Assert.Contains("falling: 2", run.Screen());
        }

        [Fact]
        public void LongerGuideFollowsOneBounceAtTheMirrorAngle()
        {
            using var run = OpenLevel1();
            Board((5, 0, Red));
            var indicator = CachedMonoBehavior<ShooterIndicator>.Instance;
            Vector3 turret = Shooter.GetFirstSlotPosition();
            // Aiming up and to the left gives a guide with two key points.
            run.Do(Touch(turret + new Vector3(-2, 2)));
            Assert.Equal(2, indicator.keyPoint.Count);
            // The touch is released, and the run waits three seconds before the second aim.
            run.Do("release", "wait 3");
            indicator.m_longerIndicator = true;
            run.Do(Touch(turret + new Vector3(-2, 2)));
            List<Vector2> k = indicator.keyPoint;
            // With the longer guide, a third key point follows one bounce. The bounce sits half a
            // cell radius inside the left edge, and the slope after it is the negative of the
            // slope before it, as at a mirror.
            Assert.Equal(3, k.Count);
            Assert.Equal(Level.m_playArea.xMin + Level.m_bubbleCellRadius * 0.5f, k[1].x, 2);
            Vector2 into = k[1] - k[0], away = k[2] - k[1];
            Assert.Equal(into.y / into.x, -away.y / away.x, 3);
        }

        [Fact]
        public void NewAmmoTakesColoursStillOnTheBoardUntilReset()
        {
            using var run = OpenLevel1();
            Board((4, 0, Blue), (5, 0, Blue));
            // With only blue on the board, four replenished bubbles make a blue current bubble and
            // a queue of 4.
            Shooter.ClearAmmo();
            Shooter.OnDropBubble(ReplenishmentReason.Award, BubbleType.Type.RegularBubble, 4);
            run.Do("wait 1");
            Assert.Equal(Blue, Shooter.m_curBubble.m_bubbleColor);
            Assert.Equal(4, Shooter.GetBubbleQueueCount());
            // After the reset a colour the level does not use, left on the board, is no longer taken.
            var levelColors = Level.m_randomColorManager.m_mappedColorOrder.Take(Level.m_randomColorManager.m_mappedColorCount).ToList();
            Board((4, 0, Enumerable.Range(1, 7).Select(c => (BubbleColor.Color)c).First(c => !levelColors.Contains(c))));
            // The reset follows the board change; new ammo then takes only colours the level uses.
            Shooter.ResetAmmoProbabilityFromUsedColor();
            Shooter.ClearAmmo();
            Shooter.OnDropBubble(ReplenishmentReason.Award, BubbleType.Type.RegularBubble, 1);
            run.Do("wait 1");
            Assert.Contains(Shooter.m_curBubble.m_bubbleColor, levelColors);
        }

        [Fact]
        public void ComboGrowsWithEachMatchingShotAndDoublesItsBonusUntilReset()
        {
            using var run = OpenLevel1();
            var score = GamePlayScene.Instance.scoreManager;
            var combo = CachedMonoBehavior<ComboTracker>.Instance;
            // Three red pairs are separated by blues. Each matching shot raises the combo and
            // doubles the points it adds: 100, then 200 for a total of 300, then 400 for a total
            // of 700.
            Board((1, 0, Red), (2, 0, Red), (3, 0, Blue), (5, 0, Red), (6, 0, Red), (7, 0, Blue), (9, 0, Red), (10, 0, Red));
            ShootAt(run, Level.CubicToWorldPosition(Hex(1, 0)), Red);
            Assert.Equal(1, combo.m_comboCount);
            Assert.Equal(100, score.m_score);
            ShootAt(run, Level.CubicToWorldPosition(Hex(5, 0)), Red);
            Assert.Equal(2, combo.m_comboCount);
            Assert.Equal(300, score.m_score);
            ShootAt(run, Level.CubicToWorldPosition(Hex(9, 0)), Red, 1);
            Assert.Equal(3, combo.m_comboCount);
            Assert.Equal(700, score.m_score);
            Assert.Contains("text ComboCount: 3", run.Screen());
            run.Do("wait 2");
            // A shot that matches nothing ends the run at the next shot.
            ShootAt(run, Level.CubicToWorldPosition(Hex(3, 0)), Red);
            // The count is still 3 after the red shot. The blue shot that follows resets it to 0.
            Assert.Equal(3, combo.m_comboCount);
            ShootAt(run, Level.CubicToWorldPosition(Hex(7, 0)), Blue);
            Assert.Equal(0, combo.m_comboCount);
        }

        [Fact]
        public void BucketsScoreBaseTimesMultiplierAndAddUpCatchesOnOneLabel()
        {
            using var run = OpenLevel1();
            // Bucket3 has a base score of 100. Two bubbles it collects score 200 together and are
            // no longer alive.
            BubbleCollector middle = GameObject.Find("Bucket3").GetComponent<BubbleCollector>();
            Assert.Equal(100, middle.m_baseScore);
            var manager = CachedMonoBehavior<BaseBubbleCollectorManager>.Instance;
            BubbleEntity a = At(0, 0), b = At(1, 0);
            manager.OnCollect(middle, a.m_bubbleGraphic);
            manager.OnCollect(middle, b.m_bubbleGraphic);
            Assert.False(a.m_isAlive);
            Assert.Equal(200, GamePlayScene.Instance.scoreManager.m_score);
            // The two catches share one "+200" label, which is gone a second later.
            Assert.Contains(": +200", run.Screen());
            run.Do("wait 1");
            Assert.DoesNotContain("+200", run.Screen());
        }

        [Fact]
        public void StarsStayReachedWhileShotsLeftMeetTheirThresholds()
        {
            using var run = OpenLevel1();
            UIProgressBar bar = GamePlayScene.Instance.m_guiManager.m_uiProgressBar;
            // starLevel holds the three thresholds. At the start all three stars are reached, and
            // a value of exactly stars[2] still keeps the third star.
            int[] stars = PlaySceneSettings.Instance.levelDefinition.starLevel;
            Assert.Equal(3, bar.GetNumStarReached());
            bar.ProgressValue = stars[2];
            Assert.Equal(3, bar.GetNumStarReached());
            // One below stars[2] drops to 2 stars and turns StarOn3 off. Below stars[0] no star
            // remains, and going back up to stars[1] restores two stars and turns StarOn2 on.
            bar.ProgressValue = stars[2] - 1;
            Assert.Equal(2, bar.GetNumStarReached());
            Assert.Contains("toggle StarOn3 off", run.Screen());
            bar.ProgressValue = stars[0] - 1;
            Assert.Equal(0, bar.GetNumStarReached());
            bar.ProgressValue = stars[1];
            Assert.Equal(2, bar.GetNumStarReached());
            Assert.Contains("toggle StarOn2 on", run.Screen());
        }

        [Fact]
        public void ShotsLeftCountQueueAndSlotsButNotBoostersAndEachBlockStopsShooting()
        {
            using var run = OpenLevel1();
            int shots = Shooter.GetBubbleQueueCount();
            // Loading a fire booster replaces the current bubble without changing the shot count.
            Shooter.LoadBoosterBubble(BubbleType.Type.FireBubble);
            Assert.Equal(BubbleType.Type.FireBubble, Shooter.m_curBubble.m_bubbleType);
            Assert.Equal(shots, Shooter.GetBubbleQueueCount());
            ShootLogic logic = CachedMonoBehavior<LogicManager>.Instance.m_shootLogic;
            foreach (var reason in new[] { ShootLogic.BlockReasonType.Start, ShootLogic.BlockReasonType.Win, ShootLogic.BlockReasonType.Lose })
            {
                // Each block reason on its own stops Shoot, and unblocking it lifts that block.
                logic.Block(reason);
                Assert.False(Shooter.Shoot(Vector2.up));
                logic.UnBlock(reason);
            }
            Assert.True(logic.CanShoot);
            // Once no block remains, the shot succeeds, the count is still unchanged, and the
            // history holds only the fire bubble.
            Assert.True(Shooter.Shoot(Vector2.up));
            Assert.Equal(shots, Shooter.GetBubbleQueueCount());
            Assert.Equal(BubbleType.Type.FireBubble, Level.m_gameContext.m_shootHistory.Single());
        }
    }
}
