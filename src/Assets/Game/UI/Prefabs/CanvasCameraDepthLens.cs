using DALRARA.SwitchBlade.Util.Lenses;

public class CanvasCameraDepthLens : Lens
{
	public int Layer;
	public float Size;
	public bool CountsAsLayerable;
}
