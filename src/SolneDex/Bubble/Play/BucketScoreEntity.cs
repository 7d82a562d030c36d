/*
 * A pooled label that sums the points of one bucket's catches. Each AddScore adds, restarts the
 * countdown and pops the scale. Update raises the label while the countdown runs, then detaches it
 * from its bucket and despawns it.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// "+points" label over a bucket. Catches within _stayTime of each other add to it; then it
    /// rises, leaves its bucket and goes back to the pool.
    /// </summary>
    public class BucketScoreEntity : EntityBase
    {
        [SerializeField]
        private TextMeshPro _label;
        [SerializeField]
        private float _stayTime = 0.6f;
        [SerializeField]
        private float _riseHeight = 0.5f;

        private BubbleCollector m_collector;
        private int m_score;
        private float m_remainTime;

        public override void OnSpawn()
        {
            base.OnSpawn();
            // Clears the sum and the bucket, since a pooled label keeps its fields between uses.
            m_score = 0;
            m_collector = null;
        }

        public void AddScore(BubbleCollector collector, int score)
        {
            m_collector = collector;
            m_score += score;
            m_remainTime = _stayTime;
            _label.text = "+" + m_score;
            transform.DOKill();
            transform.localScale = Vector3.one * 1.3f;
            transform.DOScale(1f, 0.15f);
        }

        void Update()
        {
            if (m_collector == null)
            {
                return;
            }
            m_remainTime -= Time.deltaTime;
            // Height grows as time runs out: with a 0.6 s stay and 0.5 rise, 0.3 s left gives y
            // 0.25.
            transform.localPosition = new Vector3(0, _riseHeight * (1 - Mathf.Clamp01(m_remainTime / _stayTime)), 0);
            if (m_remainTime <= 0)
            {
                // Clearing the bucket's reference makes its next catch spawn a fresh label.
                m_collector.m_scoreEntity = null;
                m_collector = null;
                transform.DOKill();
                this.Despawn();
            }
        }
    }
}
