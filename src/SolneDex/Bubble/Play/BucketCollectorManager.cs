using System.Collections;
using DG.Tweening;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// The row of buckets under the board. A caught bubble is removed and scores its bucket's
    /// points, shown above the bucket; hidden, the row sits _hideOffsetY below its place.
    /// </summary>
    public class BucketCollectorManager : BaseBubbleCollectorManager
    {
        [SerializeField]
        private BucketScoreEntity _scoreEntityPrefab;
        [SerializeField]
        private ParticleEntity _particleCollectPrefab;
        [SerializeField]
        private float _hideOffsetY = 3f;
        [SerializeField]
        private float _moveDuration = 0.3f;

        private BubbleCollector[] m_collectors;
        private Vector3 m_showLocalPosition;

        void Start()
        {
            m_showLocalPosition = transform.localPosition;
            m_collectors = GetComponentsInChildren<BubbleCollector>(true);
            _scoreEntityPrefab.CreatePool(m_collectors.Length, 0);
            if (_particleCollectPrefab != null)
            {
                _particleCollectPrefab.CreatePool(m_collectors.Length, 0);
            }
            foreach (var collector in m_collectors)
            {
                collector.m_particleCollectPrefab = _particleCollectPrefab;
                if (collector.IndicatorScore != null)
                {
                    collector.IndicatorScore.gameObject.SetActive(false);
                }
            }
        }

        public override void OnCollect(BubbleCollector collector, ICollectable collectable)
        {
            // A caught bubble leaves the game; one over two buckets at once goes to the first.
            var graphic = collectable as BubbleGraphic;
            if (graphic != null)
            {
                if (graphic.m_bubbleEntity == null)
                {
                    return;
                }
                graphic.m_bubbleEntity.DestroyBubble();
            }

            int score = collector.m_baseScore;
            this.FindObjectOfTypeInCache<BubbleScoreManager>().AddScore(score);

            // One label per bucket adds up the catches that come close together.
            if (collector.m_scoreEntity == null)
            {
                var entity = _scoreEntityPrefab.SpawnEntity<BucketScoreEntity>();
                entity.transform.SetParent(collector.m_scoreSpawnPoint.transform, false);
                entity.transform.localPosition = Vector3.zero;
                collector.m_scoreEntity = entity;
            }
            collector.m_scoreEntity.AddScore(collector, score);
        }

        /// <summary>
        /// Puts the buckets on the bottom edge of the game frame.
        /// </summary>
        public override void LayoutCollector()
        {
            Rect frame = this.FindObjectOfTypeInCache<GamePlayUIManager>().m_gameFrame;
            transform.DOKill();
            transform.position = new Vector3(frame.center.x, frame.yMin, transform.position.z);
            m_showLocalPosition = transform.localPosition;
            if (m_state == PanelState.Closed)
            {
                transform.localPosition = GetHideLocalPosition();
            }
        }

        public override void Show(bool instant)
        {
            base.Show(instant);
            MoveTo(m_showLocalPosition, instant);
        }

        public override void Hide(bool instant)
        {
            base.Hide(instant);
            MoveTo(GetHideLocalPosition(), instant);
        }

        private Vector3 GetHideLocalPosition()
        {
            return m_showLocalPosition - new Vector3(0, _hideOffsetY, 0);
        }

        private void MoveTo(Vector3 localPosition, bool instant)
        {
            // z is left alone: the level start moves the row in depth while it scrolls.
            localPosition.z = transform.localPosition.z;
            transform.DOKill();
            if (instant)
            {
                transform.localPosition = localPosition;
            }
            else
            {
                transform.DOLocalMove(localPosition, _moveDuration).SetEase(Ease.OutBack);
            }
        }

        /// <summary>
        /// Shows each bucket's points for the given seconds, popping in when animated.
        /// </summary>
        public void ShowScoreIndicator(int seconds, bool animated)
        {
            StopAllCoroutines();
            StartCoroutine(ShowScoreIndicatorCoroutine(seconds, animated));
        }

        private IEnumerator ShowScoreIndicatorCoroutine(int seconds, bool animated)
        {
            foreach (var collector in m_collectors)
            {
                var label = collector.IndicatorScore;
                if (label == null)
                {
                    continue;
                }
                label.text = collector.m_baseScore.ToString();
                label.gameObject.SetActive(true);
                if (animated)
                {
                    label.transform.localScale = Vector3.zero;
                    label.transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack);
                }
            }
            yield return new WaitForSeconds(seconds);
            foreach (var collector in m_collectors)
            {
                if (collector.IndicatorScore != null)
                {
                    collector.IndicatorScore.gameObject.SetActive(false);
                }
            }
        }
    }
}
