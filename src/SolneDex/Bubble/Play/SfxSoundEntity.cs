using SolneDex.Bubble.Audio;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Pooled sound source that can be moved while its sound plays, then goes back to the pool.
    /// </summary>
    public class SfxSoundEntity : EntityBase
    {
        [SerializeField]
        private float _lifeTime = 1f;

        public void Play(SfxSoundType type, GameObject fromObject = null)
        {
            AudioManager.Instance.PlaySound(type, fromObject != null ? fromObject : gameObject);
            DespawnWithDelay(_lifeTime);
        }
    }
}
