using UnityEngine;

namespace SolneDex.Bubble
{
    /// <summary>
    /// Sits on a collider object and names the entity it belongs to.
    /// </summary>
    public abstract class EntityColliderProxy : MonoBehaviour
    {
        public abstract EntityType.Type entityType { get; }

        public EntityBase Entity
        {
            get { return GetComponentInParent<EntityBase>(); }
        }
    }
}
