// Stand-in for Unity's AnimatorOverrideController (headless engine stand-in): a controller that
// replaces its base controller's clips by name.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        private readonly Dictionary<string, AnimationClip> overrides = new Dictionary<string, AnimationClip>();

        public AnimatorOverrideController() { }

        public AnimatorOverrideController(RuntimeAnimatorController controller)
        {
            runtimeAnimatorController = controller;
        }

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        /// <summary>The clip that replaces the base controller's clip of this name (null when none).</summary>
        public AnimationClip this[string name]
        {
            get
            {
                AnimationClip clip;
                return overrides.TryGetValue(name, out clip) ? clip : null;
            }
            set { overrides[name] = value; }
        }

        public override AnimationClip[] animationClips
        {
            get
            {
                var clips = new List<AnimationClip>();
                if (runtimeAnimatorController != null)
                    foreach (var c in runtimeAnimatorController.animationClips)
                    {
                        AnimationClip o;
                        clips.Add(c != null && overrides.TryGetValue(c.name, out o) && o != null ? o : c);
                    }
                // Override clips whose name matches no base clip are added here too, whereas Unity
                // lists only the base controller's clips with their overrides in place.
                foreach (var pair in overrides)
                    if (pair.Value != null && !clips.Contains(pair.Value))
                        clips.Add(pair.Value);
                return clips.ToArray();
            }
        }
    }
}
