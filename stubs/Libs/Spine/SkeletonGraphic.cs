// Stands in for Spine's SkeletonGraphic UI component: runs its AnimationState on the frames, draws nothing.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonGraphic : MonoBehaviour
    {
        AnimationState m_state;

        public AnimationState AnimationState
        {
            get { return m_state ?? (m_state = new AnimationState()); }
        }

        void Update()
        {
            if (m_state != null) m_state.Update(Time.deltaTime);
        }
    }
}
