// Stand-in for the Unity engine's player loop and static services: the scene being played, the frame loop
// (Awake/OnEnable, Start, FixedUpdate, Update, Invoke timers, coroutines, LateUpdate, delayed Destroy,
// LoadLevel), Instantiate, Time, Input (mouse and keys, no touches), Application, Debug, Physics, Screen,
// Random, Resources and Shader. Engine itself is not Unity's: it is what the console host drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        private class Timer
        {
            public float m_due;
            public Action m_action;
            public MonoBehaviour m_owner;
        }

        private static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
        private static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();
        private static List<GameObject> s_objects = new List<GameObject>();
        private static List<Timer> s_timers = new List<Timer>();
        private static List<Coroutine> s_coroutines = new List<Coroutine>();
        private static readonly List<string> s_log = new List<string>();
        private static bool s_building;
        internal static string s_pendingLevel;

        public static string loadedLevel { get; private set; }
        private static int s_frameCount;

        public static void RegisterScene(string name, Action build)
        {
            s_scenes[name] = build;
        }

        public static void LoadScene(string name)
        {
            foreach (GameObject go in s_objects.Where(o => o.transform.parent == null).ToArray())
            {
                DestroyNow(go);
            }
            s_objects = new List<GameObject>();
            s_timers = new List<Timer>();
            s_coroutines = new List<Coroutine>();
            s_pendingLevel = null;
            loadedLevel = name;
            s_building = true;
            try
            {
                s_scenes[name]();
            }
            finally
            {
                s_building = false;
            }
            foreach (GameObject go in s_objects.Where(o => o.transform.parent == null).ToArray())
            {
                Enable(go);
            }
        }

        // Takes a hierarchy built in a scene out of it: it becomes an asset that only Instantiate copies.
        public static void MakePrefab(GameObject go)
        {
            go.m_inScene = false;
            s_objects.Remove(go);
            foreach (Transform child in go.transform.m_children)
            {
                MakePrefab(child.gameObject);
            }
        }

        public static IEnumerable<GameObject> SceneObjects()
        {
            return s_objects.Where(o => !o.m_destroyed).ToArray();
        }

        public static List<string> TakeLog()
        {
            List<string> lines = new List<string>(s_log);
            s_log.Clear();
            return lines;
        }

        internal static void Log(string line)
        {
            s_log.Add(line);
        }

        public static void PressMouse(Vector3 position)
        {
            Input.mousePosition = position;
            Input.s_mouseDown = true;
        }

        public static void MoveMouse(Vector3 position)
        {
            Input.mousePosition = position;
        }

        public static void ReleaseMouse(Vector3 position)
        {
            Input.mousePosition = position;
            Input.s_mouseUp = true;
        }

        public static void PressKey(KeyCode key)
        {
            Input.s_keysDown.Add(key);
        }

        public static void Frame(float deltaTime)
        {
            s_frameCount++;
            Time.deltaTime = deltaTime;
            Time.s_time += deltaTime;

            foreach (MonoBehaviour b in Running())
            {
                if (!b.m_started && IsRunning(b))
                {
                    b.m_started = true;
                    Call(b, "Start");
                }
            }
            // FixedUpdate runs exactly once per frame here, with the frame's own step; Unity runs
            // it at a fixed timestep, zero or more times per frame.
            CallAll("FixedUpdate");
            CallAll("Update");

            foreach (Timer timer in s_timers.Where(t => t.m_due <= Time.time).ToArray())
            {
                s_timers.Remove(timer);
                if (timer.m_owner == null || !timer.m_owner.m_destroyed)
                {
                    timer.m_action();
                }
            }
            foreach (Coroutine c in s_coroutines.ToArray())
            {
                if (c.m_resumeFrame <= s_frameCount && c.m_resumeTime <= Time.time && s_coroutines.Contains(c))
                {
                    Step(c);
                }
            }
            CallAll("LateUpdate");

            Input.s_mouseDown = false;
            Input.s_mouseUp = false;
            Input.s_keysDown.Clear();
            if (s_pendingLevel != null)
            {
                LoadScene(s_pendingLevel);
            }
        }

        public static void Quit()
        {
            foreach (MonoBehaviour b in Running())
            {
                Call(b, "OnApplicationQuit");
            }
        }

        // The newest objects first: a screen opened over another takes the input before the one under it.
        private static MonoBehaviour[] Running()
        {
            return s_objects.Where(o => o.activeInHierarchy).SelectMany(o => o.m_components.OfType<MonoBehaviour>()).Reverse().ToArray();
        }

        private static bool IsRunning(MonoBehaviour b)
        {
            return b.enabled && !b.m_destroyed && b.gameObject.activeInHierarchy;
        }

        private static void CallAll(string methodName)
        {
            foreach (MonoBehaviour b in Running())
            {
                if (b.m_started && IsRunning(b))
                {
                    Call(b, methodName);
                }
            }
        }

        internal static MethodInfo FindMethod(Type type, string methodName)
        {
            string key = type.FullName + ":" + methodName;
            MethodInfo found;
            if (!s_methods.TryGetValue(key, out found))
            {
                for (Type t = type; t != null && found == null; t = t.BaseType)
                {
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length <= 1);
                }
                s_methods[key] = found;
            }
            return found;
        }

        internal static object Call(MonoBehaviour b, string methodName)
        {
            MethodInfo method = FindMethod(b.GetType(), methodName);
            if (method == null)
            {
                return null;
            }
            try
            {
                return method.Invoke(b, null);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        internal static void Register(GameObject go)
        {
            s_objects.Add(go);
            go.m_inScene = true;
        }

        internal static void Added(Component component)
        {
            MonoBehaviour b = component as MonoBehaviour;
            if (b != null && !s_building && component.gameObject.m_inScene && component.gameObject.activeInHierarchy)
            {
                b.m_awoken = true;
                Call(b, "Awake");
                Call(b, "OnEnable");
            }
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            if (s_building || !go.m_inScene || wasActive == go.activeInHierarchy)
            {
                return;
            }
            if (wasActive)
            {
                Disable(go);
            }
            else
            {
                Enable(go);
            }
        }

        private static void Enable(GameObject go)
        {
            foreach (MonoBehaviour b in go.m_components.OfType<MonoBehaviour>().ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    return;
                }
                if (!b.m_awoken)
                {
                    b.m_awoken = true;
                    Call(b, "Awake");
                }
                if (b.enabled)
                {
                    Call(b, "OnEnable");
                }
            }
            foreach (Transform child in go.transform.m_children.ToArray())
            {
                if (child.gameObject.activeInHierarchy)
                {
                    Enable(child.gameObject);
                }
            }
        }

        private static void Disable(GameObject go)
        {
            foreach (MonoBehaviour b in go.m_components.OfType<MonoBehaviour>().ToArray())
            {
                s_coroutines.RemoveAll(c => c.m_owner == b);
                if (b.m_awoken && b.enabled)
                {
                    Call(b, "OnDisable");
                }
            }
            foreach (Transform child in go.transform.m_children.ToArray())
            {
                if (child.gameObject.m_active)
                {
                    Disable(child.gameObject);
                }
            }
        }

        internal static void Schedule(float delay, Action action, MonoBehaviour owner = null)
        {
            s_timers.Add(new Timer { m_due = Time.time + delay, m_action = action, m_owner = owner });
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj)
            {
                return;
            }
            // Destroying a component here removes it without OnDisable, and no destroy in this
            // stub sends OnDestroy; Unity sends OnDisable and then OnDestroy to a destroyed
            // behaviour.
            Component component = obj as Component;
            if (component != null)
            {
                component.gameObject.m_components.Remove(component);
                component.m_destroyed = true;
                return;
            }
            GameObject go = (GameObject)obj;
            if (go.m_inScene && go.activeInHierarchy)
            {
                Disable(go);
            }
            if (go.transform.parent != null)
            {
                go.transform.parent.m_children.Remove(go.transform);
            }
            MarkDestroyed(go);
        }

        private static void MarkDestroyed(GameObject go)
        {
            go.m_destroyed = true;
            s_objects.Remove(go);
            foreach (Component c in go.m_components)
            {
                c.m_destroyed = true;
            }
            foreach (Transform child in go.transform.m_children)
            {
                MarkDestroyed(child.gameObject);
            }
        }

        internal static GameObject Clone(GameObject source, Vector3 position, Quaternion rotation)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone;
            s_building = true;
            try
            {
                clone = CloneTree(source, null, map);
                foreach (Object copy in map.Values.OfType<Component>())
                {
                    for (Type t = copy.GetType(); t != typeof(Component); t = t.BaseType)
                    {
                        foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        {
                            Object value = field.GetValue(copy) as Object;
                            if ((object)value != null && map.ContainsKey(value))
                            {
                                field.SetValue(copy, map[value]);
                            }
                        }
                    }
                }
            }
            finally
            {
                s_building = false;
            }
            clone.name = source.name + "(Clone)";
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            if (clone.activeInHierarchy)
            {
                Enable(clone);
            }
            return clone;
        }

        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name);
            go.tag = source.tag;
            go.m_active = source.m_active;
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.SetParent(parent, false);
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (Component c in source.m_components.Where(c => !(c is Transform)))
            {
                Component copy = (Component)c.ShallowCopy();
                copy.gameObject = go;
                MonoBehaviour b = copy as MonoBehaviour;
                if (b != null)
                {
                    b.m_awoken = false;
                    b.m_started = false;
                }
                go.m_components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.m_children)
            {
                CloneTree(child.gameObject, go.transform, map);
            }
            return go;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { m_owner = owner, m_routine = routine };
            s_coroutines.Add(c);
            Step(c);
            return c;
        }

        private static void Step(Coroutine c)
        {
            if (!c.m_routine.MoveNext())
            {
                s_coroutines.Remove(c);
                return;
            }
            // Anything yielded other than WaitForSeconds, a nested coroutine included, resumes on
            // the next frame here; Unity waits for a yielded coroutine to finish first.
            WaitForSeconds wait = c.m_routine.Current as WaitForSeconds;
            c.m_resumeFrame = s_frameCount + 1;
            c.m_resumeTime = wait == null ? 0 : Time.time + wait.m_seconds;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_seconds;

        public WaitForSeconds(float seconds)
        {
            m_seconds = seconds;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        internal static double s_time;
        public static float time { get { return (float)s_time; } }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Escape = 27
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    public static class Input
    {
        internal static bool s_mouseDown;
        internal static bool s_mouseUp;
        internal static readonly HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; internal set; }
        public static int touchCount { get { return 0; } }
        /// <summary>
        /// Acceleration is always zero in this stub, while Unity reports the device's
        /// accelerometer.
        /// </summary>
        public static Vector3 acceleration { get { return Vector3.zero; } }

        public static bool GetMouseButtonDown(int button) { return button == 0 && s_mouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && s_mouseUp; }
        public static bool GetKeyDown(KeyCode key) { return s_keysDown.Contains(key); }

        public static Touch GetTouch(int index)
        {
            throw new ArgumentOutOfRangeException("index", "no touches on this machine");
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor,
        OSXPlayer,
        WindowsPlayer,
        WindowsEditor,
        IPhonePlayer,
        Android,
        LinuxPlayer,
        WP8Player
    }

    public static class Application
    {
        public static int targetFrameRate;

        // The editor on the desktop; a test may play as another build.
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsEditor;

        public static string persistentDataPath
        {
            get
            {
                // The PREFS_DIR environment variable, or else the working directory; Unity gives a
                // fixed per-application folder chosen by the platform.
                string dir = Environment.GetEnvironmentVariable("PREFS_DIR");
                return string.IsNullOrEmpty(dir) ? Directory.GetCurrentDirectory() : dir;
            }
        }

        public static void LoadLevel(string name)
        {
            Engine.s_pendingLevel = name;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Engine.Log(message == null ? "Null" : message.ToString());
        }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 480 by 800 screen in this stub; Unity reports the real window or display size.
        /// </summary>
        public static int width { get { return 480; } }
        public static int height { get { return 800; } }
    }

    public static class Random
    {
        private static System.Random s_random = new System.Random();

        public static int seed
        {
            set { s_random = new System.Random(value); }
        }

        public static int Range(int min, int max)
        {
            return max <= min ? min : s_random.Next(min, max);
        }
    }

    public static class Resources
    {
        public static Object[] LoadAll(string path)
        {
            // Always an empty array in this stub; Unity loads every asset found under that path in
            // a Resources folder.
            return new Object[0];
        }
    }

    public static class Shader
    {
        /// <summary>
        /// Does nothing here; Unity compiles and prepares all loaded shaders.
        /// </summary>
        public static void WarmupAllShaders()
        {
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            hitInfo = new RaycastHit();
            float nearest = distance;
            foreach (GameObject go in Engine.SceneObjects().Where(o => o.activeInHierarchy))
            {
                foreach (Collider c in go.m_components.OfType<Collider>().Where(c => c.enabled))
                {
                    float d;
                    // Tests each enabled collider's world axis-aligned bounds, so a rotated box
                    // may be hit where Unity, testing the true shape, misses it; a collider around
                    // the ray's origin is hit at distance 0, whereas Unity ignores colliders
                    // containing the origin.
                    if (c.bounds.IntersectRay(ray, out d) && d <= nearest)
                    {
                        nearest = d;
                        hitInfo.collider = c;
                        hitInfo.distance = d;
                    }
                }
            }
            return hitInfo.collider != null;
        }
    }
}
