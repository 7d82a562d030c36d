namespace SolneDex.Bubble
{
    /// <summary>
    /// How a grid space belongs to a bubble: alone, as a cell of a fixed pattern, or in a chain.
    /// </summary>
    public enum BubbleGroupType
    {
        Single = 0,
        Group_Pattern,
        Group_Chain,
    }
}
