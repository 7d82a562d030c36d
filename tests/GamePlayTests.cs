/*
 * Tests level play, driven by GameRun commands and direct calls into the game's singletons. The
 * helpers at the top open level 1, turn world points into touch commands through the main camera,
 * find a bubble by its offset cell, replace the board, and shoot. The tests then read either the
 * screen dump or fields of GameLevel, the shooter, the scroll and the logic managers. Most helpers
 * read GamePlayScene.Instance or CachedMonoBehavior instances, so they work only after OpenLevel1
 * has loaded the gameplay scene.
 */
using System.Linq;
using Fabric;
using SolneDex.Bubble;
using SolneDex.Bubble.Play;
using SolneDex.Bubble.Play.Logic;
using UnityEngine;
using UnityEngine.Native;
using Xunit;

namespace Tests
{
    /// <summary>
    /// A level played from the Start popup's Play: the board from the level's data, aiming, shooting, swapping,
    /// matches, drops, and the end of the level.
    /// </summary>
    public class GamePlayTests
    {
        /// <summary>Level 1 opened from the map, its tutorial closed unless asked to stay.</summary>
        internal static GameRun OpenLevel1(bool closeTutorial = true)
        {
            var run = new GameRun();
            // The waits cover boot, the map, the start popup and the gameplay load, in that order.
            run.Do("wait 3", "click Play", "wait 4", "click Level1", "wait 1", "click Play", "wait 5");
            if (closeTutorial)
            {
                // GotIt closes the tutorial popup. Tests that check the tutorial pass false and
                // close it themselves.
                run.Do("click GotIt", "wait 1");
            }
            return run;
        }

        /// <summary>
        /// Read on each call rather than stored, so it follows whatever instance the current scene
        /// holds.
        /// </summary>
        internal static GameLevel Level { get { return CachedMonoBehavior<GameLevel>.Instance; } }
        internal static BubbleShooterManager Shooter { get { return GamePlayScene.Instance.bubbleShooter; } }

        internal static HexPoint Hex(int column, int row)
        {
            return GameUtil.OffsetPointToHexPoint(column, row);
        }

        /// <summary>The touch command at a point of the game world.</summary>
        internal static string Touch(Vector3 world, string command = "touch")
        {
            // WorldToScreenPoint gives pixel coordinates. They are rounded because the command
            // takes whole numbers.
            Vector3 p = GamePlayScene.Instance.mainCamera.WorldToScreenPoint(world);
            return command + " " + Mathf.RoundToInt(p.x) + " " + Mathf.RoundToInt(p.y);
        }

        internal static BubbleEntity At(int column, int row)
        {
            // Skips bubbles with no grid space and returns null for an empty cell; tests use null
            // to check that a cell was cleared.
            return Level.m_bubbleLists.FirstOrDefault(b => b.m_gridSpace != null && b.m_gridSpace.m_offsetPoint.x == column && b.m_gridSpace.m_offsetPoint.y == row);
        }

        /// <summary>
        /// Replaces the board with the given bubbles (column, row, colour) and sets the target up again for it.
        /// </summary>
        internal static void Board(params (int column, int row, BubbleColor.Color color)[] bubbles)
        {
            // The old board is cleared first. SetupTarget runs after spawning so the target
            // reflects only the new bubbles.
            Level.DestroyAllBubbles();
            foreach (var b in bubbles)
            {
                CachedMonoBehavior<BubbleManager>.Instance.SpawnVisibleBubbleAtGrid(Hex(b.column, b.row), BubbleType.Type.RegularBubble, b.color, BubbleAttrFlagType.None);
            }
            GamePlayScene.Instance.m_gameMode.m_gameTarget.SetupTarget();
        }

        /// <summary>
        /// Shoots the bubble on the turret, recoloured, toward a point (pressed halfway there, below the top bar), and
        /// lets the board settle.
        /// </summary>
        internal static void ShootAt(GameRun run, Vector3 world, BubbleColor.Color color = BubbleColor.Color.None, float wait = 3)
        {
            // None keeps the bubble's own colour.
            if (color != BubbleColor.Color.None)
            {
                Shooter.m_curBubble.ChangeColor(color, false);
            }
            // The touch sits halfway along the line from the turret to the target, so the aim
            // direction is unchanged. For example, with the turret at (0,0) and a target at
            // (-3,2.9), the touch is at (-1.5,1.45).
            run.Do(Touch(Vector3.Lerp(Shooter.GetFirstSlotPosition(), world, 0.5f)), "release", "wait " + wait);
        }

