/*
 * Opens real levels and lays out boards by hand with the Board, Hex, At and ShootAt helpers from
 * GamePlayTests. It fires a shot and checks which bubbles remain, the target counter, the shooter
 * queue and the inventory. Most tests share one setup: a blue roof over row 0 and a red pair in
 * row -1, popped by a red shot, with the bubble under test at column 5 beside the pair. Level 1
 * comes from OpenLevel1, while the special-level and booster tests open levels 13 and 15 to 17
 * through OpenLevel.
 */
using System.Linq;
using SolneDex.Bubble;
using SolneDex.Bubble.Level;
using SolneDex.Bubble.Play;
using UnityEngine;
using Xunit;
using static Tests.GamePlayTests;

namespace Tests
{
    /// <summary>
    /// The special bubbles when a shot or a match reaches them, the target kinds of the special levels, and the
    /// boosters in game and before it.
    /// </summary>
    public class SpecialTests
    {
        const BubbleColor.Color Red = BubbleColor.Color.Red;
        const BubbleColor.Color Blue = BubbleColor.Color.Blue;
        const BubbleColor.Color Green = BubbleColor.Color.Green;

        /// <summary>
        /// Colour and attribute default to None; the result is null when the spawn is refused,
        /// which the animal test relies on.
        /// </summary>
        static BubbleEntity Put(BubbleType.Type type, int column, int row, BubbleColor.Color color = BubbleColor.Color.None, BubbleAttrFlagType attr = BubbleAttrFlagType.None)
        {
            return CachedMonoBehavior<BubbleManager>.Instance.SpawnVisibleBubbleAtGrid(Hex(column, row), type, color, attr);
        }

        /// <summary>Level N opened from the map, every episode unlocked; items can be given before.</summary>
        static GameRun OpenLevel(int level, System.Action before = null)
        {
            var run = new GameRun();
            run.Do("wait 3");
            // Unlocking these episodes and the level makes the level button reachable from the
            // map.
            LevelManager.Instance.UnLockEpisode(2, 0, 0);
            LevelManager.Instance.UnLockEpisode(3, 0, 0);
            LevelManager.Instance.UnLockLevel(level, 0);
            run.Do("click Play", "wait 4");
            // The items the levels unlock, one popup each.
            while (run.Screen().Contains("button Continue"))
            {
                // Clicked until no Continue button is left, so the map is usable however many
                // popups appeared.
                run.Do("click Continue", "wait 1");
            }
            // Runs after the map is up and before the level opens, so items given here appear on
            // the level's booster panel.
            before?.Invoke();
            run.Do("click Level" + level, "wait 1", "click Play", "wait 6");
            // A tutorial popup may show on opening; it is dismissed only when present.
            if (run.Screen().Contains("GotIt"))
            {
                run.Do("click GotIt", "wait 1");
            }
            return run;
        }

        /// <summary>A roof of blue and a red pair at columns 3 and 4 of row -1, which a red shot from the left pops.</summary>
        static void RedPairUnderBlueRoof()
        {
            // Eleven blue bubbles fill row 0 at columns 0 to 10, which is why later counts start
            // from 11.
            Board(Enumerable.Range(0, 11).Select(x => (x, 0, Blue)).Concat(new[] { (3, -1, Red), (4, -1, Red) }).ToArray());
        }

        static void PopRedPair(GameRun run, float wait = 3)
        {
            // The default wait of 3 lets effects settle; tests watching a flight part-way pass
            // less, the award test more.
            ShootAt(run, Level.CubicToWorldPosition(Hex(3, -1)), Red, wait);
        }

        [Fact]
        public void LightningBesideAMatchClearsItsRow()
        {
            using var run = OpenLevel1();
            RedPairUnderBlueRoof();
            Put(BubbleType.Type.LightBubble, 5, -1, Green);
            Put(BubbleType.Type.RegularBubble, 8, -1, Green);
            PopRedPair(run);
            Assert.Null(At(5, -1));
            Assert.Null(At(8, -1));
            // The lightning at (5,-1) sits beside the pair, so row -1 is cleared out to column 8
            // while all 11 roof bubbles stay.
            Assert.Equal(11, Level.m_bubbleLists.Count(b => b.m_gridSpace != null && b.m_gridSpace.m_offsetPoint.y == 0));
        }

