// A plain stand-in for Unity's engine (UnityEngine), not the engine itself: only the members this
// game calls, doing what the engine does for them. UnityStandIn.Host plays the part of Unity's player.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityStandIn;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }
        internal bool destroyed;

        static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;

        // As in the engine, a destroyed object compares equal to null and tests false.
        public static implicit operator bool(Object o) => Alive(o);
        public static bool operator ==(Object a, Object b) =>
            ReferenceEquals(a, null) || ReferenceEquals(b, null) ? !Alive(a) && !Alive(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o && this == o;
        public override int GetHashCode() => base.GetHashCode();

        internal Object Clone() => (Object)MemberwiseClone();

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Host.Copy(original, parent);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var copy = Host.Copy(original, null);
            var t = Host.Owner(copy).transform;
            t.position = position;
            t.rotation = rotation;
            return copy;
        }

        public static void Destroy(Object obj, float t = 0f) => Host.Destroy(obj, t);

        public static void DontDestroyOnLoad(Object target)
        {
            var t = Host.Owner(target).transform;
            while (t.parent != null) t = t.parent;
            t.gameObject.kept = true;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> attached = new List<Component>();
        internal bool kept;

        public Transform transform { get; private set; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = (Transform)Attach(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            Host.objects.Add(this);
            foreach (var type in components.Where(t => !typeof(Transform).IsAssignableFrom(t))) AddComponent(type);
        }

        internal Component Attach(Component c)
        {
            c.gameObject = this;
            attached.Add(c);
            return c;
        }

        /// <summary>
        /// Awake is queued or run here even when the object is inactive, unlike Unity, which waits
        /// until the object is first activated.
        /// </summary>
        public Component AddComponent(Type type)
        {
            var c = Attach((Component)Activator.CreateInstance(type));
            Host.Awake(c);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public T GetComponent<T>() => attached.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>()
        {
            var mine = activeInHierarchy ? GetComponent<T>() : default;
            if (mine != null) return mine;
            foreach (Transform child in transform)
            {
                var found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default;
        }

        /// <summary>
        /// Only the flag changes; Unity would also call OnEnable or OnDisable, and Awake on first
        /// activation, which this stub never does.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public static GameObject Find(string name) => Host.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    }

    /// <summary>
    /// Positions add up along the parents; parents here are neither rotated nor scaled.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Vector3 localPosition { get; set; }
        public Quaternion rotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class RectTransform : Transform { }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        public Coroutine StartCoroutine(IEnumerator routine) => Host.Run(this, routine);
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal Coroutine waitingFor;
        internal bool done;
    }

    public class ScriptableObject : Object { }
    /// <summary>
    /// These can be made with new and a name here; in Unity a material needs a shader or a material
    /// to copy, and sprites and clips come from Sprite.Create and AudioClip.Create.
    /// </summary>
    public class Material : Object { }
    public class Sprite : Object { }
    public class Texture2D : Object { }
    public class AudioClip : Object { }
    public class ParticleSystem : Component { }

    /// <summary>
    /// The materials getter hands out a copy of the array; only the setters change the renderer.
    /// </summary>
    public class Renderer : Component
    {
        Material[] slots = new Material[1];

        public Material[] materials
        {
            get => (Material[])slots.Clone();
            set => slots = (Material[])value.Clone();
        }

        /// <summary>
        /// The getter hands back the shared material itself, unlike Unity, where reading material
        /// gives the renderer its own copy.
        /// </summary>
        public Material material
        {
            get => slots[0];
            set
            {
                var copy = materials;
                copy[0] = value;
                slots = copy;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    /// <summary>
    /// Looks straight down: a screen point's x and y are world x and z from the camera, a pixel a
    /// unit, and its z is the distance below the camera.
    /// </summary>
    public class Camera : Behaviour
    {
        public static Camera main => Host.objects.Where(o => o.activeInHierarchy)
            .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var eye = transform.position;
            return new Vector3(eye.x + position.x, eye.y - position.z, eye.z + position.y);
        }
    }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip) => Host.Say("[sound] " + clip?.name);
    }

    public class Animator : Behaviour
    {
        /// <summary>
        /// Only writes a line; no animator parameter is set and no state changes.
        /// </summary>
        public void SetTrigger(string name) => Host.Say($"[trigger] {gameObject.name}: {name}");
    }

    public static class Debug
    {
        public static void Log(object message) => Host.Say("[log] " + message);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    /// <summary>
    /// Buttons 0 (left), 1 (right) and 2 (middle); a button held on this frame and not the last is
    /// down, and GetMouseButton is true on that frame too.
    /// </summary>
    public static class Input
    {
        static bool[] held = new bool[3], before = new bool[3];
        internal static Vector3 nextPosition;
        internal static bool[] nextHeld = new bool[3];

        public static Vector3 mousePosition { get; private set; }
        public static bool GetMouseButton(int button) => held[button];
        public static bool GetMouseButtonDown(int button) => held[button] && !before[button];
        public static bool GetMouseButtonUp(int button) => before[button] && !held[button];

        internal static void NextFrame()
        {
            mousePosition = nextPosition;
            before = held;
            held = (bool[])nextHeld.Clone();
        }
    }

    public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
    }
}
