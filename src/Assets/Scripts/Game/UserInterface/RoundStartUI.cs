/*
 * Shows the attack sprite, triggers the round animation and returns a promise. A coroutine
 * resolves that promise once the base layer has entered RoundStart and then reached EmptyDefault.
 */
using System.Collections;
using UnityEngine;
using DALRARA.SwitchBlade.Util.Promise;

public class RoundStartUI : MonoBehaviour
{
    [SerializeField]
    private GameObject attackSprite;

    [SerializeField]
    private Animator roundAnimator;

    public IPromise StartRound()
    {
        attackSprite.SetActive(true);
        Deferred ResolvedWhenDone = new Deferred();


        StartCoroutine(PlayAnimation(ResolvedWhenDone));

        return ResolvedWhenDone;
    }

    private IEnumerator PlayAnimation(Deferred ResolvedWhenDone)
    {
        roundAnimator.SetTrigger("Animate");

        AnimatorStateInfo currentState = roundAnimator.GetCurrentAnimatorStateInfo(0);

        // Entry is awaited first because, right after SetTrigger, the layer can still report its
        // earlier state, which could end the second wait at once.
        while (!currentState.IsName("RoundStart"))
        {
            yield return null;
            currentState = roundAnimator.GetCurrentAnimatorStateInfo(0);
        }

        while (!currentState.IsName("EmptyDefault"))
        {
            yield return null;
            currentState = roundAnimator.GetCurrentAnimatorStateInfo(0);
        }

        ResolvedWhenDone.Resolve();
    }
}
