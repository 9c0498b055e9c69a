namespace DALRARA.SwitchBlade.Util.Lenses
{
	public class PriorityFloatLens : Lens
	{
		public int Priority { get; private set; }

		public float Value { get; private set; }

		public void LoadLens(int priority, float value)
		{
			Priority = priority;
			Value = value;
		}
	}
}
