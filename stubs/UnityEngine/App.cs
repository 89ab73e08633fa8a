// Plain stand-in of the Unity engine: Application, Screen, SystemInfo, Debug, Handheld, Resources,
// Input (set by the host), and the analytics service (logs each event and answers Ok).
// Setters marked "stand-in-only" are how the host plays the device.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }
    public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }
    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public static class Application
    {
        /// <summary>Set: stand-in-only. A desktop platform unless the host says otherwise.</summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        /// <summary>
        /// Always false here, unlike Unity, which gives true when the game runs inside the Editor.
        /// </summary>
        public static bool isEditor { get { return false; } }
        /// <summary>Set: stand-in-only, the folder the host chooses for saved data.</summary>
        public static string persistentDataPath { get; set; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-data");
        public static string loadedLevelName { get; internal set; } = "";

        public static void LoadLevel(string name) { Engine.LoadLevel(name); }
        public static void LoadLevelAdditive(string name) { Engine.LoadLevelAsync(name); }
        public static AsyncOperation LoadLevelAdditiveAsync(string name) { return Engine.LoadLevelAsync(name); }
        /// <summary>
        /// OpenURL and Quit only log a line in this stub; Unity opens the URL and closes the
        /// player.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("[engine] OpenURL " + url); }
        public static void Quit() { Debug.Log("[engine] Quit"); }
    }

    public static class Screen
    {
        /// <summary>Set: stand-in-only, the device's screen.</summary>
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static float dpi { get; set; } = 160f;
        public static Resolution currentResolution { get; set; } = new Resolution { width = 1280, height = 720, refreshRate = 60 };
        public static int sleepTimeout { get; set; }
        public static bool fullScreen { get; set; }

        /// <summary>
        /// Width and height change at once here, while Unity applies a new resolution only after
        /// the current frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width; Screen.height = height; fullScreen = fullscreen;
            Debug.Log("[engine] Screen.SetResolution " + width + "x" + height + (fullscreen ? " fullscreen" : ""));
        }
    }

    public static class SystemInfo
    {
        /// <summary>Set: stand-in-only.</summary>
        public static string deviceModel { get; set; } = "Desktop PC";
    }

    public static class Debug
    {
        /// <summary>Set: stand-in-only; the host runs a development build.</summary>
        public static bool isDebugBuild { get; set; } = true;

        public static void Log(object message, Object context = null) { Write(Convert.ToString(message)); }
        public static void LogWarning(object message, Object context = null) { Write("Warning: " + message); }
        public static void LogError(object message, Object context = null) { Write("Error: " + message); }
        /// <summary>
        /// DrawRay and DrawLine draw nothing in this stub, unlike Unity, which draws them in the
        /// Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0f) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f) { }

        static void Write(string line)
        {
            Engine.Log.Add(line);
            if (Engine.Echo) Console.WriteLine(line);
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        /// <summary>
        /// Draws nothing here; Unity draws the line in the Scene view during gizmo drawing.
        /// </summary>
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public static class Handheld
    {
        /// <summary>Logs the movie and returns: nothing is played.</summary>
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
        {
            Debug.Log("[engine] movie played: " + path);
            return true;
        }
    }

    public static class Resources
    {
        /// <summary>
        /// Unloads nothing and returns an operation that is already done; Unity unloads assets and
        /// finishes later.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode { None = 0, Escape = 27, Space = 32, A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, LeftControl = 306 }

    public static class Input
    {
        static Vector3 mouse;
        static readonly bool[] held = new bool[3], wasHeld = new bool[3], down = new bool[3], up = new bool[3];
        static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>(), keysWere = new HashSet<KeyCode>();
        static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static Touch[] touchList = new Touch[0];

        public static Vector3 mousePosition { get { return mouse; } }
        public static bool GetMouseButton(int button) { return held[button]; }
        public static bool GetMouseButtonDown(int button) { return down[button]; }
        public static bool GetMouseButtonUp(int button) { return up[button]; }
        public static bool GetKey(KeyCode key) { return keysHeld.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static Touch[] touches { get { return (Touch[])touchList.Clone(); } }
        public static int touchCount { get { return touchList.Length; } }
        public static Touch GetTouch(int index) { return touchList[index]; }

        /// <summary>Stand-in-only: the host moves the mouse, holds or lets go of a button or a key,
        /// and sets the touches of the next frame.</summary>
        public static void SetMousePosition(Vector2 position) { mouse = new Vector3(position.x, position.y, 0f); }
        public static void SetMouseButton(int button, bool isHeld) { held[button] = isHeld; }
        public static void SetKey(KeyCode key, bool isHeld) { if (isHeld) keysHeld.Add(key); else keysHeld.Remove(key); }
        public static void SetTouches(params Touch[] touches) { touchList = touches; }

        internal static void BeginFrame()
        {
            for (int i = 0; i < 3; i++) { down[i] = held[i] && !wasHeld[i]; up[i] = !held[i] && wasHeld[i]; wasHeld[i] = held[i]; }
            keysDown = new HashSet<KeyCode>(keysHeld.Where(k => !keysWere.Contains(k)));
            keysWere.Clear();
            keysWere.UnionWith(keysHeld);
        }

        internal static void Reset()
        {
            mouse = Vector3.zero;
            for (int i = 0; i < 3; i++) held[i] = wasHeld[i] = down[i] = up[i] = false;
            keysHeld.Clear(); keysWere.Clear(); keysDown.Clear();
            touchList = new Touch[0];
        }
    }
}

namespace UnityEngine.Cloud.Analytics
{
    public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled, TooManyItems, SizeLimitReached, TooManyRequests, InvalidData, UnsupportedPlatform }

    /// <summary>Stand-in analytics service: logs each event and answers Ok.</summary>
    public static class UnityAnalytics
    {
        /// <summary>
        /// The appId is ignored here, while Unity starts the service with it.
        /// </summary>
        public static void StartSDK(string appId) { Debug.Log("[analytics] started"); }
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Debug.Log("[analytics] " + customEventName + " " + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value)));
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
}
