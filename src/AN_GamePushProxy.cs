using UnityEngine;

/// <summary>
/// Passes the player's paying state to the native push service.
/// </summary>
public static class AN_GamePushProxy
{
    private const string CLASS_NAME = "com.soldevo.main.lib.UnityPush";

    public static void RemarkIsMoneyPlayer(bool isMoneyPlayer)
    {
        new AndroidJavaClass(CLASS_NAME).CallStatic("remarkIsMoneyPlayer", isMoneyPlayer);
    }

    public static void SetConsumeLevel(int level)
    {
        new AndroidJavaClass(CLASS_NAME).CallStatic("setConsumeLevel", level);
    }
}
