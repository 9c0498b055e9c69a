// Stand-in for UnityEngine.Resources: reads the data files under the build's Resources folder; art and prefabs with no data file are blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        private static string rootPath;

        public static string RootPath
        {
            get { return rootPath ?? Path.Combine(AppContext.BaseDirectory, "Resources"); }
            set
            {
                rootPath = value;
                cache.Clear();
            }
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = path + "|" + Category(systemTypeInstance);
            Object cached;
            if (cache.TryGetValue(key, out cached) && cached != null)
            {
                return Matching(cached, systemTypeInstance);
            }
            Object loaded = LoadUncached(path, systemTypeInstance);
            if (loaded != null)
            {
                cache[key] = loaded;
            }
            return Matching(loaded, systemTypeInstance);
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            return LoadAll(path, typeof(T)).Cast<T>().ToArray();
        }

        public static Object[] LoadAll(string path)
        {
            return LoadAll(path, typeof(Object));
        }

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string directory = Path.Combine(RootPath, path);
            List<Object> found = new List<Object>();
            if (!Directory.Exists(directory))
            {
                return found.ToArray();
            }
            foreach (string file in Directory.GetFiles(directory, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
            {
                string relative = Path.GetRelativePath(RootPath, file).Replace('\\', '/');
                relative = relative.Substring(0, relative.Length - Path.GetExtension(relative).Length);
                Object asset = Load(relative, systemTypeInstance);
                if (asset != null && systemTypeInstance.IsInstanceOfType(asset))
                {
                    found.Add(asset);
                }
            }
            return found.ToArray();
        }

        public static ResourceRequest LoadAsync(string path)
        {
            return LoadAsync(path, typeof(Object));
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            return LoadAsync(path, typeof(T));
        }

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            ResourceRequest request = new ResourceRequest();
            request.asset = Load(path, type);
            request.Complete();
            return request;
        }

        public static void UnloadAsset(Object assetToUnload)
        {
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation operation = new AsyncOperation();
            operation.Complete();
            return operation;
        }

        internal static void ClearCache()
        {
            cache.Clear();
        }

        private static string Category(Type type)
        {
            if (typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject))
            {
                return "prefab";
            }
            return type.FullName;
        }

        private static Object Matching(Object asset, Type type)
        {
            if (asset == null)
            {
                return null;
            }
            GameObject prefab = asset as GameObject;
            if (prefab != null && typeof(Component).IsAssignableFrom(type))
            {
                Component component = prefab.GetComponent(type);
                if (component == null && !type.IsAbstract)
                {
                    component = Prefabs.AddBlankComponent(prefab, type);
                }
                return component;
            }
            return type.IsInstanceOfType(asset) ? asset : null;
        }

        private static string FindFile(string path)
        {
            string full = Path.Combine(RootPath, path);
            string directory = Path.GetDirectoryName(full);
            if (directory == null || !Directory.Exists(directory))
            {
                return null;
            }
            string fileName = Path.GetFileName(full);
            return Directory.GetFiles(directory)
                .Where(f => !f.EndsWith(".meta"))
                .FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == fileName || Path.GetFileName(f) == fileName);
        }

        private static Object LoadUncached(string path, Type type)
        {
            string file = FindFile(path);
            string assetName = Path.GetFileName(path);
            if (file != null)
            {
                string extension = Path.GetExtension(file).ToLowerInvariant();
                if (extension == ".json" && type != typeof(TextAsset))
                {
                    Object data = DataFiles.Read(File.ReadAllText(file), type, assetName);
                    if (data != null)
                    {
                        return data;
                    }
                }
                if (type == typeof(Object) || typeof(TextAsset).IsAssignableFrom(type))
                {
                    return new TextAsset(File.ReadAllBytes(file)) { name = assetName };
                }
            }
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                return Prefabs.Blank(assetName);
            }
            return Placeholders.BlankAsset(type, assetName);
        }
    }
}
