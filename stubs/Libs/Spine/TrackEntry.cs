// Stands in for Spine's TrackEntry: one animation playing on a track, with its Complete event.
namespace Spine
{
    public class TrackEntry
    {
        public Animation animation;
        public event CompleteDelegate Complete;

        internal readonly bool m_loop;
        internal float m_time;
        internal int m_loopCount;
        internal bool m_done;

        internal TrackEntry(Animation animation, bool loop)
        {
            this.animation = animation;
            m_loop = loop;
        }

        internal void RaiseComplete(AnimationState state, int trackIndex)
        {
            if (Complete != null) Complete(state, trackIndex, m_loopCount);
        }
    }
}