        [Fact]
        public void LevelOpensFromItsDataWithTutorialMusicAndStartEvents()
        {
            using var run = OpenLevel1(false);
            string screen = run.Screen();
            Assert.Contains("text Title: Tutorial 1", screen);
            var def = PlaySceneSettings.Instance.levelDefinition;
            var colors = Level.m_randomColorManager;
            // Every bubble in the level data must appear on the board, attached, in its colour as
            // mapped by the random colour manager.
            Assert.Equal(def.bubbleList.Length, Level.m_bubbleLists.Count);
            foreach (var b in def.bubbleList)
            {
                BubbleEntity bubble = At(b.pos.x, b.pos.y);
                Assert.Equal(colors.GetMappedColor(b.color), bubble.m_bubbleColor);
                Assert.True(bubble.IsAttachedAndVisible);
            }
            Assert.Contains("row -1 y 878: 0 ", screen);
            Assert.Contains("text ShotsLeft: " + def.queue, screen);
            Assert.Contains("text TargetCount: 0/" + def.targetCount, screen);
            Assert.Contains("toggle StarOn3 on", screen);
            // The ammo sits at (320,133), the same point the aim guide starts from below.
            Assert.Matches("ammo: \\w+ at \\(320,133\\), next \\w+ at", screen);
            var music = (SwitchComponent)GetFabricManager.Instance().GetComponentByName("Audio_Music");
            Assert.Equal("Music_GamePlay", music._selectedComponent.name);
            Assert.Contains("level_start", NativeServices.Get<Analytics>().Events);
            // The first start counts one play; the replay test expects two.
            Assert.Equal(1, Player.Instance.GetPlayCount());
            run.Do("click GotIt", "wait 1");
            Assert.DoesNotContain("Tutorial 1", run.Screen());
        }

        [Fact]
        public void TouchAimsWithGuideAndReleaseShootsOnceAtATime()
        {
            using var run = OpenLevel1();
            Vector3 turret = Shooter.GetFirstSlotPosition();
            // The offset (-1,4) gives atan2(4,-1) ≈ 104°. The move to (1,4) gives ≈ 76°, the
            // mirror angle.
            run.Do(Touch(turret + new Vector3(-1, 4)));
            string screen = run.Screen();
            Assert.Matches("aim: turret at 104 degrees, guide \\(320,133\\) -> \\(\\d+,\\d+\\), ends near cell", screen);
            Assert.True(CachedMonoBehavior<ShooterIndicator>.Instance.GetComponentInChildren<KingShooterIndicatorDrawer>().m_isDraw);
            run.Do(Touch(turret + new Vector3(1, 4), "move"));
            Assert.Contains("aim: turret at 76 degrees", run.Screen());
            // After 0.1 s one bubble is in flight and the count has dropped to 21. The second
            // touch, made while that bubble flies, changes neither the count nor the history.
            run.Do("release", "wait 0.1");
            Assert.Single(Level.m_gameContext.m_shootingBubbleList);
            Assert.Contains("text ShotsLeft: 21", run.Screen());
            run.Do(Touch(turret + new Vector3(0, 4)), "release", "wait 0.1");
            Assert.Contains("text ShotsLeft: 21", run.Screen());
            Assert.Single(Level.m_gameContext.m_shootHistory);
        }

        [Fact]
        public void ShotBouncesOffSideWallAndSnapsIntoTheRoofRow()
        {
            using var run = OpenLevel1();
            // One blue bubble on the roof, so the red shot is the only red bubble on the board.
            Board((5, 0, BubbleColor.Color.Blue));
            // Aimed up and to the left, off the left wall, into the roof on the right.
            ShootAt(run, Shooter.GetFirstSlotPosition() + new Vector3(-3, 2.9f), BubbleColor.Color.Red);
            Vector2Int cell = Level.m_bubbleLists.Single(b => b.m_bubbleColor == BubbleColor.Color.Red).m_gridSpace.m_offsetPoint;
            Assert.Equal(0, cell.y);
            // Row 0 is the roof row; columns 6 to 10 lie right of the blue bubble, where the
            // bounce sends the shot.
            Assert.InRange(cell.x, 6, 10);
        }

        [Fact]
        public void TappingTheNextBubbleSwapsTheAmmo()
        {
            using var run = OpenLevel1();
            // Sorted by m_order so that index 0 is the loaded slot and index 1 the next one.
            BaseAmmoSlot[] slots = Shooter.GetComponentsInChildren<BaseAmmoSlot>().OrderBy(s => s.m_order).ToArray();
            BubbleEntity first = slots[0].m_bubble, second = slots[1].m_bubble;
            // A tap on the next slot swaps the two bubbles and records no shot.
            run.Do(Touch(slots[1].m_position), "release", "wait 0.5");
            Assert.Same(second, slots[0].m_bubble);
            Assert.Same(first, slots[1].m_bubble);
            Assert.Empty(Level.m_gameContext.m_shootHistory);
        }

