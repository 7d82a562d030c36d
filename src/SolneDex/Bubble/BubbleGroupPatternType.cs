namespace SolneDex.Bubble
{
    /// <summary>
    /// Cell shape of a grouped bubble: T3 is a head with two cells below, T7 a head with its six
    /// neighbours.
    /// </summary>
    public enum BubbleGroupPatternType
    {
        None = 0,
        T3,
        T7,
    }
}
