/*
 * A location request with a priority. Both are observable, so CharacterController picks the
 * winning location again whenever either one changes.
 */
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.Util.Lenses;

public class CharacterLocationLens : Lens
{
    ObservableStruct<CharacterSystemLocation> observableLocation;
    public IObservableValue<CharacterSystemLocation> ObservableLocation
    {
        get { return observableLocation; }
    }
    ObservableStruct<int> observablePriority;
    public IObservableValue<int> ObservablePriority
    {
        get { return observablePriority; }
    }

    public CharacterLocationLens(CharacterSystemLocation location, int priority)
    {
        observableLocation = new ObservableStruct<CharacterSystemLocation>(location);
        observablePriority = new ObservableStruct<int>(priority);
    }

    /// <summary>
    /// The setters write through the observables, so listeners on ObservableLocation and
    /// ObservablePriority see every change.
    /// </summary>
    public CharacterSystemLocation Location
    {
        get { return observableLocation.Current; }
        set { observableLocation.UpdateValue(value); }
    }

    public int Priority
    {
        get { return observablePriority.Current; }
        set { observablePriority.UpdateValue(value); }
    }
}
