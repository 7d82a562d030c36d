namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// One dot of the aiming guide, placed by its distance along the guide's path.
    /// </summary>
    public class ShooterDot : RecyclableGameObject
    {
        public float distance;
    }
}
