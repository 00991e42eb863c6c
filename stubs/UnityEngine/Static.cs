// Stand-in for the Unity engine (UnityEngine): Debug, Time, Resources, Application, Input, Screen, Physics2D.
using System;
using System.IO;

namespace UnityEngine
{
    // Thread-safe (network threads log): Log and LogWarning to standard output, LogError to standard error.
    public static class Debug
    {
        static readonly object Gate = new object();

        public static void Log(object message) => Write(EngineHost.LogWriter ?? Console.Out, Format(message));
        public static void LogWarning(object message) => Write(EngineHost.LogWriter ?? Console.Out, "Warning: " + Format(message));
        public static void LogError(object message) => Write(EngineHost.ErrorWriter ?? Console.Error, Format(message));

        // Nothing is drawn: there is no screen.
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }

        static string Format(object message) => message == null ? "Null" : message.ToString();

        static void Write(TextWriter writer, string line)
        {
            lock (Gate)
            {
                writer.WriteLine(line);
                writer.Flush();
            }
        }
    }

    public static class Time
    {
        internal static double _time;
        internal static float _deltaTime;

        // The time at the beginning of this frame, in seconds since the start.
        public static float time => (float)_time;
        public static float deltaTime => _deltaTime;
    }

    // Text assets are read from <EngineHost.ResourcesPath>/<path>.json (or .txt); art is not shipped, so every
    // texture asked for is a blank placeholder.
    public static class Resources
    {
        const int PlaceholderSize = 64;

        public static Object Load(string path)
        {
            string root = EngineHost.ResourcesPath;
            if (root == null || path == null) return null;
            foreach (var extension in new[] { ".json", ".txt" })
            {
                string file = Path.Combine(root, path + extension);
                if (File.Exists(file))
                    return new TextAsset(File.ReadAllText(file)) { _name = Path.GetFileName(path) };
            }
            return null;
        }

        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(Texture2D) || typeof(T) == typeof(Texture))
                return (T)(Object)new Texture2D(PlaceholderSize, PlaceholderSize) { _name = Path.GetFileName(path ?? "") };
            if (typeof(T) == typeof(Sprite))
            {
                var texture = new Texture2D(PlaceholderSize, PlaceholderSize) { _name = Path.GetFileName(path ?? "") };
                return (T)(Object)Sprite.Create(texture, new Rect(0, 0, PlaceholderSize, PlaceholderSize), new Vector2(0.5f, 0.5f));
            }
            return Load(path) as T;
        }
    }

    public static class Application
    {
        // PERSISTENT_DATA_PATH, else EngineHost.PersistentDataPath, else a folder under the temp folder.
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = EngineHost.PersistentDataPath;
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Path.GetTempPath(), "UnityPersistentData");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static bool runInBackground { get; set; }

        // No browser here: the address is written to the log.
        public static void OpenURL(string url) => Debug.Log("open URL: " + url);

        public static void Quit() => EngineHost.QuitRequested = true;
    }

    public enum KeyCode
    {
        Mouse0 = 323,
    }

    public struct Touch
    {
        public int fingerId { get; set; }
    }

    // Mouse, keys and touches are set by the host (EngineHost.MousePosition, Click, Touches).
    public static class Input
    {
        public static Vector3 mousePosition => EngineHost.MousePosition;
        public static int touchCount => EngineHost.Touches.Count;

        public static bool GetKeyDown(KeyCode key) => EngineHost.IsKeyDown(key);

        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= EngineHost.Touches.Count) throw new ArgumentException("Index out of bounds.");
            return EngineHost.Touches[index];
        }
    }

    public static class Screen
    {
        internal const int DefaultWidth = 1920, DefaultHeight = 1080;
        internal static int _width = DefaultWidth, _height = DefaultHeight;

        public static int width => _width;
        public static int height => _height;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            if (width > 0) _width = width;
            if (height > 0) _height = height;
        }
    }

    public static class Physics2D
    {
        // The first live collider in the scene whose shape contains the point, or null.
        public static Collider2D OverlapPoint(Vector2 point)
        {
            foreach (var go in EngineHost.AllObjects)
                foreach (var c in go._components)
                    if (c is Collider2D collider && collider.IsLive && collider.ContainsPoint(point))
                        return collider;
            return null;
        }
    }
}
