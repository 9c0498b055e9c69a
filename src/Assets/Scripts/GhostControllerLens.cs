/*
 * An enable flag with a priority. Both are observable, so SpineGhostController recomputes ghosting
 * when either one changes.
 */
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.Util.Lenses;

public class GhostControllerLens : Lens
{
    ObservableStruct<bool> observableEnable = new ObservableStruct<bool>(false);
    ObservableStruct<int> observablePriority = new ObservableStruct<int>(0);

    /// <summary>
    /// Assigns through the property setters, so the observables hold the constructor values from
    /// the start.
    /// </summary>
    public GhostControllerLens(bool enable, int priority)
    {
        Enable = enable;
        Priority = priority;
    }

    public bool Enable
    {
        get { return observableEnable.Current; }
        set { observableEnable.UpdateValue(value); }
    }

    public int Priority
    {
        get { return observablePriority.Current; }
        set { observablePriority.UpdateValue(value); }
    }

    public IObservableValue<bool> ObservableEnable
    {
        get
        {
            return observableEnable;
        }
    }

    public IObservableValue<int> ObservablePriority
    {
        get
        {
            return observablePriority;
        }
    }
}
