/*
 * Bundles a level's name with its definition and its player status.
 */
namespace SolneDex.Bubble.Level
{
    public class LevelItemInfo
    {
        public int m_levelName;
        public LevelItemDefinition m_definition;
        public LevelItemStatus m_status;
    }
}
