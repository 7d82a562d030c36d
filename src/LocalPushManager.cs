public static class LocalPushManager
{
    /// <summary>
    /// Most lives a player can hold.
    /// </summary>
    public const int MAX_HEALTH = 5;
}
