/*
 * A lens with a fixed priority and a normalized zoom that can be changed. Setting
 * ZoomAmountNormalized updates the observable, and the camera controller listens to that
 * observable for lenses made by RequestZoomLens.
 */
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.Util.Lenses;

public class EnvironmentCameraZoomLens : Lens
{
	public EnvironmentCameraZoomLens (float zoomAmountNormalized, float priority)
	{
	    Priority = priority;
	    // The field initializer runs before this constructor body, so the observable already
	    // exists when it is written here.
	    observableZoomAmountNormalized.UpdateValue(zoomAmountNormalized);
	}

    private ObservableStruct<float> observableZoomAmountNormalized = new ObservableStruct<float>(0);
    public IObservableValue<float> ObservableZoomAmountNormalized
    {
        get { return observableZoomAmountNormalized; }
    }

    public float Priority { get; private set; }

    public float ZoomAmountNormalized
    {
        get { return observableZoomAmountNormalized.Current; }
        set { observableZoomAmountNormalized.UpdateValue(value); }
    }
}
