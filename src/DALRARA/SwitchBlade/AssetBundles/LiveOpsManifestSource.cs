/*
 * Says where the live-ops manifest comes from, including a local test option, numbered 0 to 4.
 */
namespace DALRARA.SwitchBlade.AssetBundles
{
    public enum LiveOpsManifestSource
	{
		Local = 0, LocalTest = 1, Sandbox = 2, Staging = 3, Production = 4
	}
}
