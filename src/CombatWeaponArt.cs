/*
 * Plays states on a weapon's Animator and reports when they finish. Initialization plays the start
 * state. PreformAnimationState re-enables the animator, runs a coroutine and returns a promise.
 * The coroutine resolves it when the state reaches its end, is left, or a transition starts.
 * StopAllAnimation disables the animator until the next PreformAnimationState call.
 */
using System.Collections;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util.Promise;
using UnityEngine;

public class CombatWeaponArt : SwitchBladeInitializableBehaviour
{
  [SerializeField] private Animator weaponAnimator;
  [SerializeField] private string startState;
  [SerializeField] private string animatorVisibilityBoolean;

  protected override void Initialized()
  {
    base.Initialized();
    weaponAnimator.Play(startState);
  }

  public IPromise PreformAnimationState(string animationState)
  {
    weaponAnimator.enabled = true;
    Deferred animationFinishedCallback = new Deferred();
    StartCoroutine(PlayAnimationState(animationState, animationFinishedCallback));
    return animationFinishedCallback;
  }

  public void StopAllAnimation()
  {
    weaponAnimator.StopPlayback();
    weaponAnimator.enabled = false;
  }

  private IEnumerator PlayAnimationState(string animationState, Deferred resolveWhenFinished)
  {
    AnimatorStateInfo currentState = weaponAnimator.GetCurrentAnimatorStateInfo(0);
    // A state that is already playing is not restarted. After Play, the coroutine waits one frame
    // because the Animator's state info only reflects the new state after its next update.
    if (!currentState.IsName(animationState))
    {
      weaponAnimator.Play(animationState, 0);
      yield return null;
      currentState = weaponAnimator.GetCurrentAnimatorStateInfo(0);
    }
    // Stops at normalizedTime 1, so a looping state resolves after its first cycle.
    while (currentState.IsName(animationState) && !weaponAnimator.IsInTransition(0) && currentState.normalizedTime < 1)
    {
      yield return null;  
      currentState = weaponAnimator.GetCurrentAnimatorStateInfo(0);
    }
    
    // Resolves whatever ended the wait. If the GameObject is deactivated first, Unity stops the
    // coroutine and this line is never reached.
    resolveWhenFinished.Resolve();
  }
}
