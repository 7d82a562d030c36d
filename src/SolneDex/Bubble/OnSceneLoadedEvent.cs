namespace SolneDex.Bubble
{
    /// <summary>
    /// Published by a scene once the kernel is loaded and the scene is ready to be set up.
    /// </summary>
    public class OnSceneLoadedEvent
    {
        public BaseScene scene;
    }
}
