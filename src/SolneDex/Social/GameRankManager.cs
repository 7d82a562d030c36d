/*
 * Forwards leaderboard requests to a Java class through Unity's Android bridge: one static call
 * opens the leaderboards, another submits a level count as the score.
 */
using UnityEngine;

namespace SolneDex.Social
{
    /// <summary>
    /// The leaderboard of levels reached.
    /// </summary>
    public class GameRankManager : Singleton<GameRankManager>
    {
        private const string CLASS_NAME = "com.soldevo.main.lib.UnityLeaderboard";

        public void ShowLeaderboardsRequested()
        {
            new AndroidJavaClass(CLASS_NAME).CallStatic("showLeaderboards");
        }

        public void PushTotalLevel(int levelName)
        {
            new AndroidJavaClass(CLASS_NAME).CallStatic("submitScore", levelName);
        }
    }
}
