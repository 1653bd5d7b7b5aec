// Stand-in for Unity's player services: Input (set by the host each frame), Time, Screen, Cursor,
// Camera projections, Application, SceneManager, SystemInfo and Debug.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        Tab = 9, Return = 13, Escape = 27,
        A = 97, C = 99, J = 106,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        RightControl = 305, LeftControl,
        Mouse0 = 323, Mouse1
    }

    public static class Input
    {
        static HashSet<KeyCode> next = new HashSet<KeyCode>(), now = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();
        static Vector3 nextMouse;
        public static Vector3 mousePosition { get; private set; }

        // The host's side: what is held from the next frame on.
        public static void SetKey(KeyCode key, bool down) { if (down) next.Add(key); else next.Remove(key); }
        public static void SetMouseButton(int button, bool down) { SetKey(KeyCode.Mouse0 + button, down); }
        public static void SetMousePosition(Vector3 position) { nextMouse = position; }

        internal static void NextFrame()
        {
            before = now;
            now = new HashSet<KeyCode>(next);
            mousePosition = nextMouse;
        }
        internal static void Reset() { next.Clear(); now.Clear(); before.Clear(); nextMouse = mousePosition = Vector3.zero; }

        public static bool GetKey(KeyCode key) { return now.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return now.Contains(key) && !before.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return !now.Contains(key) && before.Contains(key); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;

        internal static void Advance(float frame)
        {
            unscaledDeltaTime = frame;
            unscaledTime += frame;
            deltaTime = frame * timeScale;
            time += deltaTime;
        }
        internal static void Reset() { deltaTime = unscaledDeltaTime = time = unscaledTime = 0f; timeScale = 1f; fixedDeltaTime = 0.02f; }
    }

    public struct Resolution
    {
        public int width, height, refreshRate;
        public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
    }

    public static class Screen
    {
        public static int width { get; private set; }
        public static int height { get; private set; }
        public static bool fullScreen { get; set; }
        /// <summary>
        /// A fixed list of modes; Unity reports the modes the display supports.
        /// </summary>
        public static Resolution[] resolutions { get; set; } =
        {
            new Resolution { width = 800, height = 600, refreshRate = 60 },
            new Resolution { width = 1024, height = 768, refreshRate = 60 },
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1600, height = 900, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 },
        };
        // As the player does, the last mode set is kept with the preferences (PlayerPrefs.DeleteAll
        // clears it) and the next start begins in it.
        static Screen() { Reset(); }
        public static void SetResolution(int w, int h, bool full)
        {
            width = w; height = h; fullScreen = full;
            PlayerPrefs.SetInt("Screenmanager Resolution Width", w);
            PlayerPrefs.SetInt("Screenmanager Resolution Height", h);
            PlayerPrefs.SetInt("Screenmanager Fullscreen mode", full ? 1 : 0);
        }
        internal static void Reset()
        {
            width = PlayerPrefs.GetInt("Screenmanager Resolution Width", 1920);
            height = PlayerPrefs.GetInt("Screenmanager Resolution Height", 1080);
            fullScreen = PlayerPrefs.GetInt("Screenmanager Fullscreen mode", 1) == 1;
        }
    }

    public enum CursorMode { ForceSoftware = 1 }

    public static class Cursor
    {
        public static Texture2D texture { get; private set; }
        public static Vector2 hotspot { get; private set; }
        /// <summary>
        /// The mode is ignored; in Unity it chooses between a hardware and a software cursor.
        /// </summary>
        public static void SetCursor(Texture2D tex, Vector2 hot, CursorMode mode) { texture = tex; hotspot = hot; }
    }

    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;
        public Color backgroundColor;
        public float depth;

        public static Camera main
        {
            get
            {
                return Engine.sceneObjects.Where(g => g && g.activeInHierarchy && g.tagField == "MainCamera")
                    .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
            }
        }
        public float aspect { get { return (float)Screen.width / Screen.height; } }
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }

        /// <summary>
        /// Projects as an orthographic camera facing +z with no rotation, whatever orthographic and
        /// the transform's rotation say; Unity takes both into account.
        /// </summary>
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            var p = transform.position;
            return new Vector3(p.x + (v.x - 0.5f) * 2f * orthographicSize * aspect, p.y + (v.y - 0.5f) * 2f * orthographicSize, p.z + v.z);
        }
        public Vector3 WorldToViewportPoint(Vector3 w)
        {
            var p = transform.position;
            return new Vector3((w.x - p.x) / (2f * orthographicSize * aspect) + 0.5f, (w.y - p.y) / (2f * orthographicSize) + 0.5f, w.z - p.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z)); }
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            var v = WorldToViewportPoint(w);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }
        public Ray ViewportPointToRay(Vector3 v)
        {
            var o = ViewportToWorldPoint(new Vector3(v.x, v.y, 0f));
            return new Ray(o, transform.forward);
        }
    }

    public static class Application
    {
        public const string PathVariable = "GAME_PERSISTENT_DATA_PATH";
        public static string loadedLevelName { get; internal set; } = "";
        /// <summary>
        /// Fixed at false; Unity gives true when running in the Editor.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static string dataPath { get { return AppContext.BaseDirectory; } }
        /// <summary>
        /// Comes from the environment variable, or else from a GameData folder under local
        /// application data; Unity builds the path from the company and product names.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable(PathVariable);
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GameData");
                Directory.CreateDirectory(path);
                return path;
            }
        }
        public static void LoadLevel(string name) { Engine.LoadScene(name); }
        public static AsyncOperation LoadLevelAsync(string name) { return Engine.LoadSceneAsync(name); }
        public static void Quit() { Engine.Quit(); }
    }

    public static class SystemInfo
    {
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
    }

    public static class Debug
    {
        // Where the log lines go; the host prints them, tests may read them.
        public static TextWriter Output = Console.Out;
        static void Write(string line) { Output?.WriteLine(line); }
        public static void Log(object message) { Write(message?.ToString() ?? "Null"); }
        public static void LogWarning(object message) { Write("Warning: " + message); }
        public static void LogError(object message) { Write("Error: " + message); }
        /// <summary>
        /// The context is ignored; in Unity it marks the object the message refers to in the
        /// Editor.
        /// </summary>
        public static void LogError(object message, Object context) { LogError(message); }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string name) { Engine.LoadScene(name); }
    }
}
