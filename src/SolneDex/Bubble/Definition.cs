/*
 * Scene names, and the mapping from a SceneInfo scene type to the scene to load.
 */
namespace SolneDex.Bubble
{
    public static class Definition
    {
        /// <summary>
        /// GetSceneName never returns this name.
        /// </summary>
        public const string KernelSceneName = "Kernel";
        public const string MainMenuSceneName = "MainMenu";
        public const string LevelSceneName = "Level";
        public const string GamePlaySceneName = "GamePlay";

        public static string GetSceneName(SceneInfo.Type type)
        {
            switch (type)
            {
                case SceneInfo.Type.Level:
                    return LevelSceneName;
                case SceneInfo.Type.GamePlay:
                    return GamePlaySceneName;
                // Any type other than Level and GamePlay maps to the main menu scene.
                default:
                    return MainMenuSceneName;
            }
        }
    }
}
