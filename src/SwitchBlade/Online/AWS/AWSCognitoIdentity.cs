using Amazon.CognitoIdentity;
using DALRARA.SwitchBlade.Util.Promise;
using Zenject;

namespace SwitchBlade.Online.AWS
{
	public class AWSCognitoIdentity
	{
		private readonly CognitoAWSCredentials credentials;
		private Deferred<string> signIn;

		public AWSCognitoIdentity(IAWSCognitoConfigMapper config)
		{
			credentials = new CognitoAWSCredentials(config.IdentityPoolId, config.CognitoRegion.SystemName());
		}

		public IPromise<string> SignIn()
		{
			if (signIn != null && !signIn.IsRejected())
			{
				return signIn;
			}
			var attempt = new Deferred<string>();
			signIn = attempt;
			credentials.GetIdentityIdAsync((identityId, error) =>
			{
				if (error != null)
				{
					attempt.Reject(error);
				}
				else
				{
					attempt.Resolve(identityId);
				}
			});
			return attempt;
		}
	}

	public class AWSCoreInstaller : Installer<AWSCoreInstaller>
	{
		public override void InstallBindings()
		{
			Container.Bind<AWSCognitoIdentity>().AsSingle();
		}
	}
}
