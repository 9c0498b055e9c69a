/*
 * Animator state behaviour that, when the state enters or updates with normalized time below
 * MinimumTimeInState, cross-fades instantly into the same state at that normalized time and
 * evaluates it, so playback never runs before that point.
 */
using UnityEngine;

public class SkipToMinimumTimeInState : StateMachineBehaviour
{
    public float MinimumTimeInState = 1;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (stateInfo.normalizedTime < MinimumTimeInState)
        {
            animator.CrossFade(stateInfo.shortNameHash, 0, layerIndex, MinimumTimeInState);
            animator.Update(0);
        }
    }

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (stateInfo.normalizedTime < MinimumTimeInState)
        {
            animator.CrossFade(stateInfo.shortNameHash, 0, layerIndex, MinimumTimeInState);
            animator.Update(0);
        }
    }
}
