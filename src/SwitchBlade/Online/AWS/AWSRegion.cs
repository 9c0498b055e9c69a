namespace SwitchBlade.Online.AWS
{
	public enum AWSRegion
	{
		USEast1,
		USEast2,
		USWest1,
		USWest2,
		EUWest1,
		EUCentral1,
		APNortheast1,
		APSoutheast1,
		APSoutheast2
	}

	public static class AWSRegionExtensions
	{
		public static string SystemName(this AWSRegion region)
		{
			switch (region)
			{
				case AWSRegion.USEast1: return "us-east-1";
				case AWSRegion.USEast2: return "us-east-2";
				case AWSRegion.USWest1: return "us-west-1";
				case AWSRegion.USWest2: return "us-west-2";
				case AWSRegion.EUWest1: return "eu-west-1";
				case AWSRegion.EUCentral1: return "eu-central-1";
				case AWSRegion.APNortheast1: return "ap-northeast-1";
				case AWSRegion.APSoutheast1: return "ap-southeast-1";
				default: return "ap-southeast-2";
			}
		}
	}

	public interface IAWSCognitoConfigMapper
	{
		AWSRegion CognitoRegion { get; }
		string IdentityPoolId { get; }
		string APIGatewayRootURISandbox { get; }
		string APIGatewayRootURIStaging { get; }
		string APIGatewayRootURIProduction { get; }
	}
}
