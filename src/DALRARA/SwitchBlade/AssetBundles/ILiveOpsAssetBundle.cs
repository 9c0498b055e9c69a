/*
 * Wraps a named asset bundle, loading one asset or all assets of a Unity Object type, either
 * synchronously or asynchronously, and listing or checking the asset names it contains.
 */
using UnityEngine;

namespace DALRARA.SwitchBlade.AssetBundles
{
    public interface ILiveOpsAssetBundle
	{
        string Name { get; }

        T[] LoadAll<T>() where T : Object;

        T Load<T>(string assetName) where T : Object;

        AssetAsyncLoadRequest LoadAsync<T>(string assetName) where T : Object;

        AssetAsyncLoadRequest LoadAllAsync<T>() where T : Object;

        bool Contains(string assetName);

        string[] GetAllAssetNames();
    }
}
