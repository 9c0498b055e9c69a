using DALRARA.SwitchBlade.AssetBundles;

public class DebugSelectJsonSource : DebugSelectEnum<LiveOpsManifestSource>
{
	public LiveOpsManifestSource? BundleMode
	{
		get { return Selected; }
	}
}
