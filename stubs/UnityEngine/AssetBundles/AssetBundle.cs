// Stand-in for UnityEngine's AssetBundle: a bundle is a folder of data files, read the way Resources reads its own.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        private readonly string folder;
        private readonly Dictionary<string, string> files = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        private AssetBundle(string folder)
        {
            this.folder = folder;
            name = Path.GetFileName(folder.TrimEnd('/', '\\'));
            foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
            {
                string relative = Path.GetRelativePath(folder, file).Replace('\\', '/');
                files[relative.Substring(0, relative.Length - Path.GetExtension(relative).Length).ToLowerInvariant()] = file;
            }
        }

        public static AssetBundle LoadFromFile(string path)
        {
            return Directory.Exists(path) ? new AssetBundle(path) : null;
        }

        public bool Contains(string assetName)
        {
            return Find(assetName) != null;
        }

        public string[] GetAllAssetNames()
        {
            return files.Keys.ToArray();
        }

        public T LoadAsset<T>(string assetName) where T : Object
        {
            string file = Find(assetName);
            return file == null ? null : Read(file, typeof(T)) as T;
        }

        public T[] LoadAllAssets<T>() where T : Object
        {
            return files.Values.Select(f => Read(f, typeof(T))).OfType<T>().ToArray();
        }

        public AssetBundleRequest LoadAssetAsync<T>(string assetName) where T : Object
        {
            T asset = LoadAsset<T>(assetName);
            return AssetBundleRequest.Completed(asset, asset == null ? new Object[0] : new Object[] { asset });
        }

        public AssetBundleRequest LoadAllAssetsAsync<T>() where T : Object
        {
            T[] assets = LoadAllAssets<T>();
            return AssetBundleRequest.Completed(assets.FirstOrDefault(), assets);
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            files.Clear();
        }

        private string Find(string assetName)
        {
            string key = assetName.Replace('\\', '/').ToLowerInvariant();
            string extension = Path.GetExtension(key);
            if (extension.Length > 0 && files.ContainsKey(key.Substring(0, key.Length - extension.Length)))
            {
                key = key.Substring(0, key.Length - extension.Length);
            }
            string file;
            if (files.TryGetValue(key, out file))
            {
                return file;
            }
            return files.Where(p => p.Key.EndsWith("/" + key, StringComparison.Ordinal)).Select(p => p.Value).FirstOrDefault();
        }

        private static Object Read(string file, Type type)
        {
            string assetName = Path.GetFileNameWithoutExtension(file);
            string text = File.ReadAllText(file);
            if (Path.GetExtension(file).Equals(".json", StringComparison.OrdinalIgnoreCase) && !typeof(TextAsset).IsAssignableFrom(type))
            {
                return DataFiles.Read(text, type, assetName);
            }
            if (!type.IsAssignableFrom(typeof(TextAsset)))
            {
                return null;
            }
            TextAsset asset = new TextAsset(text);
            asset.name = assetName;
            return asset;
        }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; private set; }

        public Object[] allAssets { get; private set; }

        internal static AssetBundleRequest Completed(Object asset, Object[] allAssets)
        {
            AssetBundleRequest request = new AssetBundleRequest();
            request.asset = asset;
            request.allAssets = allAssets;
            request.Complete();
            return request;
        }
    }
}
