/*
 * Tells the level scene how the previous play ended and with what result.
 */
namespace SolneDex.Bubble
{
	public class LevelSceneSettings : SceneSettings
	{
		public bool m_isFromGamePlay;
		public GameResultType m_resultType;
		public bool m_isQuitFromMenu;
		public int m_levelName;
	}
}
