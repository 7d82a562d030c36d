/*
 * Scene kinds, numbered from 0 as MainMenu, Level, then GamePlay.
 */
namespace SolneDex.Bubble
{
    public class SceneInfo
    {
        public enum Type
        {
            MainMenu = 0,
            Level,
            GamePlay,
        }
    }
}
