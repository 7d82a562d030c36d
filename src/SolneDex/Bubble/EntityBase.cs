namespace SolneDex.Bubble
{
    /// <summary>
    /// Pooled game object of the play scene, spawned through PoolablePrefabDB and GameFactory.
    /// </summary>
    public class EntityBase : RecyclableGameObject
    {
    }
}
