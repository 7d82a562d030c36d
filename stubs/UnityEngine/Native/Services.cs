// Stand-ins for the Java side of the rating dialog, leaderboard, analytics and push notifications: each call is logged and recorded.
using System.Collections.Generic;

namespace UnityEngine.Native
{
    public sealed class RatingDialog : NativeClass
    {
        public override string ClassName { get { return "com.soldevo.main.lib.UnityRating"; } }
        protected override string LogTag { get { return "rating"; } }
        public int Shown { get; private set; }
        public void showRating() { Shown++; }
    }

    public sealed class Leaderboard : NativeClass
    {
        public override string ClassName { get { return "com.soldevo.main.lib.UnityLeaderboard"; } }
        protected override string LogTag { get { return "leaderboard"; } }
        public int Shown { get; private set; }
        public int LastScore { get; private set; }
        public void showLeaderboards() { Shown++; }
        public void submitScore(int score) { LastScore = score; }
    }

    public sealed class Analytics : NativeClass
    {
        public override string ClassName { get { return "com.soldevo.main.lib.UnityAnalytics"; } }
        protected override string LogTag { get { return "analytics"; } }
        public readonly List<string> Events = new List<string>();
        public void logEvent(string name, params string[] parameters) { Events.Add(name); }
    }

    public sealed class PushNotifications : NativeClass
    {
        public override string ClassName { get { return "com.soldevo.main.lib.UnityPush"; } }
        protected override string LogTag { get { return "push"; } }
        public bool IsMoneyPlayer { get; private set; }
        public int ConsumeLevel { get; private set; }
        public void remarkIsMoneyPlayer(bool isMoneyPlayer) { IsMoneyPlayer = isMoneyPlayer; }
        public void setConsumeLevel(int level) { ConsumeLevel = level; }
    }
}
