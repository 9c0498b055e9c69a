/*
 * A lens that carries a fixed yaw angle and priority. The camera controller applies the
 * highest-priority one.
 */
using DALRARA.SwitchBlade.Util.Lenses;
using UnityEngine;

public class EnvironmentCameraPivotLens : Lens 
{
    public EnvironmentCameraPivotLens(float pivot, float priority)
    {
        Pivot = pivot;
        Priority = priority;
    }

    public float Pivot { get; private set; }
    public float Priority { get; private set; }
}
