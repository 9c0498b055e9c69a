/*
 * Holds serializable initial and maximum point settings, plus the two system states, mayhem and
 * attack.
 */
using DALRARA.SwitchBlade.Util;
using System;
using UnityEngine;

[Serializable]
public struct MayhemSystemSettings
{
    public float initialPoints;
    public float maxPoints;
}

public enum MayhemSystemState
{
    mayhem, attack
}
