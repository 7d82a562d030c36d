namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Animal shown on an animal bubble of a save-animal level.
    /// </summary>
    public class AttachedAnimalEntity : EntityBase
    {
    }
}
