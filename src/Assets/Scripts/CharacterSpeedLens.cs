/*
 * One observable speed delta that feeds CharacterSpeedSystem. The constructor,
 * ChangeSpeedDeltaValue and the SpeedValue setter all write to the same observable.
 */
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.Util.Lenses;

public class CharacterSpeedLens : Lens
{
    ObservableStruct<float> observableSpeedDelta = new ObservableStruct<float>();


    public CharacterSpeedLens(float speedDelta)
    {
        observableSpeedDelta.UpdateValue(speedDelta);
    }

    public void ChangeSpeedDeltaValue(float speedDelta)
    {
        observableSpeedDelta.UpdateValue(speedDelta);
    }

    public float SpeedValue
    {
        get { return observableSpeedDelta.Current; }
        set { observableSpeedDelta.UpdateValue(value); }
    }

    public IObservableValue<float> ObservableSpeedValue
    {
        get
        {
            return observableSpeedDelta;
        }
    }
}
