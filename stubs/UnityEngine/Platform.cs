// Stand-in for UnityEngine, the game engine (not rebuilt): the platform, paths, log, preferences,
// resources, file and web loading, time and the material that the project's code calls. The host
// sets the platform, the paths and the network state.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public delegate void LogCallback(string condition, string stackTrace, LogType type);

    public static class Application
    {
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsEditor;
        public static string dataPath { get; set; }
        public static string persistentDataPath { get; set; }
        public static string streamingAssetsPath { get; set; }
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate { get; set; }
        public static event LogCallback logMessageReceived;

        /// <summary>Logs the URL and opens nothing.</summary>
        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL: " + url);
        }

        internal static void Log(string message, LogType type)
        {
            Console.WriteLine(type + ": " + message);
            // Listeners get an empty stack trace, where Unity passes one.
            if (logMessageReceived != null) logMessageReceived(message, string.Empty, type);
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Application.Log(message + "", LogType.Log); }
        public static void LogWarning(object message) { Application.Log(message + "", LogType.Warning); }
        public static void LogError(object message) { Application.Log(message + "", LogType.Error); }
    }

    public static class Screen
    {
        public static int sleepTimeout { get; set; }
    }

    public static class Time
    {
        static readonly Stopwatch clock = Stopwatch.StartNew();
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }
    }

    /// <summary>Kept in a file under persistentDataPath, so that a second start sees what the first saved.</summary>
    public static class PlayerPrefs
    {
        static string loadedFrom;
        static Dictionary<string, string> prefs;

        static string PrefsFile { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, string> Prefs()
        {
            if (loadedFrom != PrefsFile)
            {
                loadedFrom = PrefsFile;
                prefs = File.Exists(PrefsFile) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(PrefsFile)) : new Dictionary<string, string>();
            }
            return prefs;
        }

        static void Set(string key, string value)
        {
            Prefs()[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            // Each set writes the file at once, where Unity keeps changes until PlayerPrefs.Save
            // or quitting.
            File.WriteAllText(PrefsFile, JsonSerializer.Serialize(prefs));
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string v;
            return Prefs().TryGetValue(key, out v) ? v : defaultValue;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string v;
            // Values are kept as text, so GetInt on a key holding a non-number throws, where Unity
            // gives the default.
            return Prefs().TryGetValue(key, out v) ? int.Parse(v) : defaultValue;
        }

        public static void SetString(string key, string value) { Set(key, value); }
        public static void SetInt(string key, int value) { Set(key, value.ToString()); }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        /// <summary>Reads dataPath/Resources/path.txt; null where there is none.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            // The type argument is ignored and only .txt files are found, each as a TextAsset,
            // where Unity loads an asset of the asked type.
            string file = Path.Combine(Application.dataPath, "Resources", path + ".txt");
            return File.Exists(file) ? new TextAsset { name = path, text = File.ReadAllText(file) } : null;
        }
    }

    /// <summary>A file:// URL or a plain path reads the file; http(s) fetches it.</summary>
    public class WWW
    {
        static readonly HttpClient client = new HttpClient();
        readonly Task<byte[]> fetch;
        byte[] data;
        string failure;

        public WWW(string url)
        {
            if (url.StartsWith("http://") || url.StartsWith("https://"))
            {
                fetch = client.GetByteArrayAsync(url);
                return;
            }
            string path = url.StartsWith("file://") ? url.Substring("file://".Length) : url;
            try { data = File.ReadAllBytes(path); }
            catch (Exception e) { failure = e.Message; }
        }

        public bool isDone { get { return fetch == null || fetch.IsCompleted; } }

        public string error
        {
            get
            {
                if (fetch != null && fetch.IsFaulted) return fetch.Exception.InnerException.Message;
                return failure;
            }
        }

        public byte[] bytes
        {
            get
            {
                if (fetch != null && fetch.IsCompletedSuccessfully) return fetch.Result;
                return data;
            }
        }

        public string text { get { return bytes == null ? null : Encoding.UTF8.GetString(bytes); } }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public override string ToString() { return "(" + x.ToString("0.000") + ", " + y.ToString("0.000") + ")"; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }

        public Vector2 GetTextureOffset(string propertyName)
        {
            Vector2 v;
            offsets.TryGetValue(propertyName, out v);
            return v;
        }
    }

    public class Renderer : Component
    {
        public Material material { get; set; } = new Material();
    }
}
