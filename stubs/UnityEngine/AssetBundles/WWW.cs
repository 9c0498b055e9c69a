// Stand-in for UnityEngine's WWW: file:// reads local files; web addresses answer only from folders the host or a test maps, never the network.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly Dictionary<string, string> mappedFolders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        private readonly string localPath;

        public WWW(string url) : this(url, null, null)
        {
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            localPath = Resolve(url);
            if (localPath == null)
            {
                error = "No network: nothing on this machine answers " + url;
            }
            else if (!File.Exists(localPath) && !Directory.Exists(localPath))
            {
                error = "404 Not Found: " + url;
            }
        }

        public static void MapFolder(string urlPrefix, string folder)
        {
            mappedFolders[urlPrefix] = folder;
        }

        public static void ClearMappedFolders()
        {
            mappedFolders.Clear();
        }

        public string url { get; private set; }

        public string error { get; private set; }

        public bool isDone
        {
            get { return true; }
        }

        public override bool keepWaiting
        {
            get { return false; }
        }

        public string text
        {
            get { return error == null && File.Exists(localPath) ? File.ReadAllText(localPath) : string.Empty; }
        }

        public byte[] bytes
        {
            get { return error == null && File.Exists(localPath) ? File.ReadAllBytes(localPath) : new byte[0]; }
        }

        public AssetBundle assetBundle
        {
            get { return error == null ? AssetBundle.LoadFromFile(localPath) : null; }
        }

        public void Dispose()
        {
        }

        private static string Resolve(string url)
        {
            string withoutQuery = url.Split('?')[0];
            if (withoutQuery.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                return new Uri(withoutQuery).LocalPath;
            }
            string best = null;
            foreach (string prefix in mappedFolders.Keys)
            {
                if (withoutQuery.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) && (best == null || prefix.Length > best.Length))
                {
                    best = prefix;
                }
            }
            if (best == null)
            {
                return null;
            }
            string rest = withoutQuery.Substring(best.Length).TrimStart('/');
            return Path.Combine(mappedFolders[best], rest.Replace('/', Path.DirectorySeparatorChar));
        }
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json)
        {
            using (System.Text.Json.JsonDocument document = System.Text.Json.JsonDocument.Parse(json))
            {
                object instance = Activator.CreateInstance(typeof(T));
                DataFiles.Populate(instance, document.RootElement);
                return (T)instance;
            }
        }
    }
}
