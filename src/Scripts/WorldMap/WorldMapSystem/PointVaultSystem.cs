/*
 * A point vault entry made of a decimal amount and a damage type, plus four arithmetic operation
 * types.
 */
using DALRARA.SwitchBlade.Util;
using UnityEngine;
using UnityEngine.Assertions;

public struct PointVaultDatum
{
    public decimal Amount;
    public DamageType DamageType;
}

public enum PointVaultOperationType
{
    Addition,
    Subtraction,
    Multiplication,
    Division
}
