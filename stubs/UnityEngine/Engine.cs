// Stand-in for Unity's player loop: MonoBehaviour messages, coroutines, the frame, time, input, scenes and logging.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because " + name + " is inactive");
                return null;
            }
            var co = new Coroutine { routine = routine, owner = this };
            Engine.coroutines.Add(co);
            Engine.Step(co);
            return co;
        }

        public void StopAllCoroutines()
        {
            foreach (var co in Engine.coroutines)
            {
                if (co.owner == (object)this) co.done = true;
            }
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal object wait;
        internal int waitFrame;
        internal double resumeTime;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    // Stand-in-only: the frame that Unity's player loop would run; the host calls Engine.Frame().
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> behaviours = new List<Component>(), colliders = new List<Component>(), bodies = new List<Component>(), others = new List<Component>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static bool compact;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly Dictionary<MethodInfo, Func<object, object>> calls = new Dictionary<MethodInfo, Func<object, object>>();

        // Stand-in-only: runs one frame of Time.deltaTime.
        public static void Frame()
        {
            Time.frameCount++;
            // Game time here is the frame count times 0.02 s, so frame 50 reads 1.0. Unity's time
            // follows the real clock.
            Time.timeAsDouble = Time.frameCount * (double)Time.fixedDeltaTime;
            RunStarts();
            // Exactly one FixedUpdate and one physics step run per frame here. Unity runs as many
            // fixed steps as elapsed time calls for, which may be none or several.
            Send("FixedUpdate");
            Physics.Simulate();
            Resume(co => co.wait is WaitForFixedUpdate);
            RunStarts();
            // Only FixedUpdate and Update are sent. Unity also sends LateUpdate, which no
            // behaviour receives here.
            Send("Update");
            Resume(co => !(co.wait is WaitForFixedUpdate) && co.waitFrame < Time.frameCount &&
                (!(co.wait is WaitForSeconds) || Time.timeAsDouble >= co.resumeTime - 1e-6) &&
                (!(co.wait is Coroutine inner) || inner.done));
            foreach (var agent in Live<AI.NavMeshAgent>(others)) agent.Step();
            foreach (var animator in Live<Animator>(others)) animator.Step();
            FlushDestroys();
            SceneManagement.SceneManager.Flush();
            Input.EndFrame();
        }

        internal static void Register(Component c)
        {
            if (c is MonoBehaviour) behaviours.Add(c);
            else if (c is Collider) colliders.Add(c);
            else if (c is Rigidbody) bodies.Add(c);
            else if (c is AI.NavMeshAgent || c is Animator) others.Add(c);
        }

        // The enabled components of type T on active scene objects.
        internal static List<T> Live<T>(List<Component> source) where T : Component
        {
            var list = new List<T>();
            foreach (var c in source.ToArray())
            {
                if (c is T t && c.Alive && (!(c is Behaviour b) || b.enabled) && (!(c is Collider col) || col.enabled) && c.gameObject.Live) list.Add(t);
            }
            return list;
        }

        internal static void Compact()
        {
            objects.RemoveAll(o => o.destroyed || o.isAsset);
            foreach (var list in new[] { behaviours, colliders, bodies, others }) list.RemoveAll(c => c.destroyed || c.gameObject.isAsset);
        }

        static void RunStarts()
        {
            foreach (var mb in Live<MonoBehaviour>(behaviours))
            {
                if (mb.started) continue;
                mb.started = true;
                Call(mb, "Start");
            }
        }

        static void Send(string message)
        {
            foreach (var mb in Live<MonoBehaviour>(behaviours))
            {
                if (mb.started && mb.Alive && mb.enabled && mb.gameObject.Live) Call(mb, message);
            }
        }

        // Calls a message by name on one behaviour: the most derived declaration, private ones too.
        internal static void Call(Component target, string message, params object[] args)
        {
            MethodInfo m = Find(target.GetType(), message);
            if (m == null) return;
            try
            {
                object result;
                if (args.Length == 0)
                {
                    if (!calls.TryGetValue(m, out var call))
                    {
                        var p = Expression.Parameter(typeof(object));
                        Expression body = Expression.Call(Expression.Convert(p, m.DeclaringType), m);
                        body = m.ReturnType == typeof(void) ? Expression.Block(body, Expression.Constant(null)) : Expression.Convert(body, typeof(object));
                        calls[m] = call = Expression.Lambda<Func<object, object>>(body, p).Compile();
                    }
                    result = call(target);
                }
                else
                {
                    result = m.GetParameters().Length == args.Length ? m.Invoke(target, args) : m.Invoke(target, null);
                }
                if (result is IEnumerator routine) ((MonoBehaviour)target).StartCoroutine(routine);
            }
            catch (Exception e)
            {
                Debug.LogError(Describe(e is TargetInvocationException t ? t.InnerException : e, target.GetType().Name + "." + message));
            }
        }

        static MethodInfo Find(Type type, string message)
        {
            if (methods.TryGetValue((type, message), out var found)) return found;
            MethodInfo m = null;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == message);
            }
            return methods[(type, message)] = m;
        }

        static string Describe(Exception e, string where) => e.GetType().Name + " in " + where + ": " + e.Message + "\n" + e.StackTrace;

        internal static void Step(Coroutine co)
        {
            if (co.done) return;
            try
            {
                if (!co.routine.MoveNext())
                {
                    co.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                co.done = true;
                Debug.LogError(Describe(e, co.owner.GetType().Name + " coroutine"));
                return;
            }
            // A yielded IEnumerator is only a one-frame wait here. Unity runs it as a nested
            // coroutine and resumes this one when it ends.
            co.wait = co.routine.Current;
            co.waitFrame = Time.frameCount;
            if (co.wait is WaitForSeconds ws) co.resumeTime = Time.timeAsDouble + ws.seconds;
        }

        static void Resume(Func<Coroutine, bool> ready)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (!co.owner.Alive || !co.owner.gameObject.Alive || !co.owner.gameObject.activeInHierarchy)
                {
                    co.done = true;
                    continue;
                }
                if (ready(co)) Step(co);
            }
            coroutines.RemoveAll(co => co.done);
        }

        internal static void StopCoroutinesBelow(GameObject go)
        {
            foreach (var co in coroutines)
            {
                for (var t = co.owner.transform; t != null; t = t.parent)
                {
                    if (t.gameObject == (object)go) co.done = true;
                }
            }
        }

        static void FlushDestroys()
        {
            while (destroyQueue.Count > 0)
            {
                var batch = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (var obj in batch)
                {
                    if (obj is GameObject go) DestroyTree(go, true);
                    else if (obj is Component c && !(c is Transform) && c.Alive)
                    {
                        c.destroyed = true;
                        c.gameObject.components.Remove(c);
                    }
                }
                compact = true;
            }
            if (compact) Compact();
            compact = false;
        }

        internal static void DestroyTree(GameObject go, bool detach)
        {
            if (go.destroyed) return;
            if (detach) go.transform.parent?.children.Remove(go.transform);
            go.destroyed = true;
            foreach (var c in go.components) c.destroyed = true;
            foreach (var child in go.transform.children.ToArray()) DestroyTree(child.gameObject, false);
        }

        // Stand-in-only: the active scene objects with that name, for the host.
        public static IEnumerable<GameObject> Named(string name) => objects.Where(o => o.name == name && o.Live).ToList();

        // Stand-in-only: the first active scene object with that name.
        public static GameObject Find(string name) => Named(name).FirstOrDefault();

        // Stand-in-only: the active root objects of the scene, for the host.
        public static IEnumerable<GameObject> Roots() => objects.Where(o => o.Live && o.transform.parent == null).ToList();

        // Stand-in-only: removes every scene object, for a fresh start.
        public static void Reset()
        {
            foreach (var go in objects.ToArray()) DestroyTree(go, false);
            Compact();
            coroutines.Clear();
            destroyQueue.Clear();
            Input.Clear();
            Time.frameCount = 0;
            Time.timeAsDouble = 0;
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
            Application.quitRequested = false;
            Debug.errorCount = 0;
        }
    }

    public static class Time
    {
        /// <summary>
        /// Always 0.02 here; Unity's deltaTime is the measured length of the last frame.
        /// </summary>
        public static float deltaTime => fixedDeltaTime;
        public static float fixedDeltaTime => 0.02f;
        public static float time => (float)timeAsDouble;
        public static double timeAsDouble { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public enum KeyCode
    {
        /// <summary>
        /// Only some of Unity's key codes, with Unity's numbers.
        /// </summary>
        None = 0, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        RightShift = 303, LeftShift, RightControl, LeftControl,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        // Stand-in-only: the cursor's screen position, set by the host.
        public static Vector3 mousePosition { get; set; } = new Vector3(960, 540, 0);

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
        /// <summary>
        /// An unknown axis name reads 0 here. Unity throws an ArgumentException for an axis not set
        /// up in the Input Manager.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0;

        // Stand-in-only: a key or mouse button goes down or up before the next frame.
        public static void SetKey(KeyCode key, bool isDown)
        {
            if (isDown && held.Add(key)) down.Add(key);
            if (!isDown && held.Remove(key)) up.Add(key);
        }

        // Stand-in-only: an axis value ("Mouse X", "Mouse Y") for the next frame.
        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
            axes.Clear();
        }

        internal static void Clear()
        {
            held.Clear();
            EndFrame();
            mousePosition = new Vector3(960, 540, 0);
        }
    }

    /// <summary>
    /// Unity also has Confined, which this enum lacks.
    /// </summary>
    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    public static class Application
    {
        // Stand-in-only: set by Quit; the host ends the program when it sees it.
        public static bool quitRequested { get; internal set; }

        public static void Quit() { quitRequested = true; }
    }

    public static class Debug
    {
        // Stand-in-only: how many errors were logged since the last Engine.Reset.
        public static int errorCount { get; internal set; }

        public static void Log(object message) { Console.Error.WriteLine(message); }

        public static void LogError(object message)
        {
            errorCount++;
            Console.Error.WriteLine("Error: " + message);
        }

        /// <summary>
        /// Draws nothing here; Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    [Serializable]
    public struct LayerMask
    {
        static readonly Dictionary<string, int> layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }
        };

        public int m_Mask;

        public int value { get => m_Mask; set => m_Mask = value; }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int mask) => new LayerMask { m_Mask = mask };

        // Unity's built-in layers keep their numbers; other names get stable numbers from 8 up.
        public static int NameToLayer(string layerName)
        {
            // Unity returns -1 for a name with no layer. Here each new name gets the next number
            // in order of first call: 8 first, then 9.
            if (!layers.TryGetValue(layerName, out int layer))
            {
                layer = 8 + layers.Count - 5;
                layers[layerName] = layer;
            }
            return layer;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static string pending;

        // Stand-in-only: the current scene's name.
        public static string activeScene { get; private set; } = "";

        // Stand-in-only: the host's builder for a scene name, run when that scene loads.
        public static void Register(string sceneName, Action builder) { builders[sceneName] = builder; }

        public static void LoadScene(string sceneName) { pending = sceneName; }

        internal static void Flush()
        {
            if (pending == null) return;
            string sceneName = pending;
            pending = null;
            foreach (var go in Engine.objects.ToArray())
            {
                if (!go.isAsset && !go.transform.root.gameObject.keepOnLoad) Engine.DestroyTree(go, false);
            }
            Engine.Compact();
            Engine.coroutines.RemoveAll(co => !co.owner.Alive);
            activeScene = sceneName;
            if (builders.TryGetValue(sceneName, out var build)) build();
            else Debug.LogError("Scene '" + sceneName + "' is not registered");
        }

        // Stand-in-only: loads a scene at once, as pressing Play in it would.
        public static void LoadNow(string sceneName)
        {
            pending = sceneName;
            Flush();
        }
    }
}
