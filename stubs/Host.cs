// A plain stand-in for Unity's player, the host side of the engine stand-in: it registers the build's
// scenes, loads them, takes the mouse and runs frames. The example and the tests call it; the game's
// scripts never do.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityStandIn
{
    public static class Host
    {
        /// <summary>
        /// Every line the stand-in writes (sounds, triggers, scene loads, Debug.Log), oldest first.
        /// </summary>
        public static readonly List<string> Said = new List<string>();

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static string activeScene = "";
        internal static int requestedScene = -1;

        static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float at)> destroys = new List<(Object, float)>();
        static List<Component> awaiting;

        /// <summary>
        /// build creates the scene's objects and sets their fields, as a scene file does.
        /// </summary>
        public static void AddScene(int index, string name, Action build) => scenes[index] = (name, build);

        /// <summary>
        /// Every object not kept by DontDestroyOnLoad goes, the scene's objects are made, and only
        /// then Awake runs on them.
        /// </summary>
        public static void LoadScene(int index)
        {
            foreach (var go in objects.ToList())
                if (go.transform.parent == null && !go.kept) DestroyNow(go);
            var (name, build) = scenes[index];
            activeScene = name;
            Say("[scene] " + name);
            awaiting = new List<Component>();
            build();
            var woken = awaiting;
            awaiting = null;
            foreach (var c in woken) Call(c, "Awake");
        }

        /// <summary>
        /// The mouse as the next frame sees it.
        /// </summary>
        public static void SetMouse(Vector3 screenPosition, bool left, bool right)
        {
            Input.nextPosition = screenPosition;
            Input.nextHeld = new[] { left, right, false };
        }

        /// <summary>
        /// Start (once, before the first Update), Update, coroutines, then the objects whose
        /// destruction is due, then a scene load asked for in the frame.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Input.NextFrame();
            var behaviours = objects.SelectMany(o => o.attached.OfType<MonoBehaviour>()).ToList();
            foreach (var b in behaviours)
            {
                if (b.started || !Runs(b)) continue;
                b.started = true;
                Call(b, "Start");
            }
            foreach (var b in behaviours)
                if (b.started && Runs(b)) Call(b, "Update");
            foreach (var c in coroutines.ToList())
            {
                if (c.owner) Step(c);
                else c.done = true;
                if (c.done) coroutines.Remove(c);
            }
            foreach (var d in destroys.Where(d => d.at <= Time.time).ToList())
            {
                destroys.Remove(d);
                DestroyNow(d.obj);
            }
            if (requestedScene < 0) return;
            var index = requestedScene;
            requestedScene = -1;
            LoadScene(index);
        }

        internal static void Say(string line)
        {
            Said.Add(line);
            Console.WriteLine(line);
        }

        internal static GameObject Owner(Object o) => o as GameObject ?? ((Component)o).gameObject;

        internal static void Awake(Component c)
        {
            if (awaiting != null) awaiting.Add(c);
            else Call(c, "Awake");
        }

        internal static void Destroy(Object obj, float delay) => destroys.Add((obj, Time.time + delay));

        internal static Coroutine Run(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            Step(c);
            if (!c.done) coroutines.Add(c);
            return c;
        }

        /// <summary>
        /// The copy holds copies of the original's objects and components, and a field that pointed
        /// at one of them points at its copy; Awake then runs on the copy.
        /// </summary>
        internal static T Copy<T>(T original, Transform parent) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            CopyTree(Owner(original), parent, map);
            var copies = map.Values.OfType<Component>().ToList();
            const BindingFlags own = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            foreach (var c in copies)
                for (var type = c.GetType(); type != typeof(Component); type = type.BaseType)
                    foreach (var f in type.GetFields(own))
                        if (f.GetValue(c) is Object o && map.TryGetValue(o, out var mine)) f.SetValue(c, mine);
            foreach (var c in copies.OfType<MonoBehaviour>()) Call(c, "Awake");
            return (T)map[original];
        }

        static void CopyTree(GameObject go, Transform parent, Dictionary<Object, Object> map)
        {
            var types = go.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes;
            var copy = new GameObject(map.Count == 0 ? go.name + "(Clone)" : go.name, types);
            map[go] = copy;
            map[go.transform] = copy.transform;
            copy.SetActive(go.activeSelf);
            copy.transform.parent = parent;
            copy.transform.localPosition = go.transform.localPosition;
            copy.transform.rotation = go.transform.rotation;
            copy.transform.localScale = go.transform.localScale;
            foreach (var c in go.attached.Where(c => !(c is Transform)))
            {
                var mine = (Component)c.Clone();
                if (mine is MonoBehaviour b) b.started = false;
                map[c] = copy.Attach(mine);
            }
            foreach (Transform child in go.transform) CopyTree(child.gameObject, copy.transform, map);
        }

        static void DestroyNow(Object o)
        {
            if (!o) return;
            o.destroyed = true;
            if (o is Component c)
            {
                c.gameObject.attached.Remove(c);
                return;
            }
            var go = (GameObject)o;
            objects.Remove(go);
            go.transform.parent = null;
            foreach (var part in go.attached) part.destroyed = true;
            foreach (Transform child in go.transform) DestroyNow(child.gameObject);
        }

        static bool Runs(MonoBehaviour b) => b && b.enabled && b.gameObject.activeInHierarchy;

        static void Step(Coroutine c)
        {
            if (c.waitingFor != null && !c.waitingFor.done) return;
            if (c.routine.MoveNext()) c.waitingFor = c.routine.Current as Coroutine;
            else c.done = true;
        }

        /// <summary>
        /// The scripts' lifecycle methods are private, so they are called by name.
        /// </summary>
        static void Call(Component c, string method)
        {
            if (!(c is MonoBehaviour)) return;
            var m = c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                m?.Invoke(c, null);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }
}
