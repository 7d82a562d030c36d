using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// The pooled look of a bubble, with its collider (and a Rigidbody2D once it falls). A falling
    /// bubble is collectable by the buckets and removes itself after a while.
    /// </summary>
    public class BubbleGraphic : EntityBase, ICollectable
    {
        private const float FallLifeTime = 3f;

        public BubbleEntity m_bubbleEntity { get; set; }

        private Rigidbody2D m_rigidbody;
        private float m_fallTime;

        public override void OnSpawn()
        {
            base.OnSpawn();
            m_fallTime = -1f;
            RendererHelper.SetRenderersEnabled(gameObject, true);
            m_cachedTr.localRotation = Quaternion.identity;
        }

        /// <summary>
        /// The fall body goes with the fall, so a reused graphic starts without one.
        /// </summary>
        public override void OnDespawn()
        {
            base.OnDespawn();
            m_fallTime = -1f;
            if (m_rigidbody != null)
            {
                Destroy(m_rigidbody);
                m_rigidbody = null;
            }
        }

        /// <summary>
        /// Names the object after the bubble, so the scene tree shows what is where.
        /// </summary>
        internal void UpdateLook()
        {
            var name = m_bubbleEntity.m_bubbleType + "_" + m_bubbleEntity.m_bubbleColor;
            if (m_bubbleEntity.HasAttr(BubbleAttrFlagType.Tint))
            {
                name += "_Tint";
            }
            gameObject.name = name;
        }

        internal void StartFall(Transform hangRoot)
        {
            m_cachedTr.SetParent(hangRoot, true);
            GameObjectHelper.SetLayerRecursively(gameObject, BubbleLayer.Hang);
            m_rigidbody = gameObject.AddComponent<Rigidbody2D>();
            m_rigidbody.isKinematic = false;
            m_rigidbody.AddForce(new Vector2(Random.Range(-1.5f, 1.5f), Random.Range(1f, 3f)), ForceMode2D.Impulse);
            m_fallTime = 0f;
        }

        private void Update()
        {
            if (m_fallTime < 0f)
            {
                return;
            }
            m_fallTime += Time.deltaTime;
            if (m_fallTime >= FallLifeTime && m_bubbleEntity != null)
            {
                m_bubbleEntity.DestroyBubble();
            }
        }
    }
}
