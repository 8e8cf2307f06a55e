// Stand-in for Unity's Application, Time, Input, Screen, SystemInfo, PlayerPrefs, ScreenCapture, SceneManager and the Android bridge (engine not available here).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
    }

    public enum SystemLanguage
    {
        English = 10,
        Korean = 23,
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork,
    }

    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception,
    }

    public enum KeyCode
    {
        Escape = 27,
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        /// <summary>
        /// Raised with LogType.Exception for every exception thrown from an engine callback.
        /// </summary>
        public static event LogCallback logMessageReceived;

        internal static void Raise(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);

        internal static void ClearHandlers() => logMessageReceived = null;

        /// <summary>
        /// Platform, version and identifier are fixed values in this stub, unlike Unity, which
        /// reports the running platform and the project's own settings.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static string version => "1.0.0";
        public static string identifier => "com.example.bubblepop";
        /// <summary>
        /// Always reports a local network, unlike Unity, which reports the device's current
        /// connection.
        /// </summary>
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>
        /// Only Korean or English can come back here, whereas Unity reports many other languages.
        /// </summary>
        public static SystemLanguage systemLanguage => CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ko" ? SystemLanguage.Korean : SystemLanguage.English;

        /// <summary>
        /// $BUBBLEPOP_DATA when set, else a BubblePop folder in the user's local application data.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("BUBBLEPOP_DATA");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "BubblePop");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        /// <summary>
        /// Unlike Unity, which closes the player, this only prints and sets a flag that stops
        /// EngineHost.Run before its next frame, so the current frame's game code keeps running.
        /// </summary>
        public static void Quit()
        {
            Console.WriteLine("Application.Quit");
            EngineHost.QuitRequested = true;
        }

        /// <summary>
        /// Only prints the address, whereas Unity opens it in the platform's browser or handler.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);

        public static void LoadLevel(string name) => EngineHost.RequestScene(name);
    }

    public static class Time
    {
        /// <summary>
        /// Frame time is a fixed sixtieth of a second and time counts frames, unlike Unity, which
        /// measures real elapsed time; after 90 frames time is 1.5.
        /// </summary>
        public static float deltaTime => 1f / 60f;
        public static float time => (float)(EngineHost.frame / 60.0);
    }

    /// <summary>
    /// The host presses mouse button 0 or a key; it is down during the next frame only.
    /// </summary>
    public static class Input
    {
        private static bool pendingMouse;
        private static bool mouse;
        private static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        public static void PressMouse() => pendingMouse = true;

        public static void PressKey(KeyCode key) => pendingKeys.Add(key);

        internal static void BeginFrame()
        {
            mouse = pendingMouse;
            pendingMouse = false;
            keys.UnionWith(pendingKeys);
            pendingKeys.Clear();
        }

        internal static void EndFrame()
        {
            mouse = false;
            keys.Clear();
        }

        internal static void Clear()
        {
            EndFrame();
            pendingMouse = false;
            pendingKeys.Clear();
        }

        public static bool GetMouseButtonDown(int button) => button == 0 && mouse;
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);

        /// <summary>
        /// Always the centre of the screen.
        /// </summary>
        public static Vector3 mousePosition => new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 720 by 1280 screen, unlike Unity, which gives the real display size.
        /// </summary>
        public static int width => 720;
        public static int height => 1280;
    }

    public static class SystemInfo
    {
        public static string deviceModel => "Generic Android Device";
        public static string operatingSystem => "Android OS 10 / API-29";
    }

    /// <summary>
    /// Kept in PlayerPrefs.txt under Application.persistentDataPath, written on every change.
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> data;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        /// <summary>
        /// Values are kept with a type letter in front ("s" string, "i" int).
        /// </summary>
        private static Dictionary<string, string> Data => data ??= File.Exists(FilePath)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
            : new Dictionary<string, string>();

        internal static void Reload() => data = null;

        private static void Write() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));

        private static void Set(string key, string value)
        {
            Data[key] = value;
            Write();
        }

        private static string Get(string key, char type) => Data.TryGetValue(key, out string v) && v[0] == type ? v.Substring(1) : null;

        public static void SetString(string key, string value) => Set(key, "s" + value);

        public static void SetInt(string key, int value) => Set(key, "i" + value.ToString(CultureInfo.InvariantCulture));

        public static string GetString(string key, string defaultValue = "") => Get(key, 's') ?? defaultValue;

        public static int GetInt(string key, int defaultValue = 0)
        {
            string v = Get(key, 'i');
            return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture);
        }

        public static bool HasKey(string key) => Data.ContainsKey(key);

        public static void DeleteKey(string key)
        {
            Data.Remove(key);
            Write();
        }

        public static void DeleteAll()
        {
            Data.Clear();
            Write();
        }
    }

    /// <summary>
    /// Writes a blank 1x1 PNG into persistentDataPath at the end of the frame.
    /// </summary>
    public static class ScreenCapture
    {
        private static readonly byte[] png = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR42mNgAAIAAAUAAen63NgAAAAASUVORK5CYII=");
        private static readonly List<string> pending = new List<string>();

        public static void CaptureScreenshot(string filename) => pending.Add(filename);

        internal static void Flush()
        {
            foreach (string file in pending)
                File.WriteAllBytes(Path.Combine(Application.persistentDataPath, file), png);
            pending.Clear();
        }

        internal static void Clear() => pending.Clear();
    }

    /// <summary>
    /// No Java here: GetStatic gives an empty object for object fields, calls return default values.
    /// </summary>
    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className, params object[] args)
        {
        }

        public T Call<T>(string methodName, params object[] args) => default(T);

        public T GetStatic<T>(string fieldName) => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(fieldName) : default(T);
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Loads at the end of the frame: every object not kept by DontDestroyOnLoad is destroyed.
        /// </summary>
        public static void LoadScene(string sceneName) => EngineHost.RequestScene(sceneName);
    }
}
