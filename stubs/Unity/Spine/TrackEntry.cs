// Stand-in for the Spine runtime's TrackEntry (headless engine stand-in): one animation playing
// or queued on a track of an AnimationState, with its own Start/End/Complete events.
namespace Spine
{
    public class TrackEntry
    {
        internal TrackEntry next;

        internal TrackEntry(int trackIndex, Animation animation, bool loop)
        {
            TrackIndex = trackIndex;
            Animation = animation;
            Loop = loop;
            TimeScale = 1f;
        }

        public int TrackIndex { get; private set; }
        public Animation Animation { get; private set; }
        public bool Loop { get; set; }
        public float TimeScale { get; set; }
        /// <summary>Seconds played since the entry became current.</summary>
        public float Time { get; set; }
        /// <summary>For a queued entry, seconds into the previous entry at which it starts.</summary>
        public float Delay { get; set; }
        public float EndTime { get { return Animation.Duration; } }
        public bool IsComplete { get { return Time >= EndTime; } }

        public event AnimationState.StartEndDelegate Start;
        public event AnimationState.StartEndDelegate End;
        public event AnimationState.CompleteDelegate Complete;

        internal void OnStart(AnimationState state, int index) { if (Start != null) Start(state, index); }

        internal void OnEnd(AnimationState state, int index) { if (End != null) End(state, index); }

        internal void OnComplete(AnimationState state, int index, int loopCount) { if (Complete != null) Complete(state, index, loopCount); }

        public override string ToString() { return Animation.Name; }
    }
}
