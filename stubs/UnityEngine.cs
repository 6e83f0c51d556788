// Stand-in for UnityEngine (the engine's core): objects, components, transforms, the script
// lifecycle, values and a few services, with no rendering. Not Unity's code: written from what
// src/ and host/ call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized]
        internal bool dead;
        public string name { get; set; }

        // A destroyed object tests false, as in Unity.
        public static implicit operator bool(Object o)
        {
            return o != null && !o.dead;
        }

        /// <summary>
        /// Clones the whole tree with its scripts; references inside the tree, arrays of them too,
        /// point at the clone's own objects. The clone wakes when it is active.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            GameObject clone = Copy(original, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                for (Type type = pair.Key.GetType(); type.IsSubclassOf(typeof(Component)); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!field.IsDefined(typeof(NonSerializedAttribute)))
                        {
                            field.SetValue(pair.Value, Remap(field.GetValue(pair.Key), map));
                        }
                    }
                }
            }
            clone.name = original.name + "(Clone)";
            clone.activeSelf = false;
            clone.transform.SetParent(parent);
            clone.SetActive(original.activeSelf);
            return clone;
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent = null)
        {
            GameObject clone = Instantiate(original, parent);
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            return clone;
        }

        private static GameObject Copy(GameObject original, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name) { activeSelf = original.activeSelf };
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (Component component in original.components.Skip(1))
            {
                var newComponent = (Component)Activator.CreateInstance(component.GetType());
                newComponent.gameObject = copy;
                copy.components.Add(newComponent);
                map[component] = newComponent;
            }
            foreach (Transform child in original.transform)
            {
                Copy(child.gameObject, map).transform.SetParent(copy.transform);
            }
            return copy;
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o && map.TryGetValue(o, out Object copy))
            {
                return copy;
            }
            if (value is Array array)
            {
                array = (Array)array.Clone();
                for (int i = 0; i < array.Length; i++)
                {
                    array.SetValue(Remap(array.GetValue(i), map), i);
                }
                return array;
            }
            return value;
        }

        // Takes effect at the end of the frame.
        public static void Destroy(Object obj)
        {
            // Only a GameObject is accepted here: a component makes the cast throw, whereas
            // Unity's Destroy removes just that component.
            Engine.destroyed.Add((GameObject)obj);
        }
    }

    /// <summary>
    /// The engine's frame, called by the start program after each command: destroys what was
    /// destroyed, loads a scene that was asked for, then runs the pending Start methods.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> destroyed = new List<GameObject>();
        internal static readonly List<MonoBehaviour> starts = new List<MonoBehaviour>();

        public static void EndFrame()
        {
            while (destroyed.Count > 0)
            {
                GameObject gameObject = destroyed[0];
                destroyed.RemoveAt(0);
                gameObject.Remove();
            }
            SceneManager.Load();
            while (starts.Count > 0)
            {
                MonoBehaviour script = starts[0];
                starts.RemoveAt(0);
                if (script)
                {
                    script.Call("Start");
                }
            }
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; }
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        // A new object is a root of the scene.
        public GameObject(string name)
        {
            this.name = name;
            transform = new RectTransform { gameObject = this };
            components.Add(transform);
            SceneManager.roots.Add(this);
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            // The new component is not woken here. Unity runs Awake and OnEnable at once on an
            // active object, while here a script wakes only when its object's active state later
            // changes.
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelf = value;
            Refresh(was);
        }

        internal void Refresh(bool was)
        {
            if (was != activeInHierarchy)
            {
                Wake();
            }
        }

        // Awake, OnEnable or OnDisable for the scripts of the tree whose state changed.
        private void Wake()
        {
            foreach (MonoBehaviour script in GetComponents<MonoBehaviour>())
            {
                script.Sync();
            }
            foreach (Transform child in transform)
            {
                if (child.gameObject.activeSelf)
                {
                    child.gameObject.Wake();
                }
            }
        }

        internal void Remove()
        {
            if (dead)
            {
                return;
            }
            SetActive(false);
            Kill();
            if (transform.parent == null)
            {
                SceneManager.roots.Remove(this);
            }
            else
            {
                transform.parent.children.Remove(transform);
            }
        }

        private void Kill()
        {
            dead = true;
            foreach (Component component in components)
            {
                component.dead = true;
            }
            foreach (Transform child in transform)
            {
                child.gameObject.Kill();
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        // The object first, then its parents.
        public T GetComponentInParent<T>()
        {
            // Inactive objects are searched too, whereas Unity's GetComponentInParent without
            // includeInactive skips them.
            for (Transform t = transform; t != null; t = t.parent)
            {
                T component = t.GetComponent<T>();
                if (component != null)
                {
                    return component;
                }
            }
            return default;
        }
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;
        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                isEnabled = value;
                (this as MonoBehaviour)?.Sync();
            }
        }
        public bool isActiveAndEnabled { get { return isEnabled && gameObject.activeInHierarchy; } }
    }

    /// <summary>
    /// Runs a script's Awake once, OnEnable and OnDisable as its object's state changes, and Start
    /// once at the end of the frame in which it was first enabled.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized]
        private bool awoken, live, started;

        internal void Sync()
        {
            if (gameObject.activeInHierarchy && !awoken)
            {
                awoken = true;
                Call("Awake");
            }
            bool on = enabled && gameObject.activeInHierarchy;
            if (on == live)
            {
                return;
            }
            live = on;
            Call(on ? "OnEnable" : "OnDisable");
            if (on && !started)
            {
                started = true;
                Engine.starts.Add(this);
            }
        }

        internal void Call(string method)
        {
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }

    public class Transform : Component, IEnumerable
    {
        [field: NonSerialized]
        public Transform parent { get; private set; }
        [NonSerialized]
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Quaternion rotation;
        public int childCount { get { return children.Count; } }
        public Vector3 position
        {
            // World position is only the sum of the local positions up the chain, with none of the
            // rotation or scale that Unity applies.
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Transform Find(string name)
        {
            // Only a direct child's name matches here; Unity's Find also takes a path with '/'.
            return children.Find(child => child.gameObject.name == name);
        }

        // Keeps the local position and scale; a parent that is active or not wakes or sleeps it.
        public void SetParent(Transform newParent)
        {
            bool was = gameObject.activeInHierarchy;
            if (parent == null)
            {
                SceneManager.roots.Remove(gameObject);
            }
            else
            {
                parent.children.Remove(this);
            }
            // Unity's SetParent keeps the world position by default, unlike this stub.
            parent = newParent;
            if (parent == null)
            {
                SceneManager.roots.Add(gameObject);
            }
            else
            {
                parent.children.Add(this);
            }
            gameObject.Refresh(was);
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }

    public record struct Vector2(float x, float y)
    {
        public static Vector2 zero { get { return default; } }

        public static Vector2 operator +(Vector2 a, Vector2 b)
        {
            return new Vector2(a.x + b.x, a.y + b.y);
        }

        public static Vector2 operator /(Vector2 a, float d)
        {
            return new Vector2(a.x / d, a.y / d);
        }

        public static implicit operator Vector3(Vector2 v)
        {
            return new Vector3(v.x, v.y, 0);
        }

        public static implicit operator Vector2(Vector3 v)
        {
            return new Vector2(v.x, v.y);
        }
    }

    public record struct Vector3(float x, float y, float z)
    {
        public static Vector3 zero { get { return default; } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }
    }

    public struct Quaternion
    {
        /// <summary>
        /// The default has all four parts at zero, whereas Unity's identity has w at 1.
        /// </summary>
        public static Quaternion identity { get { return default; } }
    }

    public record struct Color(float r, float g, float b, float a = 1)
    {
        public static Color white { get { return new Color(1, 1, 1); } }
        public static Color red { get { return new Color(1, 0, 0); } }
        public static Color yellow { get { return new Color(1, 0.92f, 0.016f); } }
    }

    public record struct Color32(byte r, byte g, byte b, byte a)
    {
        public static implicit operator Color(Color32 c)
        {
            return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
        }
    }

    public record struct Bounds(Vector3 center, Vector3 size);

    // Blank art: a name and a size.
    public class Sprite : Object
    {
        public Bounds bounds;
    }

    public class AudioClip : Object
    {
    }

    // Plays nothing; keeps the clips that it was told to play.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public readonly List<AudioClip> played = new List<AudioClip>();

        public void Play()
        {
            played.Add(clip);
        }
    }

    public class Canvas : Behaviour
    {
        public float scaleFactor = 1;
    }

    public class CanvasGroup : Behaviour
    {
        public bool blocksRaycasts = true;
    }

    public static class Random
    {
        private static System.Random random = new System.Random();

        public static int Range(int minInclusive, int maxExclusive)
        {
            return random.Next(minInclusive, maxExclusive);
        }

        public static void InitState(int seed)
        {
            random = new System.Random(seed);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            // Messages go to the error stream rather than to Unity's console.
            Console.Error.WriteLine(message);
        }
    }

    public static class Time
    {
        public static float timeScale = 1;
    }

    // Keeps its keys in a small file beside the program, so that they are there at the next start.
    public static class PlayerPrefs
    {
        private static readonly string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");

        private static Dictionary<string, string> Load()
        {
            return File.Exists(file) ? File.ReadAllLines(file).Select(line => line.Split('=')).ToDictionary(pair => pair[0], pair => pair[1]) : new Dictionary<string, string>();
        }

        public static bool HasKey(string key)
        {
            return Load().ContainsKey(key);
        }

        public static float GetFloat(string key)
        {
            // A missing key throws here, whereas Unity's GetFloat gives 0.
            return float.Parse(Load()[key], CultureInfo.InvariantCulture);
        }

        public static void SetFloat(string key, float value)
        {
            Dictionary<string, string> keys = Load();
            keys[key] = value.ToString(CultureInfo.InvariantCulture);
            File.WriteAllLines(file, keys.Select(pair => pair.Key + "=" + pair.Value));
        }
    }

    public class SerializeField : Attribute
    {
    }

    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height)
        {
        }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }
}
