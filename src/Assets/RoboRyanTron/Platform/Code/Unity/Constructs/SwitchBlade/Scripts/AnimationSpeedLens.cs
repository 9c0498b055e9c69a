using DALRARA.SwitchBlade.Util.Lenses;

public class AnimationSpeedLens : Lens
{
	public int Priority;
	public float SpeedMultiplier = 1f;
}
