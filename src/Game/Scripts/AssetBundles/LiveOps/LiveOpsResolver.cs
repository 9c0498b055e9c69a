/*
 * Loads the asset bundles from the given collector as soon as it is constructed, and settles the
 * supplied deferred with the outcome of that load.
 */
using DALRARA.SwitchBlade.AssetBundles;
using DALRARA.SwitchBlade.Util;
using DALRARA.SwitchBlade.Util.Promise;

public class LiveOpsResolver
{
	public LiveOpsResolver(AssetBundlePayloadCollector s, Deferred<LiveOpsDownloadResult> deferred)
	{
		deferred.ResolveOrRejectWith(s.LoadBundles());
	}
}
