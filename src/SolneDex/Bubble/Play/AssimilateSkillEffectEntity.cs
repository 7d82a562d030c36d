using System.Collections;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// One row of the Assimilate skill flash; goes back to the pool when its animation ends.
    /// </summary>
    public class AssimilateSkillEffectEntity : EntityBase
    {
        [SerializeField]
        private Animation _animation;

        public void PlayAnimation()
        {
            _animation.Play();
            StartCoroutine(WaitAnimation());
        }

        private IEnumerator WaitAnimation()
        {
            while (_animation.isPlaying)
            {
                yield return null;
            }
            this.Despawn();
        }
    }
}
