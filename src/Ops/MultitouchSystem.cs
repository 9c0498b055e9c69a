/*
 * Lens that holds two settable values, a multitouch-active flag and an integer priority, and adds
 * no behavior beyond the Lens base it extends.
 */
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util.InputManagement;
using DALRARA.SwitchBlade.Util.Lenses;
using UnityEngine;

public class MutliTouchLens : Lens
{
    private bool multitouchActive;
    private int priority;

    public MutliTouchLens()
    {
    }
    
    public bool MultitouchActive { get { return multitouchActive; } set { multitouchActive = value; } }
    public int Priority { get { return priority; } set { priority = value; } }
}
