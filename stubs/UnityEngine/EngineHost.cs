// Stand-in for the Unity engine (UnityEngine): EngineHost (not Unity API) is what the host drives: scene, frame loop, input, settings.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class EngineHost
    {
        static readonly object SceneGate = new object();
        static readonly List<GameObject> Objects = new List<GameObject>();
        static readonly List<Object> PendingDestroy = new List<Object>();
        static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();
        static readonly HashSet<(Collider2D, Collider2D)> Overlapping = new HashSet<(Collider2D, Collider2D)>();
        static int _suspended;
        static string _resourcesPath;

        // ---- Settings ----

        // Folder that Resources.Load reads. Default: UNITY_RESOURCES_PATH, else the first folder src/Assets/Resources
        // found going up from the program's folder.
        public static string ResourcesPath
        {
            get => _resourcesPath ?? (_resourcesPath = DefaultResourcesPath());
            set => _resourcesPath = value;
        }

        // Used by Application.persistentDataPath when PERSISTENT_DATA_PATH is not set.
        public static string PersistentDataPath { get; set; }

        // Where Debug.Log/LogWarning and Debug.LogError write; null: standard output / standard error.
        public static TextWriter LogWriter { get; set; }
        public static TextWriter ErrorWriter { get; set; }

        // ---- Input ----

        public static Vector3 MousePosition { get; set; }
        public static List<Touch> Touches { get; } = new List<Touch>();

        // Whether the pointer is over a UI element (EventSystem.IsPointerOverGameObject / RaycastAll).
        public static bool PointerOverUI { get; set; }

        // A left click at a screen point: Input.GetKeyDown(KeyCode.Mouse0) is true during the next frame only.
        public static void Click(Vector3 screenPoint)
        {
            MousePosition = screenPoint;
            lock (KeysDown) KeysDown.Add(KeyCode.Mouse0);
        }

        internal static bool IsKeyDown(KeyCode key)
        {
            lock (KeysDown) return KeysDown.Contains(key);
        }

        // ---- What the scripts asked of the application ----

        public static bool QuitRequested { get; internal set; }

        // ---- Scene ----

        // Every GameObject in the scene (active or not, not destroyed), in creation order. Assets are not in the scene.
        public static IReadOnlyList<GameObject> AllObjects
        {
            get
            {
                lock (SceneGate) return Objects.Where(o => !o._destroyed && !o.InAsset).ToArray();
            }
        }

        // Makes an object (with its children) an asset, as a prefab in the project: it gets no messages and is not
        // found in the scene, while its Instantiate clones are ordinary scene objects.
        public static void MarkAsAsset(GameObject go) => go._asset = true;

        internal static void Register(GameObject go)
        {
            lock (SceneGate) Objects.Add(go);
        }

        // Builds a scene as Unity loads one: no message is sent while `build` runs (so it can fill the scripts'
        // fields), then Awake and OnEnable run on every active object.
        public static void BuildScene(Action build)
        {
            _suspended++;
            try
            {
                build();
            }
            finally
            {
                _suspended--;
            }
            if (_suspended == 0)
                foreach (var go in AllObjects)
                    if ((object)go._transform._parent == null) Refresh(go);
        }

        // One frame: Start (once, before the first Update), trigger messages, Update, LateUpdate; then destroyed
        // objects leave the scene, one-frame input is cleared and Time advances.
        public static void Step(float deltaTime)
        {
            Time._deltaTime = deltaTime;

            foreach (var mb in Behaviours())
                if (mb._live && !mb._started && !mb._destroyed)
                {
                    mb._started = true;
                    Send(mb, "Start");
                }

            CheckTriggers();

            foreach (var mb in Behaviours())
                if (mb._live && mb._started && !mb._destroyed) Send(mb, "Update");

            foreach (var mb in Behaviours())
                if (mb._live && mb._started && !mb._destroyed) Send(mb, "LateUpdate");

            RemoveDestroyed();
            lock (KeysDown) KeysDown.Clear();
            Time._time += deltaTime;
        }

        // The application quits: OnApplicationQuit on every script that has it.
        public static void Quit()
        {
            foreach (var mb in Behaviours())
                if (!mb._destroyed) Send(mb, "OnApplicationQuit");
        }

        // Empties the scene and resets Time, Input, Screen and everything the scripts asked (quit, URLs, errors).
        // ResourcesPath, PersistentDataPath and the log writers are settings and are kept.
        public static void Reset()
        {
            lock (SceneGate)
            {
                foreach (var go in Objects)
                {
                    go._destroyed = true;
                    foreach (var c in go._components) c._destroyed = true;
                }
                Objects.Clear();
                PendingDestroy.Clear();
            }
            Overlapping.Clear();
            Time._time = 0;
            Time._deltaTime = 0;
            MousePosition = Vector3.zero;
            Touches.Clear();
            PointerOverUI = false;
            lock (KeysDown) KeysDown.Clear();
            Screen._width = Screen.DefaultWidth;
            Screen._height = Screen.DefaultHeight;
            Application.runInBackground = false;
            EventSystem.current = null;
            QuitRequested = false;
        }

        // ---- Lifecycle (called by GameObject, Behaviour, Transform, Object) ----

        // Brings the messages of an object and its children up to date with their active/enabled state.
        internal static void Refresh(GameObject go)
        {
            if (_suspended > 0 || go._destroyed) return;
            foreach (var c in go._components.ToArray())
                if (c is MonoBehaviour mb) RefreshComponent(mb);
            foreach (var child in go._transform._children.ToArray())
                if (!child._destroyed) Refresh(child._go);
        }

        // Awake once when the object is first active; OnEnable / OnDisable when the script starts / stops being
        // enabled and active in the hierarchy.
        internal static void RefreshComponent(MonoBehaviour mb)
        {
            if (_suspended > 0 || mb._destroyed || (object)mb._go == null || mb._go.InAsset) return;
            if (!mb._awoken && mb._go.activeInHierarchy)
            {
                mb._awoken = true;
                Send(mb, "Awake");
            }
            bool shouldLive = !mb._destroyed && mb._enabled && mb._go.activeInHierarchy && mb._awoken;
            if (shouldLive && !mb._live)
            {
                mb._live = true;
                Send(mb, "OnEnable");
            }
            else if (!shouldLive && mb._live)
            {
                mb._live = false;
                Send(mb, "OnDisable");
            }
        }

        internal static void DestroyTree(GameObject go)
        {
            foreach (var c in go._components.ToArray())
                if (c is MonoBehaviour mb && mb._live)
                {
                    mb._live = false;
                    Send(mb, "OnDisable");
                }
            foreach (var child in go._transform._children.ToArray())
                if (!child._destroyed) DestroyTree(child._go);
            go._destroyed = true;
            foreach (var c in go._components) c._destroyed = true;
            lock (SceneGate) PendingDestroy.Add(go);
        }

        internal static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb && mb._live)
            {
                mb._live = false;
                Send(mb, "OnDisable");
            }
            c._destroyed = true;
            lock (SceneGate) PendingDestroy.Add(c);
        }

        static void RemoveDestroyed()
        {
            lock (SceneGate)
            {
                foreach (var o in PendingDestroy)
                {
                    if (o is GameObject go)
                    {
                        Transform parent = go._transform._parent;
                        if ((object)parent != null) parent._children.Remove(go._transform);
                    }
                    else if (o is Component c && (object)c._go != null)
                    {
                        c._go._components.Remove(c);
                    }
                }
                PendingDestroy.Clear();
                Objects.RemoveAll(o => o._destroyed);
            }
        }

        static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var go in AllObjects)
                foreach (var c in go._components)
                    if (c is MonoBehaviour mb) list.Add(mb);
            return list;
        }

        // ---- 2D triggers: OnTriggerEnter2D / OnTriggerExit2D when two live colliders start / stop overlapping ----

        static void CheckTriggers()
        {
            var colliders = new List<Collider2D>();
            foreach (var go in AllObjects)
                foreach (var c in go._components)
                    if (c is Collider2D col && col.IsLive) colliders.Add(col);

            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if ((object)a._go == b._go || !Collider2D.Overlap(a, b)) continue;
                    now.Add(a._id < b._id ? (a, b) : (b, a));
                }

            foreach (var pair in now.Where(p => !Overlapping.Contains(p)).ToList())
            {
                SendTrigger(pair.Item1, pair.Item2, "OnTriggerEnter2D");
                SendTrigger(pair.Item2, pair.Item1, "OnTriggerEnter2D");
            }
            foreach (var pair in Overlapping.Where(p => !now.Contains(p)).ToList())
            {
                SendTrigger(pair.Item1, pair.Item2, "OnTriggerExit2D");
                SendTrigger(pair.Item2, pair.Item1, "OnTriggerExit2D");
            }
            Overlapping.Clear();
            Overlapping.UnionWith(now);
        }

        static void SendTrigger(Collider2D receiver, Collider2D other, string message)
        {
            if (receiver._destroyed || (object)receiver._go == null || receiver._go._destroyed) return;
            foreach (var c in receiver._go._components.ToArray())
                if (c is MonoBehaviour mb && !mb._destroyed) Send(mb, message, other);
        }

        // ---- Messages: found by reflection (private ones included, base classes too), cached per type ----

        static readonly Dictionary<(Type, string), MethodInfo> MessageCache = new Dictionary<(Type, string), MethodInfo>();

        static MethodInfo FindMessage(Type type, string name, bool withCollider)
        {
            lock (MessageCache)
            {
                if (MessageCache.TryGetValue((type, name), out var cached)) return cached;
                MethodInfo found = null;
                for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.ReturnType == typeof(void) && !m.IsGenericMethod &&
                            (withCollider
                                ? m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsAssignableFrom(typeof(Collider2D))
                                : m.GetParameters().Length == 0));
                }
                MessageCache[(type, name)] = found;
                return found;
            }
        }

        static void Send(MonoBehaviour mb, string message, Collider2D other = null)
        {
            MethodInfo method = FindMessage(mb.GetType(), message, (object)other != null);
            if (method == null) return;
            try
            {
                method.Invoke(mb, (object)other != null ? new object[] { other } : null);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                Debug.LogError(e.InnerException);
            }
        }

        static string DefaultResourcesPath()
        {
            string env = Environment.GetEnvironmentVariable("UNITY_RESOURCES_PATH");
            if (!string.IsNullOrEmpty(env)) return env;
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                string candidate = Path.Combine(dir.FullName, "src", "Assets", "Resources");
                if (Directory.Exists(candidate)) return candidate;
            }
            return null;
        }
    }
}
