/*
 * Turns 2D trigger contacts with hang-layer objects into collections. Each such hit spawns an
 * optional particle effect at the score spawn point, passes the collectable to the manager found
 * among the parents in Awake, and plays a plop sound. Ordinary collisions play a bounce sound
 * instead. Each of the two sounds plays at most once per frame, tracked by the last frame count it
 * played in.
 */
using UnityEngine;
using SolneDex.Bubble.Audio;
using TMPro;

namespace SolneDex.Bubble.Play {
    public class BubbleCollector : MonoBehaviour {
        [SerializeField] private GameObject _scoreSpawnPoint;
        [SerializeField] private int _baseScore;
        [SerializeField] private SfxSoundType _bounceSoundType;
        [SerializeField] private SfxSoundType _plopSoundType;
        [SerializeField] private int _multiply;

        public BaseBubbleCollectorManager m_collectorManager { get; private set; }

        public GameObject m_scoreSpawnPoint {
            get { return _scoreSpawnPoint; }
        }
        public int m_baseScore {
            get {
                // The score is the base value scaled by the multiplier, so a base of 10 and a
                // multiply of 3 give 30.
                return _baseScore * _multiply;
            }
        }

        public BucketScoreEntity m_scoreEntity { get; set; }

        private int m_lastPlayPlopFrameCount;
        private int m_lastPlayBounceFrameCount;

        public ParticleEntity m_particleCollectPrefab { get; set; }

        void Awake() {
            // A BaseBubbleCollectorManager must be on this object or one of its parents, because
            // OnTriggerEnter2D calls it without a check.
            m_collectorManager = GetComponentInParent<BaseBubbleCollectorManager>();
        }

        void Start() {
            this.m_lastPlayPlopFrameCount = 0;
            this.m_lastPlayBounceFrameCount = 0;
        }

        private void ShowCollectionEffect() {
            if (m_particleCollectPrefab == null) return;
            var particle = m_particleCollectPrefab.SpawnEntity<ParticleEntity>();
            if (particle == null) return;
            // The effect is parented without keeping its world position, and its local position is
            // then zeroed so that it sits exactly on the spawn point.
            particle.transform.SetParent(_scoreSpawnPoint.transform, false);
            particle.transform.localPosition = new UnityEngine.Vector3(0f, 0f, 0f);
        }

        void OnTriggerEnter2D(Collider2D other) {
            // Only objects on the hang layer are collected; everything else is ignored.
            if (other.gameObject.layer != BubbleLayer.Hang) return;
            // The search runs up through the parents, so a collider on a child of the collectable
            // still counts.
            var c = other.GetComponentInParent<ICollectable>();
            if (c == null) {
                Debug.LogError("Collision with hang layer, but it has no EntityBase");
                return;
            }
            this.ShowCollectionEffect();
            m_collectorManager.OnCollect(this, c);

            // Several collections in the same frame produce only one plop sound.
            if (this.m_lastPlayPlopFrameCount != Time.frameCount) {
                this.m_lastPlayPlopFrameCount = Time.frameCount;
                Singleton<AudioManager>.Instance.PlaySound(this._plopSoundType, gameObject);
            }
        }

        void OnCollisionEnter2D(Collision2D coll) {

            if (this.m_lastPlayBounceFrameCount != Time.frameCount) {
                this.m_lastPlayBounceFrameCount = Time.frameCount;
                Singleton<AudioManager>.Instance.PlaySound(this._bounceSoundType, gameObject);
            }
        }

        public TextMeshPro IndicatorScore {
            get { return _indicatorScore; }
        }

        [SerializeField] private TextMeshPro _indicatorScore;
    }
}
