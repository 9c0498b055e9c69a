/*
 * Holds a mutable list of the four colour damage types in the order Red, Purple, Green, Blue;
 * Neutral is not included.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BasicDamageTypes
{
    public List<DamageType> DamageTypes = new List<DamageType>
    {
        DamageType.Red,
        DamageType.Purple,
        DamageType.Green,
        DamageType.Blue,
    };
}