        [Fact]
        public void BombBesideAMatchBlowsUpWhatIsWithinTwoCells()
        {
            using var run = OpenLevel1();
            RedPairUnderBlueRoof();
            Put(BubbleType.Type.BombBubble, 5, -1);
            Put(BubbleType.Type.RegularBubble, 7, -1, Green);
            Put(BubbleType.Type.RegularBubble, 9, -1, Green);
            PopRedPair(run);
            // Column 7 is two cells from the bomb and goes, as does roof cell (6,0); column 9 and
            // roof cell (10,0) lie farther and stay.
            Assert.Null(At(5, -1));
            Assert.Null(At(7, -1));
            Assert.Null(At(6, 0));
            Assert.NotNull(At(9, -1));
            Assert.NotNull(At(10, 0));
        }

        [Fact]
        public void SpecialCaughtInAnotherSpecialsBlastFiresOnceAndItsEffectEnds()
        {
            using var run = OpenLevel1();
            RedPairUnderBlueRoof();
            // Frees roof cell (5,0) for the lightning so the bomb's blast reaches it; afterwards
            // no effect object is expected under the effect root.
            Level.m_bubbleLists.First(b => b.m_gridSpace.m_offsetPoint.x == 5 && b.m_gridSpace.m_offsetPoint.y == 0).DestroyBubble();
            Put(BubbleType.Type.LightBubble, 5, 0);
            Put(BubbleType.Type.BombBubble, 5, -1);
            PopRedPair(run);
            Assert.Equal(0, GamePlayScene.Instance.m_gameEnv.m_effectRootTr.childCount);
            Assert.Null(At(5, 0));
        }

        [Fact]
        public void AwardBesideAMatchFliesThreeBubblesToTheShooter()
        {
            using var run = OpenLevel1();
            RedPairUnderBlueRoof();
            Put(BubbleType.Type.Award3Bubble, 5, -1);
            int shots = Shooter.GetBubbleQueueCount();
            PopRedPair(run, 6);
            Assert.Null(At(5, -1));
            // One queued shot is spent on the pair and the award adds three: with 20 queued
            // before, 22 are expected.
            Assert.Equal(shots - 1 + 3, Shooter.GetBubbleQueueCount());
        }

        [Fact]
        public void ColourRemoverBesideAMatchDartsEveryShownBubbleOfItsColour()
        {
            using var run = OpenLevel1();
            RedPairUnderBlueRoof();
            Put(BubbleType.Type.ColorRemoverBubble, 5, -1, Green);
            Put(BubbleType.Type.RegularBubble, 8, -1, Green);
            Put(BubbleType.Type.RegularBubble, 9, -1, Green);
            PopRedPair(run);
            // The pair, the colour remover and both greens go, leaving just the 11 roof bubbles.
            Assert.DoesNotContain(Level.m_bubbleLists, b => b.m_bubbleColor == Green);
            Assert.Equal(11, Level.m_bubbleLists.Count);
        }

        [Fact]
        public void IceBesideAMatchBreaksAndPopsTheThreeNearest()
        {
            using var run = OpenLevel1();
            RedPairUnderBlueRoof();
            Put(BubbleType.Type.IceBubble, 5, -1);
            PopRedPair(run);
            Assert.Null(At(5, -1));
            // With the pair and the ice gone, three of the 11 roof bubbles are expected to pop,
            // leaving 8.
            Assert.Equal(11 - 3, Level.m_bubbleLists.Count);
        }

        [Fact]
        public void TintedBubbleTakesTheColourOfARemovedNeighbour()
        {
            using var run = OpenLevel1();
            RedPairUnderBlueRoof();
            BubbleEntity tinted = Put(BubbleType.Type.RegularBubble, 5, -1, Green, BubbleAttrFlagType.Tint);
            // The screen text shows the tint before the pop; afterwards the bubble holds the red
            // of the removed pair and has lost the attribute.
            Assert.Contains("5 Green tint", run.Screen());
            PopRedPair(run);
            Assert.Equal(Red, tinted.m_bubbleColor);
            Assert.False(tinted.HasAttr(BubbleAttrFlagType.Tint));
        }

