/*
 * Supplies the AppsFlyer configuration. The Android public key comes from the injected Google Play
 * key source and the user id from the DeltaDNA service, so both services report the same user.
 */
using DALRARA.SwitchBlade.AppsFlyerService;
using DALRARA.SwitchBlade.Mobile;

public class RenroRiaAppsFlyerMapper: IAppsFlyerConfigMapper {
	private DeltaDNAService ddnaService;
    private IGooglePlayApiKeySource googleApiKeySource;

	public RenroRiaAppsFlyerMapper(DeltaDNAService ddnaService, IGooglePlayApiKeySource googleSource) {
		this.ddnaService = ddnaService;
        this.googleApiKeySource = googleSource; 
	}
		
	public string AndroidPackageName
	{
		get { return "com.example.mmm"; }
	}
	public string AndroidPublicKey
	{
		get { return googleApiKeySource.GoogleApiKey; }
	}
	public string DevKey
	{
		get { return "YOUR_APPSFLYER_DEV_KEY"; }
	}
	public string iOSAppId
	{
		get { return "YOUR_IOS_APP_ID"; }
	}
	public string UserID
	{
		// Read on every access, so it follows whatever user id DeltaDNA currently holds.
		get { return ddnaService.UserID; }

	}
}
