/*
 * Sets ghosting for every registered skeleton ghost from the highest-priority lens. The lenses are
 * sorted by priority on each update and the first lens's Enable is applied to all ghosts; with no
 * lens, ghosting is off. Lenses trigger an update when they change and unregister themselves
 * through Always.
 */
using DALRARA.SwitchBlade;
using Spine.Unity.Modules;
using System.Collections.Generic;

public class SpineGhostController : SwitchBladeInitializableBehaviour
{

    List<SkeletonGhost> skeletonGhosts = new List<SkeletonGhost>();
    List<GhostControllerLens> skeletonGhostLens = new List<GhostControllerLens>();
    protected override void Initialized()
    {
        base.Initialized();
    }

    public void AddSkeletonGhost(SkeletonGhost skeletonGhost)
    {
        skeletonGhosts.Add(skeletonGhost);
        // A newly added ghost takes on the current winning lens's state right away.
        UpdateGhostingOn(skeletonGhost);
    }

    public GhostControllerLens RequestGhostingLens(bool enable, int priority)
    {
        var lens = new GhostControllerLens(enable, priority);
        skeletonGhostLens.Add(lens);
        lens.ObservableEnable.OnValueChanged += UpdateGhosting;
        lens.ObservablePriority.OnValueChanged += UpdateGhosting;
        lens.Always(() =>
        {
            lens.ObservableEnable.OnValueChanged -= UpdateGhosting;
            lens.ObservablePriority.OnValueChanged -= UpdateGhosting;
            skeletonGhostLens.Remove(lens);
            UpdateGhosting();
        });
        UpdateGhosting();
        return lens;
    }

    /// <summary>
    /// Relies on the list having been sorted by UpdateGhosting, so that index 0 is the winning
    /// lens.
    /// </summary>
    void UpdateGhostingOn(SkeletonGhost skeletonGhost)
    {
        if (skeletonGhostLens.Count == 0)
        {
            skeletonGhost.ghostingEnabled = false;
        }
        else
        {
            skeletonGhost.ghostingEnabled = skeletonGhostLens[0].Enable;
        }
    }

    void UpdateGhosting()
    {
        // The descending sort puts the highest priority first. List.Sort is not stable, so equal
        // priorities have no fixed winner.
        skeletonGhostLens.Sort((lens1, lens2) => lens2.Priority.CompareTo(lens1.Priority));
        foreach (var skeletonGhost in skeletonGhosts)
        {
            UpdateGhostingOn(skeletonGhost);
        }
    }
}
