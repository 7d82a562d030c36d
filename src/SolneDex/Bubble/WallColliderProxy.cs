/*
 * Collider proxy that reports the Wall entity type. It exposes its entity as a WallEntity, which
 * is null when the entity is of another type.
 */
using SolneDex.Bubble.Core;
using SolneDex.Bubble.Utils;
using UnityEngine;

namespace SolneDex.Bubble
{
    public class WallColliderProxy : EntityColliderProxy
    {
        public override EntityType.Type entityType { get { return EntityType.Type.Wall; } }

        public virtual WallEntity wallEntity
        {
            get
            {
                return this.Entity as WallEntity;
            }
        }
    }
}
