// Engine stand-in: time, input that the host sets, the screen, the application, the log, saved
// preferences (a file in the folder that the setting PLAYERPREFS_DIR names) and the game's Resources folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 1f / 60f;
        static float frameDelta;
        internal static bool inFixedStep;
        public static float unscaledDeltaTime => frameDelta;
        public static float deltaTime => inFixedStep ? fixedDeltaTime : frameDelta * timeScale;
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }

        internal static void BeginFrame(float dt)
        {
            frameCount++;
            frameDelta = dt;
            // The frame's delta is added uncapped; Unity limits deltaTime by
            // Time.maximumDeltaTime.
            time += dt * timeScale;
            realtimeSinceStartup += dt;
        }
        internal static void Reset() { timeScale = 1; time = realtimeSinceStartup = 0; frameCount = 0; frameDelta = 0; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position, deltaPosition;
        public TouchPhase phase;
        public int tapCount;
    }

    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Mouse0 = 323, Mouse1, Mouse2 }

    // Input as the host reports it: a finger (also seen as the left mouse button, as on a device), buttons and keys.
    public static class Input
    {
        static readonly HashSet<int> buttons = new HashSet<int>(), buttonsDown = new HashSet<int>(), buttonsUp = new HashSet<int>();
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
        static readonly List<Action> pending = new List<Action>();
        static Vector3 lastMouse;
        static Touch? touch;
        public static Vector3 mousePosition { get; private set; }
        public static Touch[] touches => touch.HasValue ? new[] { touch.Value } : new Touch[0];
        public static int touchCount => touch.HasValue ? 1 : 0;

        public static bool GetMouseButton(int b) => buttons.Contains(b);
        public static bool GetMouseButtonDown(int b) => buttonsDown.Contains(b);
        public static bool GetMouseButtonUp(int b) => buttonsUp.Contains(b);
        public static bool GetKey(KeyCode k) => keys.Contains(k);
        public static bool GetKeyDown(KeyCode k) => keysDown.Contains(k);
        /// <summary>
        /// Mouse X and Mouse Y give a scaled pointer delta only while a button or touch is down,
        /// and every other axis gives 0; Unity reads mouse movement with no button held and maps
        /// keys to axes such as Horizontal.
        /// </summary>
        public static float GetAxis(string axis)
        {
            if (axis == "Mouse Y") return buttons.Count > 0 || touch.HasValue ? (mousePosition.y - lastMouse.y) * 0.1f : 0;
            if (axis == "Mouse X") return buttons.Count > 0 || touch.HasValue ? (mousePosition.x - lastMouse.x) * 0.1f : 0;
            return 0;
        }

        // The host's side: what happens is queued and seen from the next frame on.
        public static void Press(Vector2 p, int button = 0, bool asTouch = true) => pending.Add(() =>
        {
            mousePosition = p; lastMouse = p;
            buttons.Add(button); buttonsDown.Add(button);
            if (button == 0 && asTouch) touch = new Touch { fingerId = 0, position = p, phase = TouchPhase.Began, tapCount = 1 };
        });
        public static void Move(Vector2 p) => pending.Add(() =>
        {
            Vector2 d = p - (Vector2)mousePosition;
            mousePosition = p;
            if (touch.HasValue) touch = new Touch { fingerId = 0, position = p, deltaPosition = d, phase = TouchPhase.Moved, tapCount = 1 };
        });
        public static void Release(int button = 0) => pending.Add(() =>
        {
            buttons.Remove(button); buttonsUp.Add(button);
            if (button == 0 && touch.HasValue) touch = new Touch { fingerId = 0, position = mousePosition, phase = TouchPhase.Ended, tapCount = 1 };
        });
        // The pointer put over a point at once, no button pressed (the host's tap on an object).
        public static void PointAt(Vector2 p) { mousePosition = p; lastMouse = p; }
        public static void KeyPress(KeyCode k, bool hold = false) => pending.Add(() => { keys.Add(k); keysDown.Add(k); if (!hold) releaseKeys.Add(k); });
        public static void KeyRelease(KeyCode k) => pending.Add(() => { keys.Remove(k); keysUp.Add(k); });
        static readonly List<KeyCode> releaseKeys = new List<KeyCode>();

        internal static void BeginFrame()
        {
            foreach (Action a in pending.ToList()) a();
            pending.Clear();
        }
        internal static void EndFrame()
        {
            lastMouse = mousePosition;
            buttonsDown.Clear(); buttonsUp.Clear(); keysDown.Clear(); keysUp.Clear();
            foreach (KeyCode k in releaseKeys) { keys.Remove(k); keysUp.Add(k); }
            releaseKeys.Clear();
            if (touch.HasValue)
            {
                Touch t = touch.Value;
                touch = t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled ? (Touch?)null
                    : new Touch { fingerId = 0, position = t.position, phase = TouchPhase.Stationary, tapCount = 1 };
            }
        }
        internal static void Reset()
        {
            buttons.Clear(); buttonsDown.Clear(); buttonsUp.Clear(); keys.Clear(); keysDown.Clear(); keysUp.Clear();
            pending.Clear(); releaseKeys.Clear(); touch = null; mousePosition = lastMouse = Vector3.zero;
        }
    }


    public static class Screen
    {
        public static int width = Setting("SCREEN_WIDTH", 720);
        public static int height = Setting("SCREEN_HEIGHT", 1280);
        static int Setting(string name, int fallback) => int.TryParse(Environment.GetEnvironmentVariable(name), out int v) ? v : fallback;
    }

    public enum RuntimePlatform { WindowsEditor, OSXEditor, Android, IPhonePlayer, LinuxPlayer }

    public enum SystemLanguage { English, German, Spanish, French, Turkish, Russian, Italian, Portuguese, Chinese, Japanese, Korean, Unknown }

    public static class Application
    {
        /// <summary>
        /// Fixed values here: never the editor, always Android, whatever host runs it.
        /// </summary>
        public static bool isEditor => false;
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static int targetFrameRate = -1;
        // The system language comes from the setting SYSTEM_LANGUAGE (a language's name), else English.
        public static SystemLanguage systemLanguage =>
            Enum.TryParse(Environment.GetEnvironmentVariable("SYSTEM_LANGUAGE"), true, out SystemLanguage l) ? l : SystemLanguage.English;
        internal static bool quitRequested;
        public static readonly List<string> OpenedURLs = new List<string>();
        public static void OpenURL(string url) { OpenedURLs.Add(url); Debug.Log("[engine] OpenURL " + url); }
        public static void Quit() { quitRequested = true; Debug.Log("[engine] Application.Quit"); }
        // The renderer is not rebuilt: a capture writes a blank image of the screen's size.
        public static void CaptureScreenshot(string filename) => CaptureScreenshot(filename, 1);
        /// <summary>
        /// superSize is ignored, and the written file is the same 1x1 picture whatever the screen
        /// size.
        /// </summary>
        public static void CaptureScreenshot(string filename, int superSize)
        {
            string dir = Path.GetDirectoryName(Path.GetFullPath(filename));
            Directory.CreateDirectory(dir);
            File.WriteAllBytes(filename, Texture2D.BlankPng);
        }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static readonly List<string> Lines = new List<string>();
        public static Action<string> Output = Console.WriteLine;
        public static void Log(object message) => Write(message?.ToString() ?? "Null");
        public static void LogWarning(object message) => Write("Warning: " + message);
        public static void LogError(object message) => Write("Error: " + message);
        static void Write(string s) { Lines.Add(s); Output?.Invoke(s); }
    }

    // Saved preferences, kept as one line a key in <PLAYERPREFS_DIR>/playerprefs.txt, written at each change.
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        public static string Folder = Environment.GetEnvironmentVariable("PLAYERPREFS_DIR") ?? Path.Combine(Directory.GetCurrentDirectory(), "playerprefs");
        static string FilePath => Path.Combine(Folder, "playerprefs.txt");

        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
                    }
                return values;
            }
        }

        // Points the preferences at another folder (a test's own, or a new start).
        public static void UseFolder(string folder) { Folder = folder; values = null; }
        public static IReadOnlyDictionary<string, string> All => Values;

        /// <summary>
        /// Ints and strings share one text store, so GetInt also parses a value saved with
        /// SetString; in Unity a key stored as one type reads back as the default through the other
        /// type's getter.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out string v) ? v : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value.ToString());
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
        static void Set(string key, string value) { Values[key] = value; Save(); }

        public static void Save()
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllLines(FilePath, Values.Select(p => Escape(p.Key) + "\t" + Escape(p.Value)));
        }
        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n");
        static string Unescape(string s) => s.Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\");
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public byte[] bytes => System.Text.Encoding.UTF8.GetBytes(text);
        public TextAsset(string text) { this.text = text; }
    }

    // The game's Resources folder, copied beside the build (or named by the setting RESOURCES_DIR).
    public static class Resources
    {
        public static string Folder = Environment.GetEnvironmentVariable("RESOURCES_DIR") ?? Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path) => Load<Object>(path);
        public static T Load<T>(string path) where T : Object
        {
            string file = Directory.Exists(Path.GetDirectoryName(Path.Combine(Folder, path)))
                ? Directory.GetFiles(Path.GetDirectoryName(Path.Combine(Folder, path)), Path.GetFileName(path) + ".*").FirstOrDefault()
                : null;
            return file == null ? null : Asset<T>(file);
        }
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(Folder, path);
            if (!Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir).OrderBy(f => f).Select(Asset<T>).Where(a => a != null).ToArray();
        }

        static T Asset<T>(string file) where T : Object
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            Object asset;
            if (ext == ".png" || ext == ".jpg")
                asset = typeof(T) == typeof(Texture2D) ? new Texture2D(2, 2) : (Object)new Sprite();
            else
                asset = new TextAsset(File.ReadAllText(file));
            asset.name = Path.GetFileNameWithoutExtension(file);
            return asset as T;
        }
    }
}
