// Stand-in for the Spine runtime's AnimationState (headless engine stand-in): per-track current
// and queued animations; Update (driven by the skeleton components on the frame loop) advances
// them, fires Complete each time an animation's duration passes (every loop when looping) and
// starts queued entries; Start fires when an entry becomes current, End when it is replaced or
// cleared.
namespace Spine
{
    public class AnimationState
    {
        public delegate void StartEndDelegate(AnimationState state, int trackIndex);
        public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);

        private readonly ExposedList<TrackEntry> tracks = new ExposedList<TrackEntry>();

        public AnimationState() { TimeScale = 1f; }

        public float TimeScale { get; set; }
        public ExposedList<TrackEntry> Tracks { get { return tracks; } }

        public event StartEndDelegate Start;
        public event StartEndDelegate End;
        public event CompleteDelegate Complete;

        public void Update(float delta)
        {
            delta *= TimeScale;
            for (var i = 0; i < tracks.Count; i++)
            {
                var entry = tracks.Items[i];
                if (entry == null)
                    continue;
                var last = entry.Time;
                entry.Time += delta * entry.TimeScale;
                var duration = entry.EndTime;
                if (duration > 0f)
                {
                    var loops = (int)(entry.Time / duration);
                    if (entry.Loop ? loops > (int)(last / duration) : last < duration && entry.Time >= duration)
                    {
                        entry.OnComplete(this, i, loops);
                        if (Complete != null)
                            Complete(this, i, loops);
                    }
                }
                // A Complete handler may have replaced or cleared this track.
                if (i >= tracks.Count || tracks.Items[i] != entry)
                    continue;
                var next = entry.next;
                if (next != null && entry.Time >= next.Delay)
                {
                    next.Time = entry.Time - next.Delay;
                    SetCurrent(i, next);
                }
            }
        }

        /// <summary>The entry playing on the track, or null.</summary>
        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex < tracks.Count ? tracks.Items[trackIndex] : null;
        }

        /// <summary>Plays the animation on the track at once, dropping what was queued there.</summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var entry = new TrackEntry(trackIndex, new Animation(animationName, Animation.DefaultDuration), loop);
            SetCurrent(trackIndex, entry);
            return entry;
        }

        /// <summary>Queues the animation after the track's last entry; a delay of 0 or less starts it
        /// when the previous entry's duration (one loop if looping) has passed, plus the delay.</summary>
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            var entry = new TrackEntry(trackIndex, new Animation(animationName, Animation.DefaultDuration), loop);
            var last = GetCurrent(trackIndex);
            if (last == null)
            {
                SetCurrent(trackIndex, entry);
                return entry;
            }
            while (last.next != null)
                last = last.next;
            last.next = entry;
            entry.Delay = delay <= 0f ? delay + last.EndTime : delay;
            return entry;
        }

        public void ClearTrack(int trackIndex)
        {
            var current = GetCurrent(trackIndex);
            if (current == null)
                return;
            tracks.Items[trackIndex] = null;
            current.next = null;
            current.OnEnd(this, trackIndex);
            if (End != null)
                End(this, trackIndex);
        }

        public void ClearTracks()
        {
            for (var i = 0; i < tracks.Count; i++)
                ClearTrack(i);
            tracks.Clear();
        }

        private void SetCurrent(int index, TrackEntry entry)
        {
            if (index >= tracks.Count)
                tracks.Resize(index + 1);
            var current = tracks.Items[index];
            tracks.Items[index] = entry;
            if (current != null)
            {
                if (current.next != entry)
                    current.next = null;
                current.OnEnd(this, index);
                if (End != null)
                    End(this, index);
            }
            if (tracks.Items[index] != entry)
                return;
            entry.OnStart(this, index);
            if (Start != null)
                Start(this, index);
        }
    }
}
