namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Marks a falling object that the buckets can collect.
    /// </summary>
    public interface ICollectable
    {
    }
}
