/*
 * Follows each OnSetupGamePlayBackgroundEvent: moves to the region's centre, keeping its own z,
 * and scales uniformly by the larger ratio, so the sprite covers the region and crops the other
 * axis. A 10 by 20 region over a 5 by 5 sprite gives scale 4, a 20 by 20 picture.
 */
using SolneDex.Bubble.Play.Event;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Background picture, centred on the region of each layout and scaled to cover it.
    /// </summary>
    public class GamePlayBackground : MonoBehaviour
    {
        [SerializeField]
        private SpriteRenderer _spriteRenderer;

        void Awake()
        {
            CurrentEventManager.Subscribe<OnSetupGamePlayBackgroundEvent>(OnSetupBackground);
        }

        void OnDestroy()
        {
            CurrentEventManager.Unsubscribe<OnSetupGamePlayBackgroundEvent>(OnSetupBackground);
        }

        private void OnSetupBackground(OnSetupGamePlayBackgroundEvent e)
        {
            Rect region = e.region;
            transform.position = new Vector3(region.center.x, region.center.y, transform.position.z);
            Vector3 size = _spriteRenderer.sprite.bounds.size;
            float scale = Mathf.Max(region.width / size.x, region.height / size.y);
            transform.localScale = new Vector3(scale, scale, 1);
        }
    }
}
