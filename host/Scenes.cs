using UnityEngine;

namespace Host
{
    /// <summary>
    /// Registers a builder for each scene, as the editor's scene files would provide them.
    /// </summary>
    public static class Scenes
    {
        public static void Register()
        {
            Engine.RegisterScene("Kernel", KernelScene.Build);
            Engine.RegisterScene("MainMenu", MainMenuScene.Build);
            Engine.RegisterScene("Level", LevelSceneBuilder.Build);
            Engine.RegisterScene("GamePlay", GamePlaySceneBuilder.Build);
        }
    }
}
