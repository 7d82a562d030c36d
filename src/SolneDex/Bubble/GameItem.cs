namespace SolneDex.Bubble
{
    public class GameItem
    {
        /// <summary>
        /// Inventory items run from Coin up to Num without gaps.
        /// </summary>
        public enum Type
        {
            None = 0,
            Coin,
            Gem,
            Heart,
            FireBubble,
            LavaBubble,
            RainbowBuble,
            BombBubble,
            MagicBottle,
            AimingLine,
            Award8,
            Award10,
            DoubleCoins,
            Num,
            UNKNOWN,
        }
    }
}
