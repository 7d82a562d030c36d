using System.Collections;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// After a win, the ammo left springs out of the shooter one bubble at a time and falls into
    /// the buckets for bonus points.
    /// </summary>
    public class BubbleFountain : MonoBehaviour
    {
        [SerializeField]
        private float _interval = 0.1f;
        [SerializeField]
        private Vector2 _impulseMin = new Vector2(-2f, 6f);
        [SerializeField]
        private Vector2 _impulseMax = new Vector2(2f, 9f);

        public bool IsRunning { get; private set; }

        public void StartFountain()
        {
            if (IsRunning)
            {
                return;
            }
            IsRunning = true;
            StartCoroutine(FountainCoroutine());
        }

        private IEnumerator FountainCoroutine()
        {
            var shooter = GamePlayScene.Instance.bubbleShooter;
            while (shooter.GetBubbleQueueCount() > 0)
            {
                var bubble = shooter.TakeAmmo();
                if (bubble == null)
                {
                    // A bubble still on its way to the turret is taken once it is there.
                    yield return null;
                    continue;
                }
                bubble.OnBubbleHang();
                var body = bubble.m_bubbleGraphic.GetComponent<Rigidbody2D>();
                if (body != null)
                {
                    body.velocity = Vector2.zero;
                    body.AddForce(new Vector2(Random.Range(_impulseMin.x, _impulseMax.x), Random.Range(_impulseMin.y, _impulseMax.y)), ForceMode2D.Impulse);
                }
                yield return new WaitForSeconds(_interval);
            }
            IsRunning = false;
        }
    }
}
