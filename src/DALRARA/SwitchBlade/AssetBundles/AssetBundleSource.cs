/*
 * Says where asset bundles come from: local, sandbox, staging or production, numbered 0 to 3.
 */
namespace DALRARA.SwitchBlade.AssetBundles
{
    public enum AssetBundleSource
    {
        Local = 0, Sandbox = 1, Staging = 2, Production = 3
    }
}
