/*
 * Base component for managers of bubble collectors. It keeps an opened or closed panel state,
 * which Awake and Show set to opened and Hide sets to closed, and offers overridable hooks for
 * bounds, collection and layout. By default the bounds are a zero-size box at the transform
 * position.
 */
using UnityEngine;

namespace SolneDex.Bubble.Play {
    public abstract class BaseBubbleCollectorManager : MonoBehaviour {

        public PanelState m_state { get; protected set; }

        public virtual Bounds GetBoundsInWorld(bool includeFront = true) {
            return new Bounds(this.transform.position, Vector3.zero);
        }
        public virtual Bounds GetCachedBoundsInWorld() {
            return this.GetBoundsInWorld();
        }

        public virtual void OnCollect(BubbleCollector collector, ICollectable collectable) {
        }

        public virtual void LayoutCollector() {

        }

        public virtual void Show(bool instant) {
            this.m_state = PanelState.Openned;
        }

        public virtual void Hide(bool instant) {
            this.m_state = PanelState.Closed;
        }

        void Awake() {
            this.m_state = PanelState.Openned;
        }
    }
}
