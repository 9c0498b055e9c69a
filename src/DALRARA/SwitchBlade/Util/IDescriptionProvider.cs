namespace DALRARA.SwitchBlade.Util
{
	public interface IDescriptionProvider
	{
		IObservable<T> GetObservable<T>(string identifier = null);
	}
}
