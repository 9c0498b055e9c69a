/*
 * Holds the launch overrides chosen in the debug menus; a null field means no override.
 */
using System;

using DALRARA.SwitchBlade.AssetBundles;

using SwitchBlade.Online;

using UnityEngine;

public class DebugLaunchConfig : ITimeOverride
{
	public LiveOpsManifestSource? JsonBundleModeOverride;
	public AssetBundleSource? ServiceModeOverride;
	public OnlineServiceEndPoint? OnlineServicesEndPointOverride;
	public SystemLanguage? LanguageOverride;
	public RenroRiaDDNASource? DDNASourceOverride;
	public DateTime? TimeOverride;
	public DebugSaveProfileOption SaveProfileOption;
	public DDNAUserMode DDNAUserMode;

	public bool RequestedMoreOptions;

	private float timeOffset;

	public DebugLaunchConfig()
	{
		timeOffset = Time.realtimeSinceStartup;
	}

	public DateTime? DateTimeOverride
	{
		get
		{
			if (TimeOverride.HasValue)
			{
				// The picked time keeps advancing from the moment of construction. Built at 10 s
				// of real time with an override of 12:00:00, a read at 70 s returns 12:01:00.
				return TimeOverride.Value.AddSeconds(Time.realtimeSinceStartup - timeOffset);
			}

			return null;
		}
	}
}