        [Fact]
        public void WindmillHitTurnsItsRingOneStep()
        {
            using var run = OpenLevel1();
            Board((4, 0, Blue), (5, 0, Blue), (4, -1, Red), (5, -1, Green), (6, -2, Blue));
            // Six cells around (5,-2). The hit turns them one step along this list: red at (4,-1)
            // moves to (5,-1), and green at (5,-1) wraps to (6,-2). The yellow shot, aimed at
            // (5,-3), ends in (4,-3).
            var ring = new[] { Hex(6, -2), Hex(5, -3), Hex(4, -3), Hex(4, -2), Hex(4, -1), Hex(5, -1) }.ToList();
            CachedMonoBehavior<BubbleManager>.Instance.CreateChainedBubble(new[] { new Vector2Int(5, -2) }, BubbleType.Type.WindMillBubble).m_chainPoint = ring;
            ShootAt(run, Level.CubicToWorldPosition(Hex(5, -3)), BubbleColor.Color.Yellow);
            Assert.Equal(Red, At(5, -1).m_bubbleColor);
            Assert.Equal(Green, At(6, -2).m_bubbleColor);
            Assert.Equal(BubbleColor.Color.Yellow, At(4, -3).m_bubbleColor);
        }

        [Fact]
        public void BlackHoleSwallowsTheShotThatLandsBesideIt()
        {
            using var run = OpenLevel1();
            Board((4, 0, Blue), (5, 0, Blue));
            Put(BubbleType.Type.BlackHoleBubble, 4, -1);
            int shots = Shooter.GetBubbleQueueCount();
            ShootAt(run, Level.CubicToWorldPosition(Hex(4, -1)), Red);
            // Two roof bubbles plus the black hole make 3, so the shot is not on the board, yet
            // its queued bubble is spent.
            Assert.Equal(3, Level.m_bubbleLists.Count);
            Assert.Equal(shots - 1, Shooter.GetBubbleQueueCount());
        }

        [Fact]
        public void ShotPassesThroughAnEmptyBubbleAndBreaksIt()
        {
            using var run = OpenLevel1();
            Board((4, 0, Blue), (5, 0, Blue));
            Put(BubbleType.Type.EmptyBubble, 4, -1);
            ShootAt(run, Level.CubicToWorldPosition(Hex(4, -1)), Red);
            Assert.DoesNotContain(Level.m_bubbleLists, b => b.m_bubbleType == BubbleType.Type.EmptyBubble);
            // The red shot ends in row -1 once the empty bubble is gone.
            Assert.Equal(-1, Level.m_bubbleLists.Single(b => b.m_bubbleColor == Red).m_gridSpace.m_offsetPoint.y);
        }

        [Fact]
        public void SavedGhostFliesToTheTargetAndWinsTheLevel()
        {
            using var run = OpenLevel(15);
            Assert.Contains("text TargetCount: 0/1", run.Screen());
            Board((3, 0, Blue), (4, 0, Blue), (3, -1, Red), (4, -1, Red));
            Put(BubbleType.Type.GhostBubble, 5, -2);
            // The short wait catches the ghost mid-flight; after two more seconds the target reads
            // 1/1 and the win logic is running.
            PopRedPair(run, 0.8f);
            Assert.True(GameObject.Find("GhostEffect") != null);
            run.Do("wait 2");
            Assert.Contains("text TargetCount: 1/1", run.Screen());
            Assert.True(CachedMonoBehavior<SolneDex.Bubble.Play.Logic.LogicManager>.Instance.m_winLogic.IsRunning);
        }

        [Fact]
        public void FallingAnimalIsSavedWithTheBalloonsAndCounted()
        {
            using var run = OpenLevel(16);
            Assert.Contains("text TargetCount: 0/3", run.Screen());
            Board((3, 0, Blue), (4, 0, Blue), (3, -1, Red), (4, -1, Red));
            Put(BubbleType.Type.Grid3AnimalBubble, 5, -2);
            PopRedPair(run, 1);
            // Three balloons carry the animal; after the wait it counts toward the target, and
            // only the two blue roof bubbles remain.
            Assert.Equal(3, Object.FindObjectsOfType<BalloonEntity>().Length);
            run.Do("wait 2");
            Assert.Contains("text TargetCount: 1/3", run.Screen());
            Assert.Equal(2, Level.m_bubbleLists.Count);
        }

