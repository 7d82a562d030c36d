/*
 * Asset listing every level's and episode's definition, creatable from the editor's asset menu.
 */
namespace SolneDex.Bubble.Level
{
    using UnityEngine;


    [CreateAssetMenu(fileName = "LevelHeader", menuName = "LevelHeader")]
    public sealed class LevelHeaderScriptableObject : ScriptableObject
    {
        public LevelItemDefinition[] m_levels;
        public EpisodeDefinition[] m_episodes;
    }
}
