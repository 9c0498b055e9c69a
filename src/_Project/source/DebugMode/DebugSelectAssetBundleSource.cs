using DALRARA.SwitchBlade.AssetBundles;

public class DebugSelectAssetBundleSource : DebugSelectEnum<AssetBundleSource>
{
	public AssetBundleSource? BundleMode
	{
		get { return Selected; }
	}
}
