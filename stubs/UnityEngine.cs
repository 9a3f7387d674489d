// Stand-in for the Unity engine, which cannot be had here: a plain scene of GameObjects that draws
// nothing, run on a simulated clock, with only the members that the game's scripts and the example
// call. Engine is the engine's own side, for the example: levels, prefabs, the scene and the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static Object Instantiate(Object original)
        {
            var map = new Dictionary<object, object>();
            GameObject copy = GameObject.Copy((GameObject)original, map);
            copy.name += "(Clone)";
            // The copy's references to the original's objects and components point into the copy.
            foreach (Component c in map.Values.OfType<Component>())
                for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object v = f.GetValue(c);
                        if (v is GameObject[] a)
                            f.SetValue(c, a.Select(g => g != null && map.ContainsKey(g) ? (GameObject)map[g] : g).ToArray());
                        else if (v != null && map.ContainsKey(v))
                            f.SetValue(c, map[v]);
                    }
            Engine.Awaken();
            return copy;
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = (GameObject)Instantiate(original);
            copy.transform.localPosition = position;
            return copy;
        }

        /// <summary>
        /// Takes effect at once, whereas Unity destroys at the end of the frame; here the object
        /// leaves tag look-ups and GetComponent immediately.
        /// </summary>
        public static void Destroy(Object obj)
        {
            obj.destroyed = true;
            if (obj is Component c)
                c.gameObject.components.Remove(c);
            else
                foreach (Transform t in ((GameObject)obj).transform.Tree())
                {
                    t.gameObject.destroyed = true;
                    Engine.objects.Remove(t.gameObject);
                }
        }

        /// <summary>
        /// Takes only a GameObject: Unity also accepts a component and keeps that component's
        /// object, while here a component fails the cast.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).kept = true;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf = true;
        public Transform transform;
        internal bool kept;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<RectTransform>();
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only sets the flag: Unity also runs OnEnable or OnDisable, and Awake on first
        /// activation, at once; here Awake waits for the next frame or Instantiate.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this };
            components.Add(c);
            // Unity calls Awake inside AddComponent on an active object; here the script waits in
            // pending until Engine.Awaken runs.
            if (c is MonoBehaviour m)
                Engine.pending.Add(m);
            return c;
        }

        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Searches inactive children too, unlike Unity's GetComponentInChildren, which skips
        /// inactive objects by default.
        /// </summary>
        public T GetComponentInChildren<T>() where T : class =>
            transform.Tree().Select(t => t.gameObject.GetComponent<T>()).FirstOrDefault(c => c != null);

        public void SendMessage(string methodName, object value = null)
        {
            // A method that no component has is skipped silently, whereas Unity's default
            // SendMessage logs an error when nothing receives it.
            foreach (Component c in components.ToArray())
                Engine.Call(c, methodName, value);
        }

        /// <summary>
        /// An unknown tag gives an empty array here, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Engine.objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();

        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);

        internal static GameObject Copy(GameObject o, Dictionary<object, object> map)
        {
            var copy = new GameObject(o.name) { tag = o.tag, activeSelf = o.activeSelf };
            copy.transform.localPosition = o.transform.localPosition;
            copy.transform.localScale = o.transform.localScale;
            map[o] = copy;
            map[o.transform] = copy.transform;
            foreach (Component c in o.components.Where(c => !(c is Transform)))
            {
                var k = (Component)c.MemberwiseCopy();
                k.gameObject = copy;
                copy.components.Add(k);
                map[c] = k;
                if (k is MonoBehaviour m)
                {
                    m.awoken = m.started = false;
                    Engine.pending.Add(m);
                }
            }
            foreach (Transform child in o.transform.children)
                Copy(child.gameObject, map).transform.SetParent(copy.transform);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>() where T : class => gameObject.GetComponentInChildren<T>();

        public T GetComponentInParent<T>() where T : class =>
            GetComponent<T>() ?? transform.parent?.GetComponentInParent<T>();

        internal object MemberwiseCopy() => MemberwiseClone();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add((Time.time + time, this, methodName));
        }

        public void CancelInvoke(string methodName)
        {
            Engine.invokes.RemoveAll(i => i.target == this && i.method == methodName);
        }

        // Runs to the first yield at once, then one step a frame; whatever is yielded waits a frame.
        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
                Engine.routines.Add((this, routine));
        }
    }

    public class Transform : Component, IEnumerable
    {
        public Transform parent;
        public Vector3 localPosition, localScale = new Vector3(1, 1, 1);
        internal readonly List<Transform> children = new List<Transform>();

        public void SetParent(Transform p)
        {
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
        }

        /// <summary>
        /// Matches a direct child's name only, whereas Unity's FindChild also takes a path such as
        /// "a/b".
        /// </summary>
        public Transform FindChild(string n) => children.FirstOrDefault(c => c.gameObject.name == n);

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        internal IEnumerable<Transform> Tree() => new[] { this }.Concat(children.ToList().SelectMany(c => c.Tree()));
    }

    public class RectTransform : Transform { }

    public static class Engine
    {
        internal const float Frame = 0.02f;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> pending = new List<MonoBehaviour>();
        internal static List<(float time, MonoBehaviour target, string method)> invokes = new List<(float, MonoBehaviour, string)>();
        internal static List<(MonoBehaviour owner, IEnumerator routine)> routines = new List<(MonoBehaviour, IEnumerator)>();
        static readonly Dictionary<string, Action> levels = new Dictionary<string, Action>();
        internal static string next;

        public static IEnumerable<GameObject> Objects => objects;

        public static void Reset()
        {
            objects.Clear();
            pending.Clear();
            invokes.Clear();
            routines.Clear();
            next = null;
            Time.time = 0;
        }

        public static void Level(string name, Action build)
        {
            levels[name] = build;
        }

        // A prefab stays out of the scene: tag look-ups do not find it and its scripts do not run.
        public static void Prefab(GameObject g)
        {
            foreach (Transform t in g.transform.Tree())
            {
                objects.Remove(t.gameObject);
                pending.RemoveAll(m => m.gameObject == t.gameObject);
            }
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / Frame); i++)
                Step();
        }

        static void Step()
        {
            if (next != null)
            {
                foreach (GameObject g in objects.Where(g => g.transform.parent == null && !g.kept).ToList())
                    Object.Destroy(g);
                Application.loadedLevelName = next;
                next = null;
                levels[Application.loadedLevelName]();
            }
            Awaken();
            foreach (MonoBehaviour m in pending.Where(m => m.awoken && Live(m)).ToList())
            {
                m.started = true;
                pending.Remove(m);
                Call(m, "Start");
            }
            Time.time += Frame;
            Time.deltaTime = Frame;
            List<MonoBehaviour> running = objects.SelectMany(g => g.components).OfType<MonoBehaviour>().Where(m => m.started).ToList();
            foreach (MonoBehaviour m in running.Where(Live))
                Call(m, "Update");
            foreach (var i in invokes.Where(i => i.time <= Time.time + 0.0001f).ToList())
            {
                invokes.Remove(i);
                if (!i.target.destroyed && !i.target.gameObject.destroyed)
                    Call(i.target, i.method);
            }
            foreach (var r in routines.ToList())
                if (r.owner.gameObject.destroyed || !r.routine.MoveNext())
                    routines.Remove(r);
            foreach (MonoBehaviour m in running.Where(Live))
                Call(m, "LateUpdate");
        }

        static bool Live(MonoBehaviour m) => !m.destroyed && !m.gameObject.destroyed && m.enabled && m.gameObject.activeInHierarchy;

        // Awake runs once a new script's object is in the scene and active.
        internal static void Awaken()
        {
            foreach (MonoBehaviour m in pending.ToArray())
                if (!m.awoken && !m.gameObject.destroyed && m.gameObject.activeInHierarchy && objects.Contains(m.gameObject))
                {
                    m.awoken = true;
                    Call(m, "Awake");
                }
        }

        // Calls a script's method by name, as Unity's messages do: a value that the parameter's type
        // does not take is an error, and the method is not called.
        internal static void Call(object target, string method, object value = null)
        {
            MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null)
                return;
            ParameterInfo[] p = m.GetParameters();
            if (p.Length > 0 && value != null && !p[0].ParameterType.IsInstanceOfType(value))
            {
                Console.WriteLine("error: " + method + " takes a " + p[0].ParameterType.Name + ", not a " + value.GetType().Name);
                return;
            }
            m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, p.Length == 0 ? null : new[] { value }, null);
        }
    }

    public static class Application
    {
        public static string loadedLevelName;

        // As in Unity, the level is loaded when the frame ends.
        public static void LoadLevel(string name)
        {
            Engine.next = name;
        }
    }

    public static class Time
    {
        /// <summary>
        /// timeScale is never read, so frames advance the same at any value, whereas Unity scales
        /// time and deltaTime by it.
        /// </summary>
        public static float time, deltaTime = Engine.Frame, timeScale = 1;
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

        public static int Range(int min, int max) => random.Next(min, max);

        /// <summary>
        /// Never returns 1 here, whereas Unity's value can return both 0 and 1.
        /// </summary>
        public static float value => (float)random.NextDouble();
    }

    // Kept in a file, playerprefs.txt in the working folder, so a restart keeps it.
    public static class PlayerPrefs
    {
        public static string path = "playerprefs.txt";

        static Dictionary<string, string> Read() => !File.Exists(path) ? new Dictionary<string, string>() :
            File.ReadAllLines(path).Where(l => l.Contains('=')).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1]);

        public static float GetFloat(string key, float defaultValue) =>
            Read().TryGetValue(key, out string v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;

        public static void SetFloat(string key, float value)
        {
            Dictionary<string, string> d = Read();
            d[key] = value.ToString(CultureInfo.InvariantCulture);
            File.WriteAllLines(path, d.Select(p => p.Key + "=" + p.Value));
        }
    }

    // No network here: the texture is a blank placeholder named after its url.
    public class WWW
    {
        public Texture2D texture;

        public WWW(string url)
        {
            texture = new Texture2D { name = url };
        }
    }

    public class Texture2D : Object { }

    public class Font : Object
    {
        public Font(string name)
        {
            this.name = name;
        }
    }

    public class Sprite : Object
    {
        /// <summary>
        /// Keeps only the texture's name; the rect, pivot and pixelsPerUnit are ignored.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => new Sprite { name = texture.name };
    }

    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        public void PlayOneShot(AudioClip clip)
        {
            // Prints the clip's name instead of playing it.
            Console.WriteLine("sound: " + clip.name);
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class ParticleSystem : Component
    {
        public int particleCount;

        public void Emit(int count)
        {
            // Only grows here, whereas in Unity particleCount counts the live particles, which
            // die.
            particleCount += count;
            Console.WriteLine("particles: " + count);
        }
    }

    public struct Vector2
    {
        /// <summary>
        /// Drops x and y, which Unity's Vector2 keeps.
        /// </summary>
        public Vector2(float x, float y) { }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    public struct Quaternion
    {
        /// <summary>
        /// All four components are zero here, whereas Unity's identity has w = 1.
        /// </summary>
        public static Quaternion identity => new Quaternion();
    }

    public struct Rect
    {
        /// <summary>
        /// Ignores its arguments, which Unity's Rect stores.
        /// </summary>
        public Rect(float x, float y, float width, float height) { }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
        public Font font;
        public Color color;
    }

    public class Image : Component
    {
        public Sprite sprite;
    }

    public class Button : Component
    {
        public bool interactable = true;
    }

    public class Toggle : Component
    {
        // A struct, so a copy made by Instantiate keeps listeners of its own.
        public struct ToggleEvent
        {
            Action<bool> calls;

            public void AddListener(Action<bool> call)
            {
                calls += call;
            }

            internal void Invoke(bool value)
            {
                calls?.Invoke(value);
            }
        }

        public ToggleEvent onValueChanged;
        bool on;

        public bool isOn
        {
            get => on;
            set
            {
                if (on == value)
                    return;
                on = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}
