/*
 * Tracks a point meter that stays between 0 and the maximum, and switches between attack and
 * mayhem states. The state is mayhem when the points reach the maximum and attack otherwise. State
 * changes raise the activate or deactivate events through the observable's change callback. Two
 * lens lists act as locks: while any state-switch lock lens is alive the state is frozen, and
 * while any gain lock lens is alive AddPoints does nothing. Finishing a lens removes it and
 * evaluates the state again.
 */
using System;
using System.Collections.Generic;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.Util.Lenses;
using DALRARA.SwitchBlade.Util.Promise;
using UnityEngine;

public class MayhemSystem : IMayhemSystemInformation
{
    #region Zenject Members

    [SwitchBladeInject]
    IGridAction gridAction;

    [SwitchBladeInject]
    MMMTileManager tileManager;

    #endregion Zenject Members

    private ObservableStruct<float> mayhemPoints = new ObservableStruct<float>(0);
    public IObservableValue<float> MayhemPoints
    {
        get
        {
            return mayhemPoints;
        }
    }

    private float maxMayhemPoints;
    public float MaxMayhemPoints
    {
        get
        {
            return maxMayhemPoints;
        }
    }

    private ObservableStruct<MayhemSystemState> mayhemState = new ObservableStruct<MayhemSystemState>(MayhemSystemState.attack);
    public IObservableValue<MayhemSystemState> MayhemState
    {
        get
        {
            return mayhemState;
        }
    }

    public event Action OnMayhemModeActivate = delegate { };

    public event Action OnMayhemModeDeactivate = delegate { };

    public MayhemSystem(MayhemSystemSettings mayhemSystemSettings)
    {
        mayhemPoints.UpdateValue(mayhemSystemSettings.initialPoints);
        maxMayhemPoints = mayhemSystemSettings.maxPoints;

        // The handler is attached before the first UpdateMayhemState so that evaluation goes
        // through it too. During construction only the empty default event handlers are attached.
        mayhemState.OnValueChanged += MayhemState_OnValueChanged;

        UpdateMayhemState();
    }

    private void MayhemState_OnValueChanged()
    {
        if (mayhemState.Current == MayhemSystemState.mayhem)
        {
            OnMayhemModeActivate();
        }
        else
        {
            OnMayhemModeDeactivate();
        }
    }

    private List<Lens> LockStateSwitchLenses = new List<Lens>();

    public Lens RequestLockStateSwitchLens()
    {
        var lens = new Lens();

        LockStateSwitchLenses.Add(lens);

        lens.Always(() =>
                    {
                        LockStateSwitchLenses.Remove(lens);
                        UpdateMayhemState();
                    });
        
        return lens;
    }

    private List<Lens> LockMayhemGainLenses = new List<Lens>();

    /// <summary>
    /// Finishing this lens also evaluates the state again, even though points did not change while
    /// it was held.
    /// </summary>
    public Lens RequestLockMayhemGainLens()
    {
        var lens = new Lens();

        LockMayhemGainLenses.Add(lens);

        lens.Always(() =>
        {
            LockMayhemGainLenses.Remove(lens);
            UpdateMayhemState();
        });

        return lens;
    }

    private bool LockStateSwitch
    {
        get
        {
            return LockStateSwitchLenses.Count > 0;
        }
    }

    /// <summary>
    /// Ignores gain locks. The state drops to attack unless a state-switch lock lens is alive.
    /// </summary>
    public void ResetPoints()
    {
        mayhemPoints.UpdateValue(0);
        UpdateMayhemState();
    }

    /// <summary>
    /// Example with a maximum of 100: from 90, adding 20 stores 110, which is clamped to 100, and
    /// the state becomes mayhem. From 5, adding -10 stores -5, which is raised to 0. Observers of
    /// MayhemPoints can see the unclamped value before the clamp is written.
    /// </summary>
    public void AddPoints(float points)
    {
        if (LockMayhemGainLenses.Count > 0)
        {
            return;
        }

        mayhemPoints.UpdateValue(mayhemPoints.Current + points);
        if (mayhemPoints.Current >= maxMayhemPoints) mayhemPoints.UpdateValue(maxMayhemPoints);
        if (mayhemPoints.Current < 0) mayhemPoints.UpdateValue(0);
        UpdateMayhemState();
    }

    /// <summary>
    /// While locked the state stays as it is. If points reach the maximum while a lock is held, the
    /// state stays attack until the last lock lens finishes, and then it becomes mayhem.
    /// </summary>
    private void UpdateMayhemState()
    {
        if (!LockStateSwitch)
        {
            if (mayhemPoints.Current < maxMayhemPoints)
            {
                mayhemState.UpdateValue(MayhemSystemState.attack);
            }
            else
            {
                mayhemState.UpdateValue(MayhemSystemState.mayhem);
            }
        }
    }

    /// <summary>
    /// Return the same observables as the MayhemPoints and MayhemState properties.
    /// </summary>
    public IObservableValue<float> GetMayhemPoints()
    {
        return mayhemPoints;
    }

    public IObservableValue<MayhemSystemState> GetMayhemState()
    {
        return mayhemState;
    }
}
