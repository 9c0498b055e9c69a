/*
 * Tracks which visual status types are shown, keeping one lens manager per type; a type counts as
 * active while its manager holds any lenses. A bag may have a parent, and the parent's active
 * types are included in the result. Listeners on OnLensChange hear about each checkout and each
 * lens ending.
 */
using DALRARA.SwitchBlade.Util.Lenses;
using System;
using System.Collections.Generic;
using UnityEngine;

public class VisualStatusEffectBag
{
    private VisualStatusEffectBag parent;
    private Dictionary<StatusEffectVisualType, Sprite> statusEffectSprites;
    private Dictionary<StatusEffectVisualType, LensManager<Lens>> activeVisualStatuses;

    public event Action OnLensChange = () => { };

    public VisualStatusEffectBag(VisualStatusEffectBag parent = null)
    {
        this.parent = parent;
        statusEffectSprites = new Dictionary<StatusEffectVisualType, Sprite>();
        activeVisualStatuses = new Dictionary<StatusEffectVisualType, LensManager<Lens>>();
    }

    public List<StatusEffectVisualType> GetActiveStatus()
    {
        List<StatusEffectVisualType> active = new List<StatusEffectVisualType>();
        // Parent types are added first, and the Contains check below keeps a type held by both
        // bags from appearing twice.
        if (parent != null)
        {
            active.AddRange(parent.GetActiveStatus());
        }
        foreach (var kvP in activeVisualStatuses)
        {
            if (!active.Contains(kvP.Key) && kvP.Value.Lenses.Count > 0)
            {
                active.Add(kvP.Key);
            }
        }
        return active;
    }

    /**
        Returns a lens representing this visual status. Hold onto it to keep the status displayed, then Finish() it.
    */
    public Lens CheckOutStatusLens(StatusEffectVisualType withType)
    {
        // Managers are created on a type's first checkout and stay in the dictionary after their
        // lenses end; an empty manager then simply stops counting as active.
        if (!activeVisualStatuses.ContainsKey(withType))
        {
            activeVisualStatuses.Add(withType, new LensManager<Lens>());
        }
        var returnee = activeVisualStatuses[withType].CreateLens();
        // Raised once on checkout and again through Always when the lens ends, so a listener sees
        // both the show and the hide.
        OnLensChange();
        returnee.Always(() =>
        {
            OnLensChange();
        });
        return returnee;
    }
}
