// Stand-in for Unity's StateMachineBehaviour (headless engine stand-in): a script on an animator
// state; the stand-in's Animator tells it when a state is entered.
namespace UnityEngine
{
    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }
}
