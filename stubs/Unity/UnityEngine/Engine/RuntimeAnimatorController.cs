// Stand-in for Unity's RuntimeAnimatorController (headless engine stand-in): an animator controller
// asset; the stand-in has no state-machine data, only the clips it is given.
namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        protected internal RuntimeAnimatorController() { }

        public virtual AnimationClip[] animationClips { get { return new AnimationClip[0]; } }
    }
}
