// Stand-in of the engine: Application, Screen, SystemInfo, QualitySettings, GarbageCollector, Cursor, TouchScreenKeyboard.
// The host (player/) sets the folders; Quit asks the host's loop to end.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
    public enum SystemLanguage { Chinese = 6, English = 10, French = 14, German = 15, Japanese = 22, Korean = 23, Russian = 30, Spanish = 34, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

    public static class Application
    {
        /// <summary>
        /// A folder the host has not set falls back to one under AppContext.BaseDirectory; Unity's
        /// path properties have no setter.
        /// </summary>
        static string Folder(ref string field, string name) => field ??= Path.Combine(AppContext.BaseDirectory, name);
        static string s_data, s_persistent, s_streaming, s_cache;
        public static string dataPath { get => Folder(ref s_data, "Data"); set => s_data = value; }
        public static string persistentDataPath { get => Folder(ref s_persistent, "PersistentData"); set => s_persistent = value; }
        public static string streamingAssetsPath { get => Folder(ref s_streaming, "StreamingAssets"); set => s_streaming = value; }
        public static string temporaryCachePath { get => Folder(ref s_cache, "Cache"); set => s_cache = value; }
        public static RuntimePlatform platform => OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
        public static bool isPlaying => true;
        public static bool isEditor => false;
        public static bool isMobilePlatform => false;
        public static bool isFocused => true;
        public static string version { get; set; } = "1.0";
        public static string identifier { get; set; } = "";
        public static string productName { get; set; } = "";
        public static string absoluteURL => "";
        /// <summary>
        /// Always English, where Unity reports the device's language.
        /// </summary>
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; } = -1;
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;

        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void RaiseLog(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);

        public static void Quit()
        {
            if (EngineLoop.QuitRequested) return;
            EngineLoop.Broadcast("OnApplicationQuit");
            EngineLoop.QuitRequested = true;
        }
        /// <summary>
        /// The exit code is dropped; Unity's player passes it to the operating system.
        /// </summary>
        public static void Quit(int exitCode) => Quit();
        public static void OpenURL(string url) => Debug.Log($"OpenURL {url}");
    }

    public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }
    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static float dpi => 96f;
        public static bool fullScreen { get; set; }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static int sleepTimeout { get; set; }
        public static Rect safeArea => new Rect(0, 0, width, height);
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; fullScreen = fullscreen; }
    }

    public static class SystemInfo
    {
        public static string operatingSystem => Environment.OSVersion.ToString();
        public static string deviceModel => "PC";
        public static string deviceName => Environment.MachineName;
        public static string deviceUniqueIdentifier => Environment.MachineName;
        /// <summary>
        /// Always 8192, where Unity reports the device's memory.
        /// </summary>
        public static int systemMemorySize => 8192;
        public static int processorCount => Environment.ProcessorCount;
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
        public static int maxQueuedFrames { get; set; }
        public static int asyncUploadBufferSize { get; set; }
        public static int asyncUploadTimeSlice { get; set; }
    }

    public static class GarbageCollector
    {
        public enum Mode { Disabled = 0, Enabled = 1 }
        public static Mode GCMode { get; set; } = Mode.Enabled;
    }

    public static class ScreenCapture
    {
        // headless there is no screen to capture
        public static void CaptureScreenshot(string filename) { }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    public class TouchScreenKeyboard
    {
        public static bool hideInput { get; set; }
    }
}
