// Stand-in for the Unity engine: only the members that the game calls. Objects live in memory,
// Engine.Frame(seconds) is the host's frame step, Debug.Log and the iAd banner print to the console.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// Plain reference equality here; Unity's Object overloads == so that a destroyed object equals
    /// null, which never happens in this stub.
    /// </summary>
    public class Object
    {
        public string name;

        /// <summary>
        /// Does nothing here; in Unity it keeps the object through scene loads, and this stub has
        /// no scene loading.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        /// <summary>
        /// Takes effect at once and calls no OnDestroy; Unity defers destruction to the end of the
        /// frame and calls OnDestroy.
        /// </summary>
        public static void Destroy(Object target)
        {
            Component c = target as Component;
            if(c != null)
            {
                if(c.gameObject.activeInHierarchy) c.Call("OnDisable");
                c.gameObject.components.Remove(c);
                return;
            }
            GameObject go = (GameObject)target;
            go.SetActive(false);
            go.transform.parent = null;
            foreach(Transform t in go.transform.Descendants()) GameObject.all.Remove(t.gameObject);
        }

        // Copies the whole hierarchy: references inside it point at the copies, arrays, lists and
        // [Serializable] plain objects are copied, outside references stay.
        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject go = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            foreach(Transform t in go.transform.Descendants())
            {
                map[t.gameObject] = clone(t.gameObject);
                foreach(Component c in t.gameObject.components) map[c] = clone(c);
            }
            foreach(object o in map.Values.ToList()) CopyFields(o, map);
            GameObject copy = (GameObject)map[go];
            copy.transform.parent = null;
            foreach(Transform t in copy.transform.Descendants())
            {
                GameObject.all.Add(t.gameObject);
                foreach(MonoBehaviour b in t.gameObject.components.OfType<MonoBehaviour>().ToList())
                {
                    b.awoken = b.started = false;
                    if(t.gameObject.activeInHierarchy) b.Wake();
                }
            }
            return (T)map[original];
        }

        static Func<object, object> clone = (Func<object, object>)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).CreateDelegate(typeof(Func<object, object>));

        static void CopyFields(object o, Dictionary<object, object> map)
        {
            for(Type type = o.GetType(); type != typeof(object); type = type.BaseType)
                foreach(FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(o, Copy(f.GetValue(o), map));
        }

        static object Copy(object value, Dictionary<object, object> map)
        {
            if(value == null || value is string || value.GetType().IsValueType) return value;
            object copy;
            if(map.TryGetValue(value, out copy)) return copy;
            Type type = value.GetType();
            if(value is Array array)
            {
                Array a = (Array)array.Clone();
                for(int i = 0; i < a.Length; i++) a.SetValue(Copy(a.GetValue(i), map), i);
                return map[value] = a;
            }
            if(value is IList list && type.IsGenericType)
            {
                IList l = (IList)Activator.CreateInstance(type);
                foreach(object e in list) l.Add(Copy(e, map));
                return map[value] = l;
            }
            if(!type.IsDefined(typeof(SerializableAttribute), false) || value is Object || type.Namespace == "System") return value;
            copy = map[value] = clone(value);
            CopyFields(copy, map);
            return copy;
        }
    }

    public class GameObject : Object
    {
        internal static List<GameObject> all = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        bool active = true;
        public Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            all.Add(this);
        }

        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.gameObject = this;
            components.Add(c);
            if(c is MonoBehaviour b && activeInHierarchy) b.Wake();
            return c;
        }

        public T GetComponent<T>() where T : class
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public void SetActive(bool value)
        {
            if(value == active) return;
            bool was = activeInHierarchy;
            active = value;
            if(was != activeInHierarchy) Toggle(value);
        }

        // OnEnable or OnDisable down the hierarchy, through the children that are active themselves.
        void Toggle(bool value)
        {
            foreach(MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
                if(value) b.Wake();
                else if(b.enabled) b.Call("OnDisable");
            foreach(Transform child in transform.children.ToList()) if(child.gameObject.active) child.gameObject.Toggle(value);
        }

        // Calls the named method, private ones too, on each component, with no argument or one.
        public void SendMessage(string method, object value = null)
        {
            foreach(Component c in components.ToList()) c.Call(method, value);
        }

        public static GameObject Find(string name)
        {
            return all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform { get { return gameObject.transform; } }
        public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
        public void SendMessage(string method, object value = null) { gameObject.SendMessage(method, value); }

        internal object Call(string method, object value = null)
        {
            for(Type type = GetType(); type != typeof(Component); type = type.BaseType)
                foreach(MethodInfo m in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if(m.Name == method && m.GetParameters().Length < 2)
                        return m.Invoke(this, m.GetParameters().Length == 0 ? null : new object[] { value });
            return null;
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field here: changing it raises no OnEnable or OnDisable, unlike Unity.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        internal void Wake()
        {
            if(!awoken)
            {
                awoken = true;
                Call("Awake");
            }
            if(enabled && gameObject.components.Contains(this)) Call("OnEnable");
        }

        /// <summary>
        /// Returns nothing here; Unity returns a Coroutine handle that StopCoroutine accepts.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Run(new Engine.Coroutine { owner = this, routine = routine });
        }
    }

    // The host's side of the engine: one call steps a frame.
    public static class Engine
    {
        internal class Coroutine
        {
            public MonoBehaviour owner;
            public IEnumerator routine;
            public object wait;
        }

        static List<Coroutine> coroutines = new List<Coroutine>();

        internal static void Run(Coroutine c)
        {
            if(c.routine.MoveNext())
            {
                c.wait = c.routine.Current;
                coroutines.Add(c);
            }
        }

        public static void Frame(float seconds)
        {
            Time.unscaledDeltaTime = seconds;
            Time.deltaTime = seconds * Time.timeScale;
            List<Coroutine> running = coroutines.ToList();
            List<MonoBehaviour> live = GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach(MonoBehaviour b in live.Where(b => !b.started && b.enabled && b.gameObject.activeInHierarchy))
            {
                b.started = true;
                IEnumerator routine = b.Call("Start") as IEnumerator;
                if(routine != null) b.StartCoroutine(routine);
            }
            foreach(MonoBehaviour b in live) if(b.started && b.enabled && b.gameObject.activeInHierarchy) b.Call("Update");
            foreach(Coroutine c in running)
            {
                if(!c.owner.gameObject.activeInHierarchy || !c.owner.gameObject.components.Contains(c.owner))
                {
                    coroutines.Remove(c);
                    continue;
                }
                WaitForSeconds delay = c.wait as WaitForSeconds;
                if(delay != null && (delay.seconds -= Time.deltaTime) > 0) continue;
                WWW www = c.wait as WWW;
                if(www != null && !www.isDone) continue;
                coroutines.Remove(c);
                Run(c);
            }
        }
    }

    public class Transform : Component
    {
        Transform _parent;
        /// <summary>
        /// Unity's Transform has no public children list; it offers childCount and GetChild
        /// instead.
        /// </summary>
        public List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return _parent; }
            set
            {
                if(_parent != null) _parent.children.Remove(this);
                _parent = value;
                if(value != null) value.children.Add(this);
            }
        }

        /// <summary>
        /// Adds the parents' offsets only; Unity's world position also applies the parents'
        /// rotation and scale.
        /// </summary>
        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        internal IEnumerable<Transform> Descendants()
        {
            return new[] { this }.Concat(children.SelectMany(c => c.Descendants()));
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class TextMesh : Component
    {
        public string text;
        public Color color = Color.white;
    }

    public class AudioSource : Behaviour
    {
        public bool mute;
    }

    public class Collider2D : Behaviour { }
    public class BoxCollider2D : Collider2D { }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float f) { return new Vector3(a.x * f, a.y * f, a.z * f); }
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { t = Mathf.Clamp(t, 0, 1); return a + (b - a) * t; }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white { get { return new Color(1, 1, 1); } }
        public static Color Lerp(Color x, Color y, float t)
        {
            t = Mathf.Clamp(t, 0, 1);
            return new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);
        }
    }

    public static class Mathf
    {
        public static float Floor(float f) { return (float)Math.Floor(f); }
        public static float Round(float f) { return (float)Math.Round(f); }
        public static int RoundToInt(float f) { return (int)Math.Round(f); }
        public static float Clamp(float value, float min, float max) { return Math.Max(min, Math.Min(max, value)); }
        public static int Clamp(int value, int min, int max) { return Math.Max(min, Math.Min(max, value)); }
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp(t, 0, 1); }
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static int Range(int min, int max) { return random.Next(min, max); }
    }

    public static class Time
    {
        public static float deltaTime, unscaledDeltaTime;
        public static float timeScale = 1;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public static class Application
    {
        /// <summary>
        /// Only logs here; Unity opens the link in the browser or the matching app.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("open " + url); }
    }

    public static class Input
    {
        /// <summary>
        /// A settable field here; in Unity it is read-only and follows the pointer.
        /// </summary>
        public static Vector3 mousePosition;
    }

    // In memory: nothing outlives the process.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values = new Dictionary<string, object>();
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static int GetInt(string key, int value = 0) { return values.TryGetValue(key, out object v) ? (int)v : value; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static string GetString(string key, string value = "") { return values.TryGetValue(key, out object v) ? (string)v : value; }
        public static void SetString(string key, string value) { values[key] = value; }
    }

    // Files under Resources/ beside the program: a TextAsset from .json, a Sprite from .png.
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if(typeof(T) == typeof(TextAsset) && File.Exists(file + ".json")) return new TextAsset { name = path, text = File.ReadAllText(file + ".json") } as T;
            // The sprite's texture stays null here, while a Sprite loaded in Unity carries its
            // texture.
            if(typeof(T) == typeof(Sprite) && File.Exists(file + ".png")) return new Sprite { name = path } as T;
            return null;
        }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public class Sprite : Object
    {
        public Texture2D texture;
    }

    public enum TextureFormat { RGBA32 }

    // A pixel store: rows from the bottom.
    public class Texture2D : Object
    {
        public int width, height;
        Color[] pixels;

        public Texture2D(int width, int height, TextureFormat format = TextureFormat.RGBA32, bool mipmap = false)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public Color[] GetPixels() { return (Color[])pixels.Clone(); }
        public void SetPixels(Color[] colors) { colors.CopyTo(pixels, 0); }

        public Color[] GetPixels(int x, int y, int w, int h)
        {
            Color[] block = new Color[w * h];
            for(int j = 0; j < h; j++) Array.Copy(pixels, (y + j) * width + x, block, j * w, w);
            return block;
        }

        public void SetPixels(int x, int y, int w, int h, Color[] colors)
        {
            for(int j = 0; j < h; j++) Array.Copy(colors, j * w, pixels, (y + j) * width + x, w);
        }

        /// <summary>
        /// Does nothing here; in Unity it uploads the pixel changes to the GPU.
        /// </summary>
        public void Apply(bool updateMipmaps = true) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public enum ThreadPriority { Low, Normal, High }

    // A real HTTP GET; HttpClient honours http_proxy.
    public class WWW
    {
        Task<string> request;
        public ThreadPriority threadPriority;

        public WWW(string url)
        {
            Debug.Log("GET " + url);
            request = new HttpClient().GetStringAsync(url);
            request.ContinueWith(r => Debug.Log(r.IsFaulted ? "WWW failed: " + r.Exception.InnerException.Message : "WWW done: " + url));
        }

        public bool isDone { get { return request.IsCompleted; } }
        public string text { get { return request.IsCompletedSuccessfully ? request.Result : ""; } }
        public string error { get { return request.IsFaulted ? request.Exception.InnerException.Message : null; } }
    }

    // The iAd banner: logs each change.
    public class ADBannerView
    {
        public enum Type { Banner, MediumRect }
        public enum Layout { Top, Bottom }
        bool shown;

        /// <summary>
        /// Both arguments are ignored here; Unity's ADBannerView uses them for the banner's size
        /// and placement.
        /// </summary>
        public ADBannerView(Type type, Layout layout) { }

        public bool visible
        {
            get { return shown; }
            set
            {
                if(value != shown) Debug.Log(value ? "banner shown" : "banner hidden");
                shown = value;
            }
        }
    }
}
