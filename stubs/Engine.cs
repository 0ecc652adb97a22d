/*
 * Stand-in for the Unity engine, written for this project: the frame loop and the engine's static
 * services (Time, Input, Resources, SceneManager, Application, JsonUtility, Debug, Random). A host
 * registers scenes and resources, holds keys and calls Engine.Step to run one frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invoke> invokes = new List<Invoke>();
        static readonly Dictionary<GameObject, float> destroys = new Dictionary<GameObject, float>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal class Invoke
        {
            internal readonly MonoBehaviour owner;
            internal readonly string method;
            internal float next;
            internal readonly float rate;

            internal Invoke(MonoBehaviour owner, string method, float next, float rate)
            {
                (this.owner, this.method, this.next, this.rate) = (owner, method, next, rate);
            }
        }

        // Destroys every object and forgets scenes, resources, keys and time: a new start.
        public static void Reset()
        {
            foreach (var go in scene.ToList())
                DestroyNow(go);
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            touching.Clear();
            Resources.assets.Clear();
            SceneManagement.SceneManager.Reset();
            Input.Reset();
            Time.Reset();
            Application.hasQuit = false;
        }

        // One frame: Start, Update, Invokes and coroutines, triggers, due destroys, a scene load.
        public static void Step()
        {
            Time.Advance();
            var objects = scene.ToArray();
            foreach (var mb in Behaviours(objects).Where(mb => !mb.started).ToList())
            {
                mb.started = true;
                Send(mb, "Start");
            }
            foreach (var mb in Behaviours(objects).Where(mb => mb.started).ToList())
            {
                if (!mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy)
                    Send(mb, "Update");
            }
            foreach (var invoke in invokes.ToList())
            {
                if (invoke.owner.destroyed)
                    invokes.Remove(invoke);
                else if (invoke.next <= Time.time)
                {
                    invoke.next += invoke.rate;
                    Send(invoke.owner, invoke.method);
                }
            }
            foreach (var coroutine in coroutines.ToList())
            {
                if (coroutine.owner.destroyed)
                    coroutines.Remove(coroutine);
                else if (coroutine.frame < Time.frameCount && coroutine.resumeAt <= Time.time && coroutines.Contains(coroutine) && !coroutine.MoveNext())
                    coroutines.Remove(coroutine);
            }
            // Trigger messages are sent after Update and coroutines here. In Unity they come from
            // the physics step, which runs before Update.
            Triggers();
            foreach (var pair in destroys.Where(p => p.Value <= Time.time).ToList())
                DestroyNow(pair.Key);
            SceneManagement.SceneManager.LoadPending();
            Input.EndFrame();
        }

        static IEnumerable<MonoBehaviour> Behaviours(GameObject[] objects)
        {
            return objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<MonoBehaviour>()).Where(mb => mb.enabled);
        }

        // Calls the named method, public or not, where the component's class has one.
        static void Send(Component target, string method, Collider other = null)
        {
            var info = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, other == null ? Type.EmptyTypes : new[] { typeof(Collider) });
            try
            {
                info?.Invoke(target, other == null ? null : new object[] { other });
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        // Colliders meet where at least one of the two objects has a Rigidbody.
        static void Triggers()
        {
            var colliders = scene.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<BoxCollider>()).ToArray();
            var bodies = colliders.Select(c => c.GetComponent<Rigidbody>() != null).ToArray();
            var places = colliders.Select(c => c.transform.position).ToArray();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    BoxCollider a = colliders[i], b = colliders[j];
                    Vector3 d = places[i] - places[j], s = (a.size + b.size) / 2;
                    // Any two overlapping boxes meet if either one has a Rigidbody, with no
                    // isTrigger flag needed. Positions are compared in world units, ignoring
                    // rotation and scale. In Unity, a pair without a trigger collider collides and
                    // sends OnCollision messages, and boxes are rotated and scaled.
                    if ((bodies[i] || bodies[j]) && Math.Abs(d.x) < s.x && Math.Abs(d.y) < s.y && Math.Abs(d.z) < s.z)
                        now.Add(a.id < b.id ? (a, b) : (b, a));
                }
            }
            foreach (var (a, b) in now.Where(p => !touching.Contains(p)).ToList())
            {
                Notify(a, b, "OnTriggerEnter");
            }
            foreach (var (a, b) in touching.Where(p => !now.Contains(p) && !p.Item1.destroyed && !p.Item2.destroyed).ToList())
            {
                Notify(a, b, "OnTriggerExit");
            }
            touching = now;
        }

        static void Notify(Collider a, Collider b, string method)
        {
            foreach (var mb in a.gameObject.components.OfType<MonoBehaviour>().ToList())
                Send(mb, method, b);
            foreach (var mb in b.gameObject.components.OfType<MonoBehaviour>().ToList())
                Send(mb, method, a);
        }

        internal static void DestroyAt(GameObject go, float time)
        {
            destroys[go] = destroys.TryGetValue(go, out var due) ? Math.Min(due, time) : time;
        }

        internal static void DestroyNow(GameObject go)
        {
            foreach (var child in go.transform.children.ToList())
                DestroyNow(child.gameObject);
            go.transform.SetParent(null, false);
            go.destroyed = true;
            foreach (var component in go.components)
                component.destroyed = true;
            scene.Remove(go);
            destroys.Remove(go);
        }

        // Takes the object and its children out of the scene: an asset gets no Start, Update or trigger.
        internal static void Remove(GameObject go)
        {
            scene.Remove(go);
            foreach (var child in go.transform.children)
                Remove(child.gameObject);
        }
    }

    public static class Time
    {
        // The engine's fixed frame: 50 frames a second of game time at a timeScale of 1.
        const float Step = 0.02f;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float timeScale = 1;
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            deltaTime = Step * timeScale;
            time += deltaTime;
            frameCount++;
        }

        internal static void Reset()
        {
            (time, deltaTime, timeScale, frameCount) = (0, 0, 1, 0);
        }
    }

    public enum KeyCode
    {
        None,
        Space,
        C,
        X,
        Z,
        UpArrow,
        DownArrow,
        RightArrow,
        LeftArrow,
        F1,
        F2,
        F3,
        F4,
        F5,
        F6,
        F7,
        F8,
        F9
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> before = new HashSet<KeyCode>();

        // For the host: a key goes down or up before the next frame.
        public static void SetKey(KeyCode key, bool down)
        {
            if (down)
                held.Add(key);
            else
                held.Remove(key);
        }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !before.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !held.Contains(key) && before.Contains(key);

        public static float GetAxisRaw(string axisName)
        {
            // Any axis name other than Horizontal reads the up and down arrows, and only arrow
            // keys count. Unity throws for an axis that is not set up, and its default axes also
            // read WASD.
            var (plus, minus) = axisName == "Horizontal" ? (KeyCode.RightArrow, KeyCode.LeftArrow) : (KeyCode.UpArrow, KeyCode.DownArrow);
            return (GetKey(plus) ? 1 : 0) - (GetKey(minus) ? 1 : 0);
        }

        internal static void EndFrame()
        {
            before.Clear();
            before.UnionWith(held);
        }

        internal static void Reset()
        {
            held.Clear();
            before.Clear();
        }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        // For the host: the asset that Load returns under this path. A game object leaves the scene.
        public static void Register(string path, Object asset)
        {
            if (asset is GameObject go)
                Engine.Remove(go);
            asset.name = path.Split('/').Last();
            assets[path] = asset;
        }

        public static Object Load(string path) => assets.TryGetValue(path, out var asset) ? asset : null;
    }

    public static class Application
    {
        public static string persistentDataPath = ".";
        public static bool hasQuit { get; internal set; }

        public static void Quit()
        {
            // Only the hasQuit flag is set, which the program's read loop checks. Unity ends the
            // player instead.
            hasQuit = true;
        }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        /// <summary>
        /// System.Text.Json writes public properties as well as public fields and leaves out
        /// private [SerializeField] fields. Unity's JsonUtility writes serializable fields only,
        /// private ones marked SerializeField included.
        /// </summary>
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        public static void InitState(int seed)
        {
            random = new System.Random(seed);
        }

        public static int Range(int minInclusive, int maxExclusive) => minInclusive < maxExclusive ? random.Next(minInclusive, maxExclusive) : minInclusive;
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * random.Next(0x1000001) / 0x1000000;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static string pending;

        // For the host: builds the scene's objects when it loads.
        public static void Register(string sceneName, Action build)
        {
            scenes[sceneName] = build;
        }

        // At the end of the frame, every object not kept by DontDestroyOnLoad goes and the scene is built.
        public static void LoadScene(string sceneName)
        {
            if (!scenes.ContainsKey(sceneName))
                throw new ArgumentException("Scene '" + sceneName + "' is not registered.");
            pending = sceneName;
        }

        internal static void LoadPending()
        {
            if (pending == null)
                return;
            foreach (var go in Engine.scene.Where(go => go.transform.parent == null && !go.keep).ToList())
                Engine.DestroyNow(go);
            var build = scenes[pending];
            pending = null;
            build();
        }

        internal static void Reset()
        {
            scenes.Clear();
            pending = null;
        }
    }
}
