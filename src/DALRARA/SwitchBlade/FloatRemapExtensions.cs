namespace DALRARA.SwitchBlade
{
	public static class FloatRemapExtensions
	{
		public static float Remap(this float value, float fromMin, float fromMax, float toMin, float toMax)
		{
			return toMin + (value - fromMin) * (toMax - toMin) / (fromMax - fromMin);
		}
	}
}