        [Fact]
        public void ShotStopsAtTheBodyCellsOfAnAnimal()
        {
            using var run = OpenLevel(16);
            Board(Enumerable.Range(0, 11).Select(x => (x, 0, Blue)).ToArray());
            Put(BubbleType.Type.Grid3AnimalBubble, 5, -1);
            ShootAt(run, Level.CubicToWorldPosition(Hex(5, -2)), Red);
            // Aimed at (5,-2), the red shot stops against the animal placed at (5,-1) and stays a
            // plain red bubble.
            Assert.Contains(Level.m_bubbleLists, b => b.m_bubbleColor == Red && b.m_bubbleType == BubbleType.Type.RegularBubble);
            // An animal whose second body cell is taken is not placed, and its first body cell stays free.
            var bubbles = CachedMonoBehavior<BubbleManager>.Instance;
            bubbles.SpawnVisibleBubbleAtGrid(Hex(1, -4) + HexPoint.SouthEast, BubbleType.Type.RegularBubble, Blue, BubbleAttrFlagType.None);
            Assert.Null(Put(BubbleType.Type.Grid3AnimalBubble, 1, -4));
            Assert.NotNull(bubbles.SpawnVisibleBubbleAtGrid(Hex(1, -4) + HexPoint.SouthWest, BubbleType.Type.RegularBubble, Blue, BubbleAttrFlagType.None));
        }

        [Fact]
        public void DestroyedDevilIsCounted()
        {
            using var run = OpenLevel(17);
            Assert.Contains("text TargetCount: 0/3", run.Screen());
            RedPairUnderBlueRoof();
            Put(BubbleType.Type.DevilBubble, 5, -2);
            PopRedPair(run);
            // The devil placed at (5,-2) is counted once destroyed, moving the target from 0/3 to
            // 1/3.
            Assert.Contains("text TargetCount: 1/3", run.Screen());
        }

        [Fact]
        public void BoosterFromThePanelIsLoadedShotAndTakenFromTheInventory()
        {
            // Filled inside the callback that OpenLevel runs, so the test can read the inventory
            // afterwards.
            var inventory = (Inventory)null;
            using var run = OpenLevel(13, () =>
            {
                inventory = Player.Instance.m_inventory;
                inventory.SetItem(GameItem.Type.FireBubble, 2);
            });
            Assert.Contains("button FireBubble \"2\"", run.Screen());
            int shots = Shooter.GetBubbleQueueCount();
            Board(Enumerable.Range(0, 11).Select(x => (x, 0, Blue)).Concat(new[] { (5, -1, Red), (5, -2, Red), (5, -3, Green) }).ToArray());
            // Clicking the panel button swaps the current bubble for a fire bubble.
            run.Do("click FireBubble", "wait 0.5");
            Assert.Equal(BubbleType.Type.FireBubble, Shooter.m_curBubble.m_bubbleType);
            ShootAt(run, Level.CubicToWorldPosition(Hex(5, -2)));
            // The fire burns its way through to the roof and goes.
            Assert.Null(At(5, -3));
            Assert.Null(At(5, -2));
            Assert.DoesNotContain(Level.m_bubbleLists, b => b.m_bubbleType == BubbleType.Type.FireBubble);
            // The stock falls from 2 to 1 and the panel label follows, while the queue count is
            // unchanged by the booster shot.
            Assert.Equal(1, inventory.GetItemCount(GameItem.Type.FireBubble));
            Assert.Equal(shots, Shooter.GetBubbleQueueCount());
            Assert.Contains("button FireBubble \"1\"", run.Screen());
        }

        [Fact]
        public void BoosterWithNoneLeftIsOfferedForCoinsAndLoadedOnceBought()
        {
            var inventory = (Inventory)null;
            using var run = OpenLevel(13, () =>
            {
                inventory = Player.Instance.m_inventory;
                inventory.SetItem(GameItem.Type.BombBubble, 0);
                inventory.SetItem(GameItem.Type.Coin, 100);
            });
            Assert.Contains("button BombBubbleBooster \"+\"", run.Screen());
            run.Do("click BombBubbleBooster", "wait 1");
            // The booster costs 150, so with 100 coins Buy is disabled; clicking it and closing
            // changes neither coins nor the loaded bubble.
            Assert.Contains("text Price: 150", run.Screen());
            Assert.Contains("button Buy (disabled)", run.Screen());
            run.Do("click Buy", "click Close", "wait 1");
            Assert.Equal(100, inventory.GetItemCount(GameItem.Type.Coin));
            Assert.NotEqual(BubbleType.Type.BombBubble, Shooter.m_curBubble.m_bubbleType);

            // With 200 coins the purchase goes through: 200 - 150 leaves 50, the bomb is loaded
            // and the panel shows 1.
            inventory.SetItem(GameItem.Type.Coin, 200);
            run.Do("click BombBubbleBooster", "wait 1", "click Buy", "wait 1");
            Assert.Equal(50, inventory.GetItemCount(GameItem.Type.Coin));
            Assert.Equal(BubbleType.Type.BombBubble, Shooter.m_curBubble.m_bubbleType);
            Assert.Contains("button BombBubbleBooster \"1\"", run.Screen());
        }

