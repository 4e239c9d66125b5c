// Stand-in for the game engine's (Unity's) runtime services: Debug, Application, SystemInfo,
// Handheld (movies recorded), Screen, the clipboard (GUIUtility), Input (fed by the host),
// PlayerPrefs (kept in a file), Random, LayerMask and the attributes that the scripts carry.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>
        /// Log and LogWarning write only when ENGINE_LOG is "1", and then to standard error, while
        /// errors and exceptions are always written; Unity logs all of them whatever the
        /// environment holds.
        /// </summary>
        static readonly bool verbose = Environment.GetEnvironmentVariable("ENGINE_LOG") == "1";
        /// <summary>
        /// Always true in this stub, whatever the build.
        /// </summary>
        public static bool isDebugBuild { get { return true; } }

        public static void Log(object message) { if (verbose) Console.Error.WriteLine(message); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarning(object message) { if (verbose) Console.Error.WriteLine("warning: " + message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
        public static void LogError(object message) { Console.Error.WriteLine("error: " + message); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
        public static void LogException(Exception e) { Console.Error.WriteLine("exception: " + e); }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>Stand-in only: settable, so that the host and tests choose where saved data goes.</summary>
        public static string persistentDataPath = Environment.GetEnvironmentVariable("GAME_DATA_DIR")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "RunnerGame");

        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static string version = "1.0.0";
        public static bool isPlaying { get { return true; } }
        /// <summary>
        /// isEditor is always false and isMobilePlatform always true in this stub, whatever machine
        /// it runs on, unlike Unity, which reports the real player.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static bool isMobilePlatform { get { return true; } }
        public static int targetFrameRate = 30;
        public static bool runInBackground;
        public static string streamingAssetsPath { get { return Path.Combine(Resources.directory, "StreamingAssets"); } }
        public static string dataPath { get { return AppContext.BaseDirectory; } }

        /// <summary>Stand-in only: every address given to OpenURL, in order; nothing is opened.</summary>
        public static readonly List<string> openedUrls = new List<string>();
        public static void OpenURL(string url) { openedUrls.Add(url); }

        /// <summary>Stand-in only: true once Quit was called.</summary>
        public static bool quitRequested;
        public static void Quit() { quitRequested = true; }
    }

    /// <summary>The device's details; on this machine a desktop and its operating system.</summary>
    public static class SystemInfo
    {
        public static string deviceModel = "PC";
        public static string operatingSystem = System.Runtime.InteropServices.RuntimeInformation.OSDescription;
    }

    public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }

    /// <summary>The device's full-screen movie player; nothing is shown, the movies asked for are recorded.</summary>
    public static class Handheld
    {
        /// <summary>Stand-in only: every movie path given to PlayFullScreenMovie, in order.</summary>
        public static readonly List<string> playedMovies = new List<string>();
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode) { playedMovies.Add(path); return true; }
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
        public static float dpi = 320f;
        public static int sleepTimeout;
        public static bool fullScreen = true;
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
    }

    public static class GUIUtility
    {
        /// <summary>The system clipboard: what was copied last.</summary>
        public static string systemCopyBuffer = "";
    }

    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public static class Input
    {
        static readonly HashSet<KeyCode> queued = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();

        public static Vector3 mousePosition;
        public static bool multiTouchEnabled = true;

        /// <summary>Stand-in only: the host presses a key; it is down on the next frame and released on the one after.</summary>
        public static void Press(KeyCode key) { queued.Add(key); }

        internal static void BeginFrame()
        {
            up.Clear();
            foreach (KeyCode k in down) { held.Remove(k); up.Add(k); }
            down.Clear();
            foreach (KeyCode k in queued) { down.Add(k); held.Add(k); }
            queued.Clear();
        }

        internal static void Reset() { queued.Clear(); held.Clear(); down.Clear(); up.Clear(); }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return down.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButton(int button) { return held.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return up.Contains(KeyCode.Mouse0 + button); }
        public static bool anyKeyDown { get { return down.Count > 0; } }
        public static bool anyKey { get { return held.Count > 0; } }
        /// <summary>
        /// Always 0 in this stub, so touches are never reported; only keys and mouse buttons given
        /// through Press reach the scripts.
        /// </summary>
        public static int touchCount { get { return 0; } }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl,
        Mouse0 = 323, Mouse1, Mouse2,
        Menu = 319
    }

    public static class PlayerPrefs
    {
        static string loadedFrom;
        static Dictionary<string, JsonElement> values = new Dictionary<string, JsonElement>();

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, JsonElement> Values
        {
            get
            {
                string path = FilePath;
                if (loadedFrom != path)
                {
                    loadedFrom = path;
                    values = File.Exists(path)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path))
                        : new Dictionary<string, JsonElement>();
                }
                return values;
            }
        }

        /// <summary>
        /// Every set writes the whole file at once in this stub, while Unity keeps changes in
        /// memory until Save is called or the application quits.
        /// </summary>
        static void Set(string key, object value)
        {
            Values[key] = JsonSerializer.SerializeToElement(value);
            Save();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            JsonElement e;
            return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out int v) ? v : defaultValue;
        }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue)
        {
            JsonElement e;
            return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number ? e.GetSingle() : defaultValue;
        }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue)
        {
            JsonElement e;
            return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
    }

    public static class Random
    {
        /// <summary>
        /// Seeded with 1, so every run draws the same numbers until InitState is called; Unity
        /// starts from a different seed each run.
        /// </summary>
        static System.Random random = new System.Random(1);

        public static void InitState(int seed) { random = new System.Random(seed); }
        public static int Range(int min, int max) { return max <= min ? min : random.Next(min, max); }
        /// <summary>
        /// NextDouble stays below 1, so the result never reaches max in this stub when max is above
        /// min, unlike Unity's float Range, which can return max.
        /// </summary>
        public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
        public static float value { get { return (float)random.NextDouble(); } }
        public static Vector2 insideUnitCircle
        {
            get
            {
                double a = random.NextDouble() * Math.PI * 2, r = Math.Sqrt(random.NextDouble());
                return new Vector2((float)(Math.Cos(a) * r), (float)(Math.Sin(a) * r));
            }
        }
    }

    public struct LayerMask
    {
        static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        public int value;
        /// <summary>
        /// An unknown name is added as a new layer and its index returned in this stub, unlike
        /// Unity, which gives -1; so GetMask with an unknown name also sets a bit.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            int i = names.IndexOf(layerName);
            if (i >= 0) return i;
            names.Add(layerName);
            return names.Count - 1;
        }
        public static string LayerToName(int layer) { return layer >= 0 && layer < names.Count ? names[layer] : ""; }
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames) mask |= 1 << NameToLayer(n);
            return mask;
        }
        public static implicit operator int(LayerMask m) { return m.value; }
        public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int min, int max) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
    }
}
