/*
 * Asset that wraps one level's full layout definition.
 */
using UnityEngine;

namespace SolneDex.Bubble.Level
{
    public class LevelItemFullDefinitionScriptableObject : ScriptableObject
    {
        public LevelItemFullDefinition m_level;
    }
}
