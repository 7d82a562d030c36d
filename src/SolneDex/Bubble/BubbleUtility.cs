/*
 * Static rule tables for bubble types: yes/no checks of what each type allows, the offset patterns
 * that multi-cell bubbles occupy, and the mapping between game items and the bubble types they
 * produce. Each method is a pure switch over its enum, and the only shared state is the two
 * read-only pattern arrays.
 */
namespace SolneDex.Bubble
{
    using UnityEngine;

    public static class BubbleUtility
    {
        /// <summary>
        /// Only regular bubbles can be frozen; every other type, None included, gives false.
        /// </summary>
        public static bool CanBeFreeze(BubbleType.Type type)
        {
            switch (type)
            {
                case BubbleType.Type.RegularBubble:
                    return true;
                default:
                    return false;
            }
        }
        
        /// <summary>
        /// Same rule as CanBeFreeze: true only for RegularBubble.
        /// </summary>
        public static bool CanAddPunishment(BubbleType.Type type)
        {
            switch (type)
            {
                case BubbleType.Type.RegularBubble:
                    return true;
                default:
                    return false;
            }
        }

        public static bool CanBeCover(BubbleType.Type type)
        {
            switch (type)
            {
                case BubbleType.Type.RegularBubble:
                    return true;
                default:
                    return false;
            }
        }

        public static bool CanAddShield(BubbleType.Type type)
        {
            switch (type)
            {
                case BubbleType.Type.RegularBubble:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Offsets from a group's head cell. Index 0 is Zero, the head itself, and
        /// AttachBubbleToLevel builds body cells from index 1 on, so T3 covers the head plus the
        /// two cells below it.
        /// </summary>
        private static readonly HexPoint[] T3Points = { HexPoint.Zero,                    HexPoint.SouthWest,       HexPoint.SouthEast };
        /// <summary>
        /// T7 is the head plus all six neighbours, in the order listed.
        /// </summary>
        private static readonly HexPoint[] T7Points = { HexPoint.Zero, HexPoint.West,HexPoint.SouthWest, HexPoint.SouthEast, HexPoint.East, HexPoint.NorthEast, HexPoint.NorthWest };

        /// <summary>
        /// Returns the shared static array, not a copy, so callers must not write into it; a
        /// pattern without an entry, such as None, gives null.
        /// </summary>
        public static HexPoint[] GetPatternPoint(BubbleGroupPatternType type)
        {
            switch (type)
            {
                case BubbleGroupPatternType.T3:
                    return T3Points;
                case BubbleGroupPatternType.T7:
                    return T7Points;
                default:
                    return null;
            }
        }

        public static bool IsAnimalType(BubbleType.Type type)
        {
            switch (type)
            {
                case BubbleType.Type.Grid1AnimalBubble:
                case BubbleType.Type.Grid3AnimalBubble:
                case BubbleType.Type.Grid7AnimalBubble:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Every type except ghost and windmill blocks a fire bubble.
        /// </summary>
        public static bool CanBubbleBlockFireBubble(BubbleType.Type bubbleType)
        {
            switch (bubbleType)
            {
                case BubbleType.Type.GhostBubble:
                case BubbleType.Type.WindMillBubble: //--clearly cannot block fire bubble
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Group types are excluded first, then a fixed set of special bubbles; any other type can
        /// be destroyed by lava.
        /// </summary>
        public static bool IsBubbleCanbeDestroyByLavaBubble(BubbleType.Type bubbleType)
        {
            if (BubbleType.IsGroup(bubbleType))
            {
                return false;
            }
            switch (bubbleType)
            {
                case BubbleType.Type.SmallBombBubble:
                case BubbleType.Type.BombBubble:
                case BubbleType.Type.Award3Bubble:
                case BubbleType.Type.WindMillBubble:
                case BubbleType.Type.GhostBubble:
                case BubbleType.Type.LightBubble:
                case BubbleType.Type.LavaBubble:
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Only the four shootable items map to a bubble type; any other item gives
        /// BubbleType.Type.None. BubbleTypeToItemType is the exact inverse for these four.
        /// </summary>
        public static BubbleType.Type ItemTypeToBubbleType(GameItem.Type type)
        {
            switch (type)
            {
                case GameItem.Type.FireBubble:
                    return BubbleType.Type.FireBubble;
                case GameItem.Type.LavaBubble:
                    return BubbleType.Type.LavaBubble;
                case GameItem.Type.RainbowBuble:
                    return BubbleType.Type.RainbowBubble;
                case GameItem.Type.BombBubble:
                    return BubbleType.Type.BombBubble;
            }
            return BubbleType.Type.None;
        }
        
        public static GameItem.Type BubbleTypeToItemType(BubbleType.Type type)
        {
            switch (type)
            {
                case BubbleType.Type.FireBubble:
                    return GameItem.Type.FireBubble;
                case BubbleType.Type.RainbowBubble:
                    return GameItem.Type.RainbowBuble;
                case BubbleType.Type.LavaBubble:
                    return GameItem.Type.LavaBubble;
                case BubbleType.Type.BombBubble:
                    return GameItem.Type.BombBubble;
            }
            return GameItem.Type.None;
        }
    }
}
