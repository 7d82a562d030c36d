namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Pooled point force prefab; GameFactory prepares its pool.
    /// </summary>
    public class PointForceEntity : EntityBase
    {
    }
}
