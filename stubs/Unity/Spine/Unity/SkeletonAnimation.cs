// Stand-in for Spine.Unity's SkeletonAnimation (headless engine stand-in): a SkeletonRenderer
// with an AnimationState that the frame loop advances each Update; AnimationName reads and sets
// track 0.
using System;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonAnimation : SkeletonRenderer
    {
        [NonSerialized] public AnimationState state;

        [SerializeField] private string _animationName;

        public bool loop;
        public float timeScale = 1f;

        public AnimationState AnimationState
        {
            get
            {
                Initialize(false);
                return state;
            }
        }

        /// <summary>The animation on track 0 (null when the track is empty); setting it plays the
        /// animation with loop, and null or "" clears the track.</summary>
        public string AnimationName
        {
            get
            {
                if (state == null)
                    return _animationName;
                var entry = state.GetCurrent(0);
                return entry == null ? null : entry.Animation.Name;
            }
            set
            {
                _animationName = value;
                if (state == null)
                    return;
                if (string.IsNullOrEmpty(value))
                    state.ClearTrack(0);
                else
                    state.SetAnimation(0, value, loop);
            }
        }

        public override void Initialize(bool overwrite)
        {
            if (valid && !overwrite)
                return;
            base.Initialize(overwrite);
            state = new AnimationState();
            if (!string.IsNullOrEmpty(_animationName))
                state.SetAnimation(0, _animationName, loop);
        }

        private void Update()
        {
            if (valid)
                state.Update(Time.deltaTime * timeScale);
        }
    }
}
