namespace SolneDex.Bubble.Audio
{
    /// <summary>
    /// "Music_" + name selects the track of the music switch.
    /// </summary>
    public enum MusicType
    {
        Level = 0,
        GamePlay,
    }
}
