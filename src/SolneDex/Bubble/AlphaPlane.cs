/*
 * Fades a sprite in to a set alpha, holds it, fades it out, then despawns the object. Init has to
 * run first: it moves the object to the camera's x and y at a fixed depth and hides the sprite.
 * PlayAnim shows the sprite again.
 */
using UnityEngine;
using DG.Tweening;

namespace SolneDex.Bubble
{
    public class AlphaPlane : EntityBase
    {

        [SerializeField]
        SpriteRenderer m_spriteRender;
        [SerializeField]
        float _maxAlpha = 100;
        [SerializeField]
        float _fadeInDuration = 1;
        [SerializeField]
        float _fadeOutDuration = 1;
        [SerializeField]
        float _stayDuration = 1;
        [SerializeField]
        float _z = -4;

        public void PlayAnim(float scale =1)
        {
            m_spriteRender.enabled = true;

            // Stops earlier tweens on the renderer, so a repeated call restarts cleanly from alpha
            // 0.
            m_spriteRender.DOKill();
            var c = m_spriteRender.color;
            c.a = 0;
            m_spriteRender.color = c;
            // _maxAlpha is on a 0–255 scale, so 100 gives about 0.39. The scale argument stretches
            // all three phases: scale 2 with the defaults lasts 6 seconds.
            var fadeInTween = m_spriteRender.DOFade(_maxAlpha / 255, _fadeInDuration * scale);
            var fadeOutTween = m_spriteRender.DOFade(0, _fadeOutDuration * scale);

            var seq = DOTween.Sequence();
            seq.Join(fadeInTween).
                AppendInterval(_stayDuration * scale).
                Append(fadeOutTween).
                OnComplete(OnAnimComplete);
        }

        void OnAnimComplete()
        {
            this.Despawn();
        }

        public void Init(Camera camera)
        {
            var pos = camera.transform.position;
            this.transform.position = new Vector3(pos.x, pos.y, this._z);
            m_spriteRender.enabled = false;
        }
    }
}
