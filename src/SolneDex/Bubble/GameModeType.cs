namespace SolneDex.Bubble
{
    /// <summary>
    /// Game mode; HIT is 0, so it is the default value.
    /// </summary>
    public enum GameModeType
    {
        HIT = 0,
        WHEEL,
    }
}
