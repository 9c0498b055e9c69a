/*
 * Supplies the DeltaDNA configuration. It picks the Dev or Live data source, defaulting to Live,
 * and an injected DebugLaunchConfig may override that choice. The chosen source then decides which
 * environment key EnvironmentKey returns.
 */
using System;
using DALRARA.SwitchBlade;
using DG.Tweening;
using DG.Tweening.Core;

public class RenroRiaDeltaDNAMapper: IDeltaDNAConfigMapper {
	private RenroRiaDDNASource ddnaSource;

	public RenroRiaDeltaDNAMapper([SwitchBladeInjectOptional] DebugLaunchConfig ovr = null) {
		ddnaSource = RenroRiaDeltaDNAMapper.DefaultDDNASourceForPlatform;
		// The override applies only when a DebugLaunchConfig is injected and its
		// DDNASourceOverride has a value.
		if (ovr != null && ovr.DDNASourceOverride.HasValue) {
			ddnaSource = ovr.DDNASourceOverride.Value;
		}

		Snitch.Log("Initializing DeltaDNA Config Mapper with source = " + ddnaSource);
	}

	public string CollectURL
	{
		get { return "https://collect11700mssvm.deltadna.net/collect/api"; }
	}
	public string EngageURL
	{
		get { return "https://engage11700mssvm.deltadna.net"; }
	}
	public string EnvironmentKey
	{
		get
		{
			switch (this.ddnaSource)
			{
                case RenroRiaDDNASource.Dev:
		          return "YOUR_DEV_ENVIRONMENT_KEY";
		        case RenroRiaDDNASource.Live:
		          return "YOUR_LIVE_ENVIRONMENT_KEY";
		        // Any source other than Dev or Live throws when the key is read, not at
		        // construction.
		        default:
		          throw new Exception("Unrecognized DDNA data source");
			}
		}
	}
    public static RenroRiaDDNASource DefaultDDNASourceForPlatform {
        get {
            return RenroRiaDDNASource.Live;
        }
    }
}
