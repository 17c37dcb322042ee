// Stand-in for UnityEngine services and built-in components (Unity is not available here): Time, Debug,
// Application, PlayerPrefs, Resources, AsyncOperation, scenes, assets, audio, renderers, physics, attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace UnityEngine {
    public static class Time {
        internal static double now;

        public static float time => (float) now;
        public static float deltaTime { get; private set; }
        public static int frameCount { get; private set; }

        internal static void advance(float dt) => (now, deltaTime, frameCount) = (now + dt, dt, frameCount + 1);
        internal static void reset() => (now, deltaTime, frameCount) = (0, 0, 0);
    }

    public static class Debug {
        public static void Log(object message) => Console.WriteLine(message);
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Console.WriteLine("warning: " + message);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Console.WriteLine("error: " + message);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception exception) => LogError(exception);
        public static void LogException(Exception exception, Object context) => LogError(exception);
    }

    public static class Application {
        /// <summary>
        /// Prints the address instead of opening it, unlike Unity, which hands it to the system's
        /// browser or URL handler.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("open url: " + url);
    }

    // Persisted as lines "key <TAB> value" (tabs, newlines and backslashes in keys escaped).
    public static class PlayerPrefs {
        static string path;
        static Dictionary<string, int> data;

        // Stand-in only: where the prefs persist; null keeps them in memory.
        public static string filePath {
            get => path;
            set {
                path = value;
                data = null;
            }
        }

        static Dictionary<string, int> prefs => data ??= load();

        public static int GetInt(string key, int defaultValue = 0) => prefs.TryGetValue(key, out var v) ? v : defaultValue;

        public static void SetInt(string key, int value) {
            prefs[key] = value;
            // Every SetInt writes the whole file at once, unlike Unity, which keeps changes in
            // memory until Save is called or the application quits.
            Save();
        }

        public static void Save() {
            if (path != null) File.WriteAllLines(path, prefs.Select(kv => esc(kv.Key) + "\t" + kv.Value));
        }

        static Dictionary<string, int> load() {
            var d = new Dictionary<string, int>();
            if (path == null || !File.Exists(path)) return d;
            foreach (var parts in File.ReadAllLines(path).Select(l => l.Split('\t')).Where(p => p.Length == 2))
                d[unesc(parts[0])] = int.Parse(parts[1], CultureInfo.InvariantCulture);
            return d;
        }

        static string esc(string s) =>
            s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");

        static string unesc(string s) => Regex.Replace(s, @"\\(.)", m =>
            m.Groups[1].Value switch { "t" => "\t", "n" => "\n", "r" => "\r", var c => c });
    }

    public static class Resources {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        // Stand-in only: what the project's Resources folders hold. Prefabs become assets.
        public static void register(string path, Object asset) {
            assets[path] = asset;
            var go = asset as GameObject ?? (asset as Component)?.gameObject;
            if (go != null) EngineLoop.markAsset(go.transform.root.gameObject);
        }

        public static T Load<T>(string path) where T : Object => (T) find(path, typeof(T));

        public static ResourceRequest LoadAsync<T>(string path) where T : Object {
            var r = new ResourceRequest();
            EngineLoop.queue(r, () => r.asset = find(path, typeof(T)));
            return r;
        }

        // Assets stay registered: Unity would load them again on the next Load.
        public static void UnloadAsset(Object assetToUnload) {}

        static Object find(string path, Type type) {
            if (!assets.TryGetValue(path, out var a)) return null;
            if (type.IsInstanceOfType(a)) return a;
            var go = a as GameObject ?? (a as Component)?.gameObject;
            return go == null ? null : type == typeof(GameObject) ? go : go.GetComponent(type);
        }
    }

    public class AsyncOperation {
        Action<AsyncOperation> onDone;

        public bool isDone { get; private set; }
        /// <summary>
        /// Progress jumps from 0 to 1 when the work runs, unlike Unity, where it rises gradually
        /// and a scene load reports values below 1 while it is under way.
        /// </summary>
        public float progress => isDone ? 1 : 0;
        public int priority { get; set; }

        public event Action<AsyncOperation> completed {
            add {
                if (isDone) value(this);
                else onDone += value;
            }
            remove => onDone -= value;
        }

        internal void finish() {
            isDone = true;
            var a = onDone;
            onDone = null;
            a?.Invoke(this);
        }
    }

    public class ResourceRequest : AsyncOperation {
        public Object asset { get; internal set; }
    }

    public class Sprite : Object {}
    public class Texture : Object {}
    public class Texture2D : Texture {}
    public class Camera : Behaviour {}
    public class AudioClip : Object {}

    public class AudioSource : Behaviour {
        // There is no audio device here: a played clip prints its name.
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => Console.WriteLine("sound: " + clip.name);
    }

    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour {}

    public class Renderer : Component {
        [field: SerializeField] public int sortingLayerID { get; set; }
        [field: SerializeField] public int sortingOrder { get; set; }
    }

    public class SpriteRenderer : Renderer {
        [field: SerializeField] public Sprite sprite { get; set; }
        [field: SerializeField] public Color color { get; set; } = Color.white;
    }

    public class Rigidbody2D : Component {
        // Stand-in only: the layers of the colliders this body touches now (set by the host).
        public int touchingLayers { get; set; }
        public bool IsTouchingLayers(int layerMask = -1) => (touchingLayers & layerMask) != 0;
    }

    public class ParticleSystem : Component {
        [SerializeField] bool emissionEnabled = true;

        public EmissionModule emission => new EmissionModule(this);

        public struct EmissionModule {
            readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system) => this.system = system;

            public bool enabled {
                get => system.emissionEnabled;
                set => system.emissionEnabled = value;
            }
        }
    }

    public sealed class SerializeField : Attribute {}

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute {
        internal readonly Type type;

        public RequireComponent(Type requiredComponent) => type = requiredComponent;
    }

    public sealed class CreateAssetMenuAttribute : Attribute {
        public string menuName { get; set; }
    }
}

