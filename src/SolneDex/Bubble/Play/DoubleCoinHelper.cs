namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Coins paid at the end of a level; the DoubleCoins pre-game booster doubles them.
    /// </summary>
    public static class DoubleCoinHelper
    {
        /// <summary>
        /// 10 per star, 1 per 1000 points and 1 per 10 levels.
        /// </summary>
        public static int GetWinRewardCoins(int levelName, int score, int stars, bool isDouble)
        {
            int coins = stars * 10 + score / 1000 + levelName / 10;
            return isDouble ? coins * 2 : coins;
        }

        /// <summary>
        /// 1 per 2000 points.
        /// </summary>
        public static int GetFailRewardCoins(int score, bool isDouble)
        {
            int coins = score / 2000;
            return isDouble ? coins * 2 : coins;
        }
    }
}
