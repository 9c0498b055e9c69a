/*
 * A colour request with a float priority; CharacterSpineAnimation follows its observable colour,
 * and among active lenses the lowest priority value wins.
 */
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.Util.Lenses;
using UnityEngine;

public class SpineColourLens : Lens
{
    public ObservableStruct<Color> SpineColour;
    public float Priority;
    
    public SpineColourLens(Color color, float priority)
    {
        Priority = priority;
        SpineColour = new ObservableStruct<Color>(default(Color));
        SpineColour.UpdateValue(color);
    }
}
