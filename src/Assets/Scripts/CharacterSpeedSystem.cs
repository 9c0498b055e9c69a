/*
 * Combines speed-delta lenses into one observable action speed, equal to 1 plus the sum of all
 * deltas. It is recomputed when a lens is requested, when a lens's value changes and when a lens
 * is removed.
 */
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util;
using System.Collections.Generic;
using System.Linq;

public class CharacterSpeedSystem : SwitchBladeInitializableBehaviour
{
    List<CharacterSpeedLens> SpeedChangeLenses = new List<CharacterSpeedLens>();
    ObservableStruct<float> actionSpeed = new ObservableStruct<float>();

    protected override void Initialized()
    {
        base.Initialized();
        CalculateActionSpeed();
    }

    public CharacterSpeedLens RequestSpeedChangeLens(float speedDelta)
    {
        var lens = new CharacterSpeedLens(speedDelta);
        SpeedChangeLenses.Add(lens);
        lens.Promise.Always(() =>
        {
            SpeedChangeLenses.Remove(lens);
            CalculateActionSpeed();
        });
        lens.ObservableSpeedValue.OnValueChanged += () => { CalculateActionSpeed(); };
        CalculateActionSpeed();
        return lens;
    }

    void CalculateActionSpeed()
    {
        // For example, deltas of +0.5 and -0.25 give 1.25. With no lenses the speed is 1.
        var totalDelta = 1f + SpeedChangeLenses.Sum(x => x.SpeedValue);
        actionSpeed.UpdateValue(totalDelta);
    }

    public IObservableValue<float> ActionSpeed { get { return actionSpeed; } }
}
