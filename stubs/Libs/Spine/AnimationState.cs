// Stands in for Spine's AnimationState: tracks of named animations that complete after a fixed time, no rendering.
using System.Collections.Generic;

namespace Spine
{
    public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);

    public class AnimationState
    {
        // Every animation lasts this long, as no skeleton data is loaded.
        internal const float AnimationDuration = 0.5f;

        readonly List<TrackEntry> m_tracks = new List<TrackEntry>();

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            while (m_tracks.Count <= trackIndex)
            {
                m_tracks.Add(null);
            }
            var entry = new TrackEntry(new Animation(animationName), loop);
            m_tracks[trackIndex] = entry;
            return entry;
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex < m_tracks.Count ? m_tracks[trackIndex] : null;
        }

        // A looping animation completes at the end of each loop, another one once.
        internal void Update(float deltaTime)
        {
            for (int i = 0; i < m_tracks.Count; i++)
            {
                var entry = m_tracks[i];
                if (entry == null || entry.m_done) continue;
                entry.m_time += deltaTime;
                // The small margin keeps summed frame times from missing the end by a rounding error.
                while (entry.m_time >= AnimationDuration - 1e-4f && !entry.m_done && m_tracks[i] == entry)
                {
                    entry.m_time -= AnimationDuration;
                    entry.m_loopCount++;
                    entry.m_done = !entry.m_loop;
                    entry.RaiseComplete(this, i);
                }
            }
        }
    }
}
