/*
 * An observable count of queued attacks, plus attack counts and damage amounts per DamageType.
 */
using DALRARA.SwitchBlade.Util;
using UnityEngine;

public interface IRhythmSystemInformationProvider
{
    IObservableValue<int> AttacksInQueue { get; }
    int GetNumberOfAttacks(DamageType damageType);
    int GetAmountOfDamage(DamageType damageType);
}
