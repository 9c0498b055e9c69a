/*
 * Supplies the SuperSonic API key. The getter reads the injected release-build service, so that
 * field must be injected before APIKey is read.
 */
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util.ReleaseBuildService;

public class MMMSuperSonicAPIKey: ISuperSonicAPIKey {
	[SwitchBladeInject]
	private IReleaseBuildService releaseBuildService;

	public string APIKey {
		get {
            if (releaseBuildService.IsReleaseBuild) {
                return "YOUR_SUPERSONIC_APP_KEY"; } 
            return "YOUR_SUPERSONIC_APP_KEY"; } }
}
