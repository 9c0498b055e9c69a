/*
 * Turns a game object's combat logic on or off. This happens either at once when an action event
 * arrives or as a queue segment that waits for activation animations. Both paths call
 * CombatLogicActivenessUtility.ChangeCombatLogicActiveness with the configured object and flag.
 * The utility enables or disables behaviours under the object and tells activatable combat logic
 * its new target activeness. It returns a promise that settles when their pending animations do,
 * or one that is already resolved.
 */
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util.Promise;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// Enables/Disables a game object with an event
/// </summary>
public class OnActionChangeCombatLogicActiveness : MonoBehaviour, IActionResponder, IQueueSegmentCreator
{
    public GameObject Object;

    public bool MakeActive = true;

    public void DispatchEvent(ISwitchBladeWrapper provider = null)
    {
        CombatLogicActivenessUtility.ChangeCombatLogicActiveness(Object, MakeActive);
    }

    /// <summary>
    /// Each call builds a new segment, and the change happens only when the queue starts it.
    /// </summary>
    public IQueueSegment RequestQueueSegment()
    {
        return new ChangeActivenessSegment(Object, MakeActive);
    }
}

public class ChangeActivenessSegment : BaseSegment, IQueueSegment, IQueueSegmentLifetime
{
    private GameObject gameObject;
    private bool doEnable;
    private Deferred isFinished = new Deferred();

    public ChangeActivenessSegment(GameObject gameObject, bool doEnable, int priority = 0) : base(
        new QueueSegmentInfo(false, true, false, priority))
    {
        this.gameObject = gameObject;
        this.doEnable = doEnable;
    }
    public IPromise SegmentFinished { get { return isFinished; } }

    public string SegmentName { get { return "EnableDisableSegment"; } }

    public void RegenerateSegment()
    {
    }

    public void StartSegment()
    {
        // The segment ends with the same outcome as the utility's promise, so the queue waits for
        // pending animations to settle.
        isFinished.ResolveOrRejectWith(
            CombatLogicActivenessUtility.ChangeCombatLogicActiveness(gameObject, doEnable));
    }

    public void StopSegment()
    {
    }
}

public static class CombatLogicActivenessUtility
{
    public static IPromise ChangeCombatLogicActiveness(GameObject gameObject, bool makeActive)
    {
        var animatingPromises = new List<IPromise>();
        var bList = new List<Behaviour>();
        gameObject.GetComponentsInChildren(bList);
        if (makeActive)
        {
            // An already active object is left as it is. An inactive one has
            // InitializeChildren(true) called before it is set active.
            if (gameObject.activeSelf == false)
            {
                gameObject.InitializeChildren(true);
                gameObject.SetActive(true);
            }

            foreach (var b in bList)
            {
                if (b.enabled == false)
                {
                    b.enabled = true;
                }

                // Plain behaviours are only enabled. Combat logic is also told to become active,
                // and any still-pending animation promise it reports is collected for the result.
                var activateableCombatLogic = b as IActivatableCombatLogic;
                if (activateableCombatLogic != null)
                {
                    activateableCombatLogic.UpdateTargetActiveness(true);
                    var animatingPromise = activateableCombatLogic.IsAnimatingOrNull;
                    if (animatingPromise != null && animatingPromise.IsPending())
                    {
                        animatingPromises.Add(animatingPromise);
                    }
                }
            }
            // Example: two logic components still animating give a When over both promises. With
            // none animating, the code falls through to an already resolved promise.
            if (animatingPromises.Count > 0)
            {
                return Deferred.When(animatingPromises);
            }
        }
        else
        {
            // Deactivation never calls SetActive(false). It only touches behaviours that are
            // active and enabled.
            if (gameObject.activeSelf == true)
            {
                foreach (var b in bList)
                {
                    if (b.isActiveAndEnabled)
                    {
                        // Combat logic is not disabled directly: it is told to become inactive and
                        // may report an animation to wait on. Plain behaviours are switched off at
                        // once.
                        var activateableCombatLogic = b as IActivatableCombatLogic;
                        if (activateableCombatLogic != null)
                        {
                            activateableCombatLogic.UpdateTargetActiveness(makeActive);

                            var animatingPromise = activateableCombatLogic.IsAnimatingOrNull;
                            if (animatingPromise != null && animatingPromise.IsPending())
                            {
                                animatingPromises.Add(animatingPromise);
                            }
                        }
                        else if (b.enabled == true)
                        {
                            b.enabled = false;
                        }
                    }
                }

                if (animatingPromises.Count > 0)
                {
                    return Deferred.When(animatingPromises);
                }
            }
        }
        return new Deferred().Resolve();
    }
}
