/*
 * Holds the map character's sprite renderer and animator for other code to drive; it has no
 * behaviour of its own.
 */
using UnityEngine;

namespace SolneDex.Bubble.LevelSceneNS
{
    public class UIMapCharacter : MonoBehaviour
    {
        public SpriteRenderer               m_renderer;
        public Animator                     m_animator;
    }
}
