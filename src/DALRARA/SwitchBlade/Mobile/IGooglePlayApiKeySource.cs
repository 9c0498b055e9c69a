namespace DALRARA.SwitchBlade.Mobile
{
	public interface IGooglePlayApiKeySource
	{
		string GoogleApiKey { get; }
	}

	public interface IAmazonApiKeySource
	{
	}
}
