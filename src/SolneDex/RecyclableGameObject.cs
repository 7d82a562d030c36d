/*
 * Base for pooled game objects. OnSpawnInPool records the owning pool and calls OnSpawn, which
 * marks the object spawned, makes a fresh RecyclableGameObjectRef pointing at it and raises the
 * spawn event. OnDespawn reverses this: it empties that ref, raises the despawn event and forgets
 * the pool. Code that holds a ref can therefore tell whether the object is still in the same life
 * cycle. The Transform is cached so repeated access skips GetComponent.
 */
namespace SolneDex {
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class RecyclableGameObject : MonoBehaviour {

        [System.NonSerialized]
        private FastPool _pool;

        private Transform _cachedTr;
        /// <summary>
        /// Fetched lazily, so access before Awake has run still returns the Transform.
        /// </summary>
        public Transform m_cachedTr {
            get {
                if (_cachedTr == null) {
                    _cachedTr = GetComponent<Transform>();
                }

                return _cachedTr;
            }
        }

        protected RecyclableGameObjectRef m_ref;
        public RecyclableGameObjectRef GetRef() {
            return m_ref;
        }

        public FastPool GetPool() {
            return _pool;
        }
        public void SetPool(FastPool pool) {
            _pool = pool;
        }

        public event System.Action m_onSpawnEvent;
        public event System.Action m_onDespawnEvent;

        public bool IsSpawned { get; protected set; }

        public virtual void OnSpawnInPool(FastPool pool) {
            _pool = pool;
            OnSpawn();
        }

        public virtual void OnSpawn() {
            IsSpawned = true;

            // Each spawn gets a new ref object. Refs handed out in an earlier life keep their
            // emptied state and stay invalid.
            m_ref = new RecyclableGameObjectRef();
            m_ref.m_refObject = this;

            // invoke event
            if (this.m_onSpawnEvent != null) {
                this.m_onSpawnEvent();
            }
        }

        /// <summary>
        /// OnSpawn must have run first; otherwise m_ref is null and this throws.
        /// </summary>
        public virtual void OnDespawn() {
            IsSpawned = false;

            // Emptying the shared ref before dropping it makes every copy held elsewhere report
            // IsValid false.
            m_ref.m_refObject = null;
            m_ref = null;

            // invoke event
            if (this.m_onDespawnEvent != null) {
                this.m_onDespawnEvent();
            }

            // The pool is cleared only after the despawn event, so handlers can still read
            // GetPool.
            _pool = null;
        }

        protected virtual void Awake() {
            if (_cachedTr == null) {
                _cachedTr = GetComponent<Transform>();
            }
        }

        #region Scene Action
        /// <summary>
        /// Call Despawn function to this game object with delay.
        /// </summary>
        public void DespawnWithDelay(float seconds) {
            StartCoroutine(DespawnWithDelayCoroutine(seconds));
        }

        /// <summary>
        /// The coroutine runs on this component. If the object is deactivated or destroyed before
        /// the wait ends, Unity stops it and the despawn never happens.
        /// </summary>
        IEnumerator DespawnWithDelayCoroutine(float seconds) {
            yield return new WaitForSeconds(seconds);
            this.Despawn();
        }
        #endregion


    }


    public class RecyclableGameObjectRef {
        public RecyclableGameObject m_refObject;

        public bool IsValid() {
            // UnityEngine.Object overloads ==, so a destroyed object also counts as invalid, not
            // only a cleared field.
            return m_refObject != null;
        }
    }
}
