using DALRARA.SwitchBlade.Util.Promise;

namespace SwitchBlade.Online
{
	public interface IRemoteMethod
	{
		string Name { get; }

		IPromise<string> Invoke(string jsonPayload);
	}

	public abstract class RemoteMethodFactory
	{
		public abstract IRemoteMethod Create(string methodName);
	}
}