        [Fact]
        public void MatchPopsAndWhatNoLongerHangsFallsIntoBucketsForPoints()
        {
            using var run = OpenLevel1();
            var blue = BubbleColor.Color.Blue;
            var red = BubbleColor.Color.Red;
            // Two blues hang from the roof. The reds at (4,-1) and (4,-2) hang below them, and the
            // blue at (5,-2) hangs beside the lower red.
            Board((4, 0, blue), (5, 0, blue), (4, -1, red), (4, -2, red), (5, -2, blue));
            int shots = Shooter.GetBubbleQueueCount();
            // A red landing by the two reds pops them. After only 1 s the loose blue is still
            // falling.
            ShootAt(run, Level.CubicToWorldPosition(Hex(4, -2)), red, 1);
            Assert.Null(At(4, -1));
            Assert.Null(At(4, -2));
            Assert.Null(At(5, -2));
            Assert.Contains("falling: 1", run.Screen());
            run.Do("wait 3");
                        var score = GamePlayScene.Instance.scoreManager.m_score;
            Assert.Equal(1, CachedMonoBehavior<ComboTracker>.Instance.m_comboCount);
            // The combo bonus (100) and one bucket's points.
            Assert.InRange(score - 100, 20, 100);
            Assert.Contains("text ScoreText: " + score, run.Screen());
            // Only the two roof blues remain, and one shot was spent.
            Assert.Equal(2, Level.m_bubbleLists.Count);
            Assert.Equal(shots - 1, Shooter.GetBubbleQueueCount());
        }

        [Fact]
        public void TallBoardScrollsItsBottomRowToTheLimitAndBackDownAsItClears()
        {
            using var run = OpenLevel1();
            LevelScroll scroll = GamePlayScene.Instance.m_levelScroll;
            // A single column, 14 bubbles deep, from row 0 down to row -13.
            Board(Enumerable.Range(0, 14).Select(i => (5, -i, BubbleColor.Color.Blue)).ToArray());
            run.Do("wait 3");
            // The precision argument compares to two decimal places. The tall board scrolls until
            // its bottom row reaches the limit, which pushes the roof row out of view.
            Assert.Equal(0, scroll.m_distanceToBottom, 2);
            Assert.False(At(5, 0).IsAttachedAndVisible);
            // Removing rows -13 to -6 leaves rows 0 to -5, short enough for the board to scroll
            // back down.
            for (int row = -13; row <= -6; row++)
            {
                At(5, row).DestroyBubble();
            }
            run.Do("wait 3");
            Assert.Equal(scroll.m_roofLimitedHeight, Level.RoofBubbleHeightWorld, 2);
            Assert.True(At(5, 0).IsAttachedAndVisible);
        }

        [Fact]
        public void MetTargetStartsTheWinAndTheLastShotTheLose()
        {
            using (var run = OpenLevel1())
            {
                BaseGameTarget target = GamePlayScene.Instance.m_gameMode.m_gameTarget;
                // Collects the target directly, with nothing popped. The shot straight up then
                // ends the turn, and the win begins.
                while (!target.IsComplete)
                {
                    target.OnCollectTarget();
                }
                ShootAt(run, Shooter.GetFirstSlotPosition() + Vector3.up * 4);
                Assert.Equal(GameResultType.Win, CachedMonoBehavior<GameState>.Instance.m_resultType);
                Assert.True(CachedMonoBehavior<LogicManager>.Instance.m_winLogic.IsRunning);
            }
            using (var run = OpenLevel1())
            {
                // Leaves exactly one bubble. The award is given a second to arrive before the shot
                // that uses it up.
                Shooter.ClearAmmo();
                Shooter.OnDropBubble(ReplenishmentReason.Award, BubbleType.Type.RegularBubble, 1);
                run.Do("wait 1");
                ShootAt(run, Shooter.GetFirstSlotPosition() + Vector3.up * 4);
                Assert.Equal(0, Shooter.GetBubbleQueueCount());
                // With the target unmet, the empty queue starts only the lose logic.
                Assert.True(CachedMonoBehavior<LogicManager>.Instance.m_loseLogic.IsRunning);
                Assert.False(CachedMonoBehavior<LogicManager>.Instance.m_winLogic.IsRunning);
            }
        }
    }
}
