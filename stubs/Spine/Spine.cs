// Stand-in for the Spine runtime (a renderer): records which animation plays on each track, draws nothing.
using System.Collections.Generic;

namespace Spine
{
    public class TrackEntry
    {
        public string AnimationName;
        public bool Loop;
    }

    public class AnimationState
    {
        private readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            TrackEntry entry = new TrackEntry { AnimationName = animationName, Loop = loop };
            tracks[trackIndex] = entry;
            return entry;
        }

        // Host side: the animation playing on a track (null when none) and whether it loops.
        public string Current(int track)
        {
            return tracks.TryGetValue(track, out TrackEntry entry) ? entry.AnimationName : null;
        }

        public bool Loop(int track)
        {
            return tracks.TryGetValue(track, out TrackEntry entry) && entry.Loop;
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonGraphic : UnityEngine.MonoBehaviour
    {
        private Spine.AnimationState animationState;

        public Spine.AnimationState AnimationState
        {
            get
            {
                if (animationState == null)
                {
                    animationState = new Spine.AnimationState();
                }
                return animationState;
            }
        }
    }
}