        [Fact]
        public void BoosterBubblesDoTheirEffects()
        {
            using var run = OpenLevel1();
            // Rainbow takes the colour that makes the largest group beside it.
            Board((3, 0, Red), (4, 0, Blue), (5, 0, Blue), (6, 0, Blue), (8, 0, Red), (6, -1, Green), (7, -1, Green));
            Shooter.LoadBoosterBubble(BubbleType.Type.RainbowBubble);
            ShootAt(run, Level.CubicToWorldPosition(Hex(5, 0)));
            // Blue joins the three-bubble run at columns 4 to 6, so (5,0) goes while red (3,0) and
            // green (7,-1) stay.
            Assert.Null(At(5, 0));
            Assert.NotNull(At(3, 0));
            Assert.NotNull(At(7, -1));
            // Lava burns the seven nearest bubbles.
            Board(Enumerable.Range(0, 11).Select(x => (x, 0, Blue)).ToArray());
            Shooter.LoadBoosterBubble(BubbleType.Type.LavaBubble);
            ShootAt(run, Level.CubicToWorldPosition(Hex(5, 0)));
            // 11 minus the 7 burnt leaves 4.
            Assert.Equal(11 - 7, Level.m_bubbleLists.Count);
            // The magic bottle turns the three bottom rows into the colour of the bubble to shoot.
            Board(Enumerable.Range(0, 5).SelectMany(r => new[] { (4, -r, Blue), (5, -r, Green) }).ToArray());
            Shooter.m_curBubble.ChangeColor(Red, false);
            GameEvent.OnPlayerClickBoosterItem(GameItem.Type.MagicBottle, BubbleType.Type.None, false);
            // Two columns five rows deep: rows -2 to -4 give six bubbles turned red, while row 0
            // keeps its blue.
            Assert.Equal(6, Level.m_bubbleLists.Count(b => b.m_bubbleColor == Red));
            Assert.Equal(Blue, At(4, 0).m_bubbleColor);
        }

        [Fact]
        public void PreGameBoostersAddTheirBubblesAndLengthenTheGuide()
        {
            using var run = new GameRun();
            run.Do("wait 3", "click Play", "wait 4", "click Level1", "wait 1", "click Booster1", "click Booster2", "click Booster3", "click Play", "wait 10", "click GotIt", "wait 1");
            int queue = PlaySceneSettings.Instance.levelDefinition.queue;
            // Two of the boosters add 8 and 10 bubbles to the level's queue, and one lengthens the
            // guide; the list of chosen boosters is empty once they are applied.
            Assert.Equal(queue + 8 + 10, Shooter.GetBubbleQueueCount());
            Assert.True(CachedMonoBehavior<ShooterIndicator>.Instance.m_longerIndicator);
            Assert.Empty(PlaySceneSettings.Instance.m_preGameBoosterList);
        }

        [Fact]
        public void ItemsLeftAreUsedUpWhenTheGameIsLeft()
        {
            using var run = OpenLevel(13, () => Player.Instance.m_inventory.AddItem(GameItem.Type.BombBubble, 2));
            run.Do("click Pause", "wait 1", "click Quit", "wait 1", "click Ok", "wait 3", "click Quit", "wait 5");
            // Leaving through pause and both quit dialogs is expected to leave no bombs and a
            // positive coin balance.
            Assert.Equal(0, Player.Instance.m_inventory.GetItemCount(GameItem.Type.BombBubble));
            Assert.True(Player.Instance.m_inventory.GetItemCount(GameItem.Type.Coin) > 0);
        }
    }
}
