using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// The roots of the play world: the level root that scrolls, the bubbles under it, and the
    /// roots for effects, falling bubbles, particles and the target.
    /// </summary>
    public class GameEnv : MonoBehaviour
    {
        [SerializeField]
        private Transform _objectRootTr;
        [SerializeField]
        private Transform _translateObjectTr;
        [SerializeField]
        private Transform _bubblesObjectTr;
        [SerializeField]
        private Transform _effectRootTr;
        [SerializeField]
        private Transform _hangRootTr;
        [SerializeField]
        private Transform _particleRootTr;
        [SerializeField]
        private Transform _targetObjectTr;

        public Transform m_objectRootTr { get { return _objectRootTr; } }
        public Transform m_translateObjectTr { get { return _translateObjectTr; } }
        public Transform bubblesObjectTr { get { return _bubblesObjectTr; } }
        public Transform m_effectRootTr { get { return _effectRootTr; } }
        public Transform m_hangRootTr { get { return _hangRootTr; } }
        public Transform m_particleRootTr { get { return _particleRootTr; } }
        public Transform m_targetObjectTr { get { return _targetObjectTr; } }

        /// <summary>
        /// Switches the colliders of the bubbles on the board.
        /// </summary>
        public bool EnableCollision
        {
            set
            {
                foreach (var c in _bubblesObjectTr.GetComponentsInChildren<Collider2D>(true))
                {
                    c.enabled = value;
                }
            }
        }
    }
}
