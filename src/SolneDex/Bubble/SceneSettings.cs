namespace SolneDex.Bubble
{
    /// <summary>
    /// What a scene load hands to the new scene's setup; each scene reads its own subclass.
    /// </summary>
    public class SceneSettings
    {
    }
}
