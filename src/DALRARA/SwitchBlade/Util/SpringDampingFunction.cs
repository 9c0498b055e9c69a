namespace DALRARA.SwitchBlade.Util {
	public delegate T SpringDampingFunction<T>(T current, T target, ref T currentVelocity, float smoothTime, float maxSpeed, float deltaTime);
}
