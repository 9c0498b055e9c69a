/*
 * Scales an integer damage amount by an inspector-set multiplier chosen by DamageType and returns
 * the result as a decimal.
 */
using UnityEngine;
using System;

[Serializable]
public class PointVaultFilter
{
    public float RedMultiplier = 1.0f;
    public float GreenMultiplier = 1.0f;
    public float BlueMultiplier = 1.0f;
    public float PurpleMultiplier = 1.0f;
    public float NeutralMultiplier = 1.0f;

    public decimal FilterDamage(DamageType type, int amount)
    {
        decimal multiplier;

        switch (type)
        {
            case DamageType.Red:
                multiplier = (decimal)RedMultiplier;
                break;
            case DamageType.Green:
                multiplier = (decimal)GreenMultiplier;
                break;
            case DamageType.Blue:
                multiplier = (decimal)BlueMultiplier;
                break;
            case DamageType.Purple:
                multiplier = (decimal)PurpleMultiplier;
                break;
            // Any type other than the four listed, not only a neutral one, uses NeutralMultiplier.
            default:
                multiplier = (decimal)NeutralMultiplier;
                break;
        }

        // Example: an amount of 10 with RedMultiplier 1.5 gives 15. The float-to-decimal cast
        // throws OverflowException for NaN, infinity or values beyond decimal's range.
        return (decimal)amount * multiplier;
    }
}
