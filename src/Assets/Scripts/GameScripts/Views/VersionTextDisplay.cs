/*
 * Shows the runtime build version string followed by the cached version in parentheses, and
 * exposes the resource path of its debug prefab.
 */
using TMPro;
using UnityEngine;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.MarketplaceVersioning;

public class VersionTextDisplay : SwitchBladeInitializableBehaviour
{
	[SwitchBladeInject]
	IRuntimeBuildVersion runtimeBuildVersion;

	[SerializeField]
	private TextMeshProUGUI textVersion;

	protected override void Initialized()
	{
		textVersion.text = string.Format("{0} ({1})", runtimeBuildVersion.BuildVersionString, BuildVersionProvider.CachedVersion.ToString());
	}

	public static string PrefabPath { get { return "Prefabs/UI/DebugVersionText"; }  }
}
