// Stand-in for UnityEngine.Application: a standalone desktop player whose data paths the host and the tests set.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
        WebGLPlayer = 17
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown,
        Hungarian = Hugarian
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        private static string persistentPath;

        public static event LogCallback logMessageReceived;

        public static bool isEditor
        {
            get { return false; }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static bool isMobilePlatform
        {
            get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; }
        }

        public static bool isWebPlayer
        {
            get { return false; }
        }

        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;

        public static string version { get; set; } = "1.0.0";
        public static string identifier { get; set; } = "com.dalrara.renroria";
        public static string productName { get; set; } = "RenroRia";
        public static string companyName { get; set; } = "DALRARA";
        public static string unityVersion { get { return "5.6.0f3"; } }
        public static string absoluteURL { get { return string.Empty; } }
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static string dataPath
        {
            get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); }
        }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(dataPath, "StreamingAssets"); }
        }

        public static string temporaryCachePath
        {
            get { return Path.Combine(persistentDataPath, "Cache"); }
        }

        public static string persistentDataPath
        {
            get
            {
                if (persistentPath == null)
                {
                    persistentPath = Path.Combine(Path.GetTempPath(), "RenroRia-" + Environment.ProcessId);
                }
                Directory.CreateDirectory(persistentPath);
                return persistentPath;
            }
            set { persistentPath = value; }
        }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
        }

        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL " + url);
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }
    }

    // Kept in a file under persistentDataPath, as the desktop player keeps them across starts.
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        private static string loadedFrom;

        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }

        public static void Save()
        {
            Dictionary<string, string[]> saved = Values.ToDictionary(p => p.Key, p => new[] { p.Value.GetType().Name, System.Convert.ToString(p.Value, CultureInfo.InvariantCulture) });
            File.WriteAllText(loadedFrom, JsonSerializer.Serialize(saved));
        }

        internal static void Forget()
        {
            values.Clear();
            loadedFrom = null;
        }

        internal static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (loadedFrom != FilePath)
                {
                    values.Clear();
                    loadedFrom = FilePath;
                    if (File.Exists(loadedFrom))
                    {
                        foreach (KeyValuePair<string, string[]> pair in JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(loadedFrom)))
                        {
                            values[pair.Key] = pair.Value[0] == "Int32" ? int.Parse(pair.Value[1], CultureInfo.InvariantCulture)
                                : pair.Value[0] == "Single" ? float.Parse(pair.Value[1], CultureInfo.InvariantCulture)
                                : (object)pair.Value[1];
                        }
                    }
                }
                return values;
            }
        }

        private static void Set(string key, object value)
        {
            Values[key] = value;
            Save();
        }

        private static T Get<T>(string key, T defaultValue)
        {
            object value;
            return Values.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
        }
    }
}
