/// <summary>
/// Static holder for the app bundle identifier and a mutable version string.
/// </summary>
public class CurrentBundleVersion
{
    public readonly static string bundleIdentifier = "com.ralnovik.game.bubbleforest";
    public static string version = "1.0.4";
}
