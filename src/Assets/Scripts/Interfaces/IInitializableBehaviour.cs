/*
 * A behaviour with an explicit Initialize call and a flag that reports whether it has run.
 */
using Assets.Scripts.Framework;
using DALRARA.SwitchBlade;
using UnityEngine;
using UnityEngine.UI;

public interface IInitializableBehaviour
{
    bool IsInitialized { get; }

    void Initialize();
}
