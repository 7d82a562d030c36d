// Stand-in for UnityEngine.Application, Screen and SystemInfo: paths set by the host, a 640 x 960 portrait screen; the
// platform is Android, whose native side is the stand-in in Native/.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        Android = 11
    }

    public enum ThreadPriority { Low = 0, Normal = 2 }
    public enum ScreenOrientation { Portrait = 1, AutoRotation = 5 }

    public static class Application
    {
        internal static string s_persistentDataPath = Path.Combine(AppContext.BaseDirectory, "PersistentData");
        internal static string s_streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(s_persistentDataPath); return s_persistentDataPath; }
        }
        public static string streamingAssetsPath { get { return s_streamingAssetsPath; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        /// <summary>
        /// Fixed here, unlike Unity, which returns the version set in the player settings.
        /// </summary>
        public static string version { get { return "1.0"; } }
    }

    public static class Screen
    {
        public static int width { get { return 640; } }
        public static int height { get { return 960; } }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
        public static bool autorotateToPortrait { get; set; } = true;
        public static bool autorotateToPortraitUpsideDown { get; set; } = true;
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Always false here, unlike Unity, which reports the device's accelerometer.
        /// </summary>
        public static bool supportsAccelerometer { get { return false; } }
    }
}
