/*
 * Bundles an episode's name with its static definition and its player status.
 */
namespace SolneDex.Bubble.Level
{
    public class EpisodeInfo
    {
        public int m_episodeName;
        public EpisodeDefinition m_episodeDefinition;
        public EpisodeStatus m_episodeStatus;
    }
}
