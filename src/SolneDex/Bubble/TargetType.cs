namespace SolneDex.Bubble
{
    /// <summary>
    /// What a level asks the player to do.
    /// </summary>
    public enum TargetType
    {
        Collection = 0,
        DestroyDevil,
        SaveAnimal,
        SaveGhost,
    }
}
