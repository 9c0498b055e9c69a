using System;
using Amazon.APIGateway;
using DALRARA.SwitchBlade.Util.Promise;
using Zenject;

namespace SwitchBlade.Online.AWS
{
	public class AWSAPIGatewayRemoteMethod : IRemoteMethod
	{
		private readonly AWSCognitoIdentity identity;
		private readonly string rootUri;

		public AWSAPIGatewayRemoteMethod(AWSCognitoIdentity identity, string rootUri, string name)
		{
			this.identity = identity;
			this.rootUri = rootUri;
			Name = name;
		}

		public string Name { get; private set; }

		public IPromise<string> Invoke(string jsonPayload)
		{
			var deferred = new Deferred<string>();
			identity.SignIn()
				.Done(identityId => LocalApiGateway.Invoke(rootUri, Name, identityId, jsonPayload, response =>
				{
					if (response.StatusCode >= 200 && response.StatusCode < 300)
					{
						deferred.Resolve(response.Body);
					}
					else
					{
						deferred.Reject(new Exception("Remote method " + Name + " failed (" + response.StatusCode + "): " + response.Body));
					}
				}))
				.Fail(error => deferred.Reject(error));
			return deferred;
		}
	}

	public class AWSAPIGatewayRemoteMethodFactory : RemoteMethodFactory
	{
		private readonly AWSCognitoIdentity identity;
		private readonly string rootUri;

		public AWSAPIGatewayRemoteMethodFactory(AWSCognitoIdentity identity, string rootUri)
		{
			this.identity = identity;
			this.rootUri = rootUri;
		}

		public override IRemoteMethod Create(string methodName)
		{
			return new AWSAPIGatewayRemoteMethod(identity, rootUri, methodName);
		}
	}

	public class AWSAPIGatewayRemoteMethodInstaller : Installer<AWSRegion, string, AWSAPIGatewayRemoteMethodInstaller>
	{
		private readonly string rootUri;

		public AWSAPIGatewayRemoteMethodInstaller(AWSRegion region, string rootUri)
		{
			this.rootUri = rootUri;
		}

		public override void InstallBindings()
		{
			Container.Bind<RemoteMethodFactory>().FromMethod(c =>
				new AWSAPIGatewayRemoteMethodFactory(c.Container.Resolve<AWSCognitoIdentity>(), rootUri)).AsSingle();
		}
	}
}
