/*
 * Wall entity holding inspector-set data. Its wall type, edge collider and bounce sound are
 * read-only, while whether it can bounce can also be changed at runtime through m_canBounce.
 */
using UnityEngine;
using SolneDex.Bubble;
using SolneDex.Bubble.Audio;

namespace SolneDex.Bubble
{
    public class WallEntity : EntityBase
    {
        [SerializeField]
        private EntityType.WallType _wallType;

        [SerializeField]
        private bool _canBounce;
        
        [SerializeField]
        private EdgeCollider2D _edgeCollider2D;

        [SerializeField]
        private SfxSoundType _bounceSoundType;

        public EntityType.WallType m_wallType { get { return _wallType; } }

        public bool m_canBounce {
            get { return _canBounce; }
            set { _canBounce = value; }
        }
        public EdgeCollider2D m_edgeCollider2D { get { return _edgeCollider2D; } }

        public SfxSoundType bounceSoundType {  get { return _bounceSoundType; } }
    }
}