namespace UnityEngine.Serialization {
    public sealed class FormerlySerializedAsAttribute : Attribute {
        public FormerlySerializedAsAttribute(string oldName) {}
    }
}

namespace UnityEngine.SceneManagement {
    public enum LoadSceneMode { Single, Additive }

    public readonly struct Scene {
        internal readonly int handle;

        internal Scene(int handle) => this.handle = handle;

        public string name => SceneManager.names.GetValueOrDefault(handle);
        public GameObject[] GetRootGameObjects() {
            var h = handle;
            return EngineLoop.roots.Where(g => g.sceneHandle == h).ToArray();
        }
    }

    public static class SceneManager {
        internal const int dontDestroyHandle = -1;
        internal static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        static readonly Dictionary<string, Action> builds = new Dictionary<string, Action>();
        internal static int activeHandle;
        static int nextHandle;

        static SceneManager() => reset();

        // Stand-in only: the build settings' scenes; build makes the scene's objects.
        public static void registerScene(string name, Action build) => builds[name] = build;

        public static Scene GetSceneByName(string name) =>
            new Scene(names.Where(kv => kv.Value == name).Select(kv => kv.Key).DefaultIfEmpty().Max());

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) {
            if (!builds.TryGetValue(sceneName, out var build)) {
                Debug.LogError($"Scene '{sceneName}' couldn't be loaded: it is not in the build settings");
                return null;
            }
            var op = new AsyncOperation();
            EngineLoop.queue(op, () => {
                if (mode == LoadSceneMode.Single) {
                    foreach (var g in EngineLoop.roots.Where(g => g.sceneHandle != dontDestroyHandle))
                        EngineLoop.destroyNow(g);
                    foreach (var h in names.Keys.Where(h => h != dontDestroyHandle).ToList()) names.Remove(h);
                }
                var previous = activeHandle;
                names[activeHandle = nextHandle++] = sceneName;
                build();
                if (mode == LoadSceneMode.Additive) activeHandle = previous;
            });
            return op;
        }

        // The scene's root objects are destroyed on a later frame.
        public static AsyncOperation UnloadSceneAsync(Scene scene) {
            if (!names.ContainsKey(scene.handle)) throw new ArgumentException("Scene to unload is invalid");
            var op = new AsyncOperation();
            EngineLoop.queue(op, () => {
                foreach (var g in scene.GetRootGameObjects()) EngineLoop.destroyNow(g);
                names.Remove(scene.handle);
            });
            return op;
        }

        internal static void reset() {
            names.Clear();
            names[dontDestroyHandle] = "DontDestroyOnLoad";
            names[activeHandle = 1] = "Untitled";
            nextHandle = 2;
            builds.Clear();
        }
    }
}
