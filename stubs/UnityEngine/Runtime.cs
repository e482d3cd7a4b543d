// Stand-in for the Unity engine's runtime services: time, input, screen, application, log and resources.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public const float frameTime = 1f / 60f;
        public static float timeScale = 1;
        public static float time, unscaledTime;
        public static int frameCount;
        /// <summary>
        /// Always 1/60 s scaled by timeScale here, not the measured frame time that Unity gives.
        /// </summary>
        public static float deltaTime => frameTime * timeScale;
        public static float unscaledDeltaTime => frameTime;

        internal static void Advance()
        {
            frameCount++;
            time += deltaTime;
            unscaledTime += frameTime;
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    public enum KeyCode { None, Backspace = 8, Return = 13, Escape = 27 }

    /// <summary>Mouse button 0, touches and keys, as the player sets them for the next frame.</summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool mouseHeld;
        static bool wasHeld;
        public static Touch[] touches = new Touch[0];
        static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static int touchCount => touches.Length;
        /// <summary>
        /// Only button 0 is tracked, so other buttons always read false, unlike Unity.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseHeld && !wasHeld;
        public static bool GetMouseButtonUp(int button) => button == 0 && !mouseHeld && wasHeld;
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static void PressKey(KeyCode key) => keysDown.Add(key);

        internal static void EndFrame()
        {
            wasHeld = mouseHeld;
            keysDown.Clear();
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        public static int width = 720, height = 1280;
        public static int sleepTimeout;
    }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }

    public enum SystemLanguage { Chinese, Dutch, English, French, German, Italian, Japanese, Korean, Portuguese, Russian, Spanish, Swedish, Unknown }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Application
    {
        public static string persistentDataPath = "data";
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static int targetFrameRate;
        public static bool isEditor => false;
        public static event Action<string, string, LogType> logMessageReceived;
        public static event Action quitting;

        /// <summary>From the LANG setting, as the phone's system language: fr_FR.UTF-8 is French.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                string lang = Environment.GetEnvironmentVariable("LANG") ?? "";
                string code = lang.Length >= 2 ? lang.Substring(0, 2).ToLowerInvariant() : "";
                string[] codes = { "zh", "nl", "en", "fr", "de", "it", "ja", "ko", "pt", "ru", "es", "sv" };
                int i = Array.IndexOf(codes, code);
                return i < 0 ? SystemLanguage.Unknown : (SystemLanguage)i;
            }
        }

        /// <summary>
        /// Only logs the address, whereas Unity opens it.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            // The process keeps running after quitting is raised, whereas Unity exits the player.
            quitting?.Invoke();
        }

        internal static void Log(string text, LogType type)
        {
            Console.WriteLine(text);
            // The stack trace argument is always empty here, unlike Unity.
            logMessageReceived?.Invoke(text, "", type);
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Application.Log(message?.ToString(), LogType.Log);
        public static void LogWarning(object message) => Application.Log("Warning: " + message, LogType.Warning);
        public static void LogError(object message) => Application.Log("Error: " + message, LogType.Error);
        public static void LogException(Exception e) => Application.Log("Exception: " + e, LogType.Exception);
        public static void DebugBreak() { }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    /// <summary>Loads PNG images and text files by name from the Resources folder beside the build.</summary>
    public static class Resources
    {
        static Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        public static string folder = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path)
        {
            if (loaded.TryGetValue(path, out var o) && o) return o;
            string file = Path.Combine(folder, path);
            if (File.Exists(file + ".png"))
            {
                var tex = new Texture2D(1, 1) { name = path };
                tex.LoadImage(File.ReadAllBytes(file + ".png"));
                o = tex;
            }
            else if (File.Exists(file + ".csv")) o = new TextAsset { name = path, text = File.ReadAllText(file + ".csv") };
            else if (File.Exists(file + ".txt")) o = new TextAsset { name = path, text = File.ReadAllText(file + ".txt") };
            else return null;
            loaded[path] = o;
            return o;
        }

        public static T Load<T>(string path) where T : Object => Load(path) as T;

        public static void UnloadAsset(Object asset)
        {
            if (asset is not null && loaded.Remove(asset.name)) Debug.Log("Unloaded resource: " + asset.name);
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform { }
}
