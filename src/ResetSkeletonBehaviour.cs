/*
 * Animator state behaviour. On entering its state it raises OnStateEnterEvent if anyone
 * subscribed; otherwise it calls OnResetSkeletonStateEnter on the animator's
 * CharacterAnimationController.
 */
using System;
using Com.LuisPedroFonseca.ProCamera2D;
using EatMe.Character;
using UnityEngine.Events;
using BranoVex.Util.TaskManager;
using UnityEngine;

public class ResetSkeletonBehaviour : StateMachineBehaviour
{

    public event Action OnStateEnterEvent;

    CharacterAnimationController animationController = null;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);

        if (OnStateEnterEvent != null)
        {
            OnStateEnterEvent();
        }
        else if (animator != null)
        {
            if (animationController == null)
            {
                // Looked up on the first entry and cached for later ones; it stays null-checked in
                // case the component is missing.
                animationController = animator.GetComponent<CharacterAnimationController>();
            }

            if (animationController != null)
            {
                animationController.OnResetSkeletonStateEnter();
            }
        }
    }
}
