using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Pooled particle burst: plays its particle systems on spawn and goes back to the pool when
    /// the longest one has run (at least _lifeTime).
    /// </summary>
    public class ParticleEntity : EntityBase
    {
        [SerializeField]
        private float _lifeTime = 1f;

        public override void OnSpawn()
        {
            base.OnSpawn();
            float lifeTime = _lifeTime;
            foreach (var particle in GetComponentsInChildren<ParticleSystem>())
            {
                particle.Play(false);
                lifeTime = Mathf.Max(lifeTime, particle.main.duration);
            }
            DespawnWithDelay(lifeTime);
        }
    }
}
