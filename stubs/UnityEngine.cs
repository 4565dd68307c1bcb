/*
 * Stand-in for the Unity engine: only the members the game's scripts call, plus EngineLoop, the
 * part of Unity's player loop that a host drives frame by frame. It is not Unity.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        private string objectName;
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Instantiate(original, null);
        }

        /// <summary>
        /// Clones original's whole GameObject with its children and components. Fields that point
        /// at parts of the original point at the clone's own parts; the clone is named
        /// name + "(Clone)" and its behaviours' Awake runs.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original is Component c ? c.gameObject : (GameObject)(Object)original;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(source, map);
            foreach (var pair in map)
            {
                if (pair.Key is Component from) CopyFields(from, (Component)pair.Value, map);
            }
            copy.name = source.name + "(Clone)";
            if (parent != null) copy.transform.SetParent(parent, false);
            foreach (var pair in map)
            {
                // Awake runs for every cloned behaviour, even on an inactive object, unlike Unity,
                // which waits until the object is first active.
                if (pair.Value is MonoBehaviour behaviour) EngineLoop.Call(behaviour, "Awake");
            }
            return (T)map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, source.transform.GetType());
            copy.layer = source.layer;
            copy.activeSelf = source.activeSelf;
            // Only the layer, the active flag and the local position are copied, so a cloned
            // RectTransform's rect stays empty; Unity copies the whole RectTransform.
            copy.transform.localPosition = source.transform.localPosition;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component component in source.components.Where(k => !(k is Transform)))
            {
                var clone = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.Attach(clone);
                map[component] = clone;
            }
            foreach (Transform child in source.transform.children)
            {
                CloneTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type type = from.GetType(); type != typeof(Component) && type != typeof(Transform); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(from);
                    if (value is Object target && map.TryGetValue(target, out Object mapped)) value = mapped;
                    field.SetValue(to, value);
                }
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
                component.destroyed = true;
            }
            else if (obj is GameObject gameObject)
            {
                // The object stays among its parent's children, so childCount still counts it,
                // unlike Unity's DestroyImmediate, which removes it from the hierarchy at once.
                gameObject.Destroy();
            }
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return EngineLoop.SceneComponents().OfType<T>().ToArray();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool inScene = true;

        public GameObject() : this("New Game Object") { }

        /// <summary>A RectTransform among the component types gives the object one, as in Unity.</summary>
        public GameObject(string name, params Type[] componentTypes)
        {
            this.name = name;
            Transform t = componentTypes.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            Attach(t);
            transform = t;
            EngineLoop.objects.Add(this);
        }

        public int layer { get; set; }
        public GameObject gameObject { get { return this; } }
        public Transform transform { get; private set; }
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Only the flag changes: no OnEnable, OnDisable or first Awake runs, unlike Unity.
        /// </summary>
        public void SetActive(bool value) { activeSelf = value; }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }

        public T GetComponent<T>() where T : class
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            Attach(component);
            // Awake runs here even when the object is inactive; Unity waits until the object is
            // active.
            if (component is MonoBehaviour behaviour) EngineLoop.Call(behaviour, "Awake");
            return component;
        }

        internal void Destroy()
        {
            destroyed = true;
            foreach (Component component in components) component.destroyed = true;
            foreach (Transform child in transform.children.ToList()) child.gameObject.Destroy();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
        internal virtual void EndOfFrame() { }
    }

    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }
        public Vector3 localPosition { get; set; }
        public int childCount { get { return children.Count; } }

        public Vector3 position
        {
            // A plain sum of local positions that ignores rotation and scale, unlike Unity.
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        public Transform GetChild(int index) { return children[index]; }

        public void SetParent(Transform newParent) { SetParent(newParent, true); }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 world = position;
            if (parent != null) parent.children.Remove(this);
            parent = newParent;
            if (parent != null) parent.children.Add(this);
            if (worldPositionStays) position = world;
        }
    }

    public class RectTransform : Transform
    {
        /// <summary>The rectangle in local coordinates; the host or a layout sets it.</summary>
        public Rect rect;

        public bool Contains(Vector2 point)
        {
            Vector3 local = (Vector3)point - position;
            return local.x >= rect.x && local.x <= rect.x + rect.width && local.y >= rect.y && local.y <= rect.y + rect.height;
        }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero { get { return new Vector2(0, 0); } }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
        /// <summary>
        /// An exact comparison, unlike Unity, which treats nearly equal vectors as equal.
        /// </summary>
        public static bool operator ==(Vector2 a, Vector2 b) { return a.x == b.x && a.y == b.y; }
        public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
        public override bool Equals(object other) { return other is Vector2 v && v == this; }
        public override int GetHashCode() { return HashCode.Combine(x, y); }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float f) { return new Vector3(a.x * f, a.y * f, a.z * f); }
        /// <summary>
        /// Also exact, unlike Unity's approximate comparison.
        /// </summary>
        public static bool operator ==(Vector3 a, Vector3 b) { return a.x == b.x && a.y == b.y && a.z == b.z; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
        public override bool Equals(object other) { return other is Vector3 v && v == this; }
        public override int GetHashCode() { return HashCode.Combine(x, y, z); }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public static class ColorUtility
    {
        /// <summary>Reads #RGB, #RGBA, #RRGGBB and #RRGGBBAA.</summary>
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = default(Color);
            // Only the # hex forms are read; Unity also accepts colour names such as red.
            if (htmlString == null || !htmlString.StartsWith("#")) return false;
            string hex = htmlString.Substring(1);
            if (hex.Length == 3 || hex.Length == 4) hex = string.Concat(hex.Select(ch => new string(ch, 2)));
            if (hex.Length == 6) hex += "FF";
            if (hex.Length != 8 || !uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint v)) return false;
            color = new Color((v >> 24) / 255f, (v >> 16 & 255) / 255f, (v >> 8 & 255) / 255f, (v & 255) / 255f);
            return true;
        }
    }

    public static class Mathf
    {
        public static float Abs(float f) { return Math.Abs(f); }
        public static float Log(float f, float p) { return (float)Math.Log(f, p); }
    }

    public static class Random
    {
        private static System.Random generator = new System.Random();
        public static void InitState(int seed) { generator = new System.Random(seed); }
        public static int Range(int minInclusive, int maxExclusive) { return generator.Next(minInclusive, maxExclusive); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    /// <summary>The host sets the pointer and the button's press or release for each frame.</summary>
    public static class Input
    {
        public static Vector3 mousePosition { get; set; }
        public static bool mouseDown;
        public static bool mouseUp;
        /// <summary>
        /// Only button 0 is ever pressed; any other button always reads false.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
    }

    /// <summary>Int preferences kept in a text file, one "key value" a line, at path.</summary>
    public static class PlayerPrefs
    {
        private static string filePath = "PlayerPrefs.txt";
        private static Dictionary<string, int> values;

        public static string path { get { return filePath; } set { filePath = value; values = null; } }

        private static Dictionary<string, int> Values()
        {
            if (values == null)
            {
                values = new Dictionary<string, int>();
                if (File.Exists(filePath))
                {
                    foreach (string line in File.ReadAllLines(filePath))
                    {
                        int space = line.LastIndexOf(' ');
                        if (space > 0) values[line.Substring(0, space)] = int.Parse(line.Substring(space + 1), CultureInfo.InvariantCulture);
                    }
                }
            }
            return values;
        }

        private static void Save()
        {
            File.WriteAllLines(filePath, values.Select(kv => kv.Key + " " + kv.Value.ToString(CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// Every change is written to the text file at once; Unity keeps values in a platform store
        /// and writes them on Save or on quit.
        /// </summary>
        public static void SetInt(string key, int value) { Values()[key] = value; Save(); }
        public static int GetInt(string key) { return Values().TryGetValue(key, out int v) ? v : 0; }
        public static bool HasKey(string key) { return Values().ContainsKey(key); }
        public static void DeleteKey(string key) { if (Values().Remove(key)) Save(); }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
        public override string ToString() { return text; }
    }

    public static class Resources
    {
        /// <summary>Loads Resources/&lt;path&gt;.json beside the program as a TextAsset, or null.</summary>
        public static Object Load(string path)
        {
            // Only a .json file in a Resources folder beside the program is found, and always as a
            // TextAsset; Unity loads any asset type from the project's Resources folders.
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            return File.Exists(file) ? new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) } : null;
        }
    }

    public class AudioClip : Object { }

    /// <summary>There is no sound device: PlayOneShot writes a line naming the clip.</summary>
    public class AudioSource : Behaviour
    {
        public bool mute { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        /// <summary>
        /// mute is not checked here, unlike Unity, where a muted source plays nothing.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { Console.WriteLine("sound: " + (clip == null ? "none" : clip.name)); }
    }

    public static class Application
    {
        /// <summary>Set by Quit; the host stops when it sees it.</summary>
        public static bool quitRequested;
        /// <summary>
        /// Only sets the flag; the host ends its loop itself.
        /// </summary>
        public static void Quit() { quitRequested = true; }
    }

    /// <summary>
    /// What Unity's player loop does, for the host to call: Frame runs a pending scene load, the
    /// Start of behaviours not yet started, Update, coroutines, tweens and layout.
    /// </summary>
    public static class EngineLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<KeyValuePair<MonoBehaviour, IEnumerator>> coroutines = new List<KeyValuePair<MonoBehaviour, IEnumerator>>();
        private static readonly List<Func<float, bool>> tweens = new List<Func<float, bool>>();
        internal static Action beforeFrame;

        /// <summary>Takes a GameObject and its children out of the scene, as a prefab asset.</summary>
        public static T MakePrefab<T>(T root) where T : Object
        {
            GameObject go = root is Component c ? c.gameObject : (GameObject)(Object)root;
            foreach (Transform child in go.transform.children) MakePrefab(child.gameObject);
            go.inScene = false;
            objects.Remove(go);
            return root;
        }

        /// <summary>Adds a tween's step, run each frame until it returns false.</summary>
        internal static void AddTween(Func<float, bool> step) { tweens.Add(step); }

        internal static IEnumerable<Component> SceneComponents()
        {
            objects.RemoveAll(o => o.destroyed);
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.ToList()).Where(k => !k.destroyed).ToList();
        }

        internal static void DestroyScene()
        {
            foreach (GameObject go in objects.ToList()) go.Destroy();
            objects.Clear();
            coroutines.Clear();
            tweens.Clear();
        }

        internal static object Call(MonoBehaviour behaviour, string method)
        {
            for (Type type = behaviour.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                MethodInfo info = type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (info != null) return info.Invoke(behaviour, null);
            }
            return null;
        }

        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            beforeFrame?.Invoke();
            var started = new List<KeyValuePair<MonoBehaviour, IEnumerator>>();
            foreach (MonoBehaviour behaviour in SceneComponents().OfType<MonoBehaviour>().Where(b => !b.started))
            {
                if (behaviour.destroyed) continue;
                behaviour.started = true;
                if (Call(behaviour, "Start") is IEnumerator routine && routine.MoveNext())
                {
                    started.Add(new KeyValuePair<MonoBehaviour, IEnumerator>(behaviour, routine));
                }
            }
            foreach (MonoBehaviour behaviour in SceneComponents().OfType<MonoBehaviour>().Where(b => b.started))
            {
                if (!behaviour.destroyed) Call(behaviour, "Update");
            }
            foreach (var pair in coroutines.ToList())
            {
                // What a coroutine yields is ignored, so each one steps once a frame, unlike
                // Unity, which honours waits such as WaitForSeconds.
                if (pair.Key.destroyed || !pair.Value.MoveNext()) coroutines.Remove(pair);
            }
            coroutines.AddRange(started);
            tweens.RemoveAll(step => !step(deltaTime));
            foreach (Component component in SceneComponents()) component.EndOfFrame();
        }
    }
}
