// Stand-in for the Unity engine's objects (UnityEngine): game objects, components, the messages
// Unity sends scripts by name, Invoke, coroutines and the frame loop. No renderer or physics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public string name { get; set; }

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b) => ReferenceEquals(Alive(a), Alive(b));
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => base.Equals(other);
        public override int GetHashCode() => base.GetHashCode();
        static Object Alive(Object o) => o is null || o.destroyed ? null : o;

        /// <summary>
        /// Only game objects can be passed here, and they are destroyed at once, with OnDisable and
        /// OnDestroy sent before this returns. Unity accepts any object and destroys it after the
        /// current frame's updates.
        /// </summary>
        public static void Destroy(Object gameObject) => Engine.Destroy((GameObject)gameObject);
        public static void DontDestroyOnLoad(Object gameObject) => ((GameObject)gameObject).kept = true;
        public static Object FindObjectOfType(Type type) => Engine.Loaded().FirstOrDefault(type.IsInstanceOfType);
        public static T[] FindObjectsOfType<T>() => Engine.Loaded().OfType<T>().ToArray();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly List<GameObject> children = new List<GameObject>();
        internal GameObject parent;
        internal bool kept;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.roots.Add(this);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf { get; private set; } = true;
        internal bool activeInHierarchy => activeSelf && (parent == null || parent.activeInHierarchy);

        public void SetActive(bool value)
        {
            activeSelf = value;
            Engine.Sync(this);
        }

        public T AddComponent<T>() where T : Component
        {
            T component = (T)Activator.CreateInstance(typeof(T), true);
            component.gameObject = this;
            components.Add(component);
            Engine.Sync(this);
            return component;
        }

        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>() where T : class =>
            GetComponent<T>() ?? children.Select(c => c.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
    }

    public class Component : Object
    {
        internal bool awake, enabled, started;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        public Transform root => gameObject.parent == null ? this : gameObject.parent.transform.root;

        public void SetParent(Transform parent)
        {
            Engine.roots.Remove(gameObject);
            gameObject.parent = parent.gameObject;
            parent.gameObject.children.Add(gameObject);
            Engine.Sync(gameObject);
        }
    }

    public class MonoBehaviour : Component
    {
        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));

        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                Engine.routines.Add((this, routine));
            }
        }
    }

    /// <summary>The engine's part: the loaded objects, the messages, and frames played on call.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<(MonoBehaviour by, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static readonly List<(MonoBehaviour by, IEnumerator routine)> routines = new List<(MonoBehaviour, IEnumerator)>();
        internal static bool loading;
        // Run at the start of the next frame: a stand-in SDK's own screen closing meanwhile.
        internal static readonly List<Action> nextFrame = new List<Action>();
        const float frame = 0.0625f;

        static IEnumerable<GameObject> Tree(GameObject g) => new[] { g }.Concat(g.children.SelectMany(Tree));

        // Components on active objects, in the order their objects were built.
        internal static List<Component> Loaded() =>
            roots.SelectMany(Tree).Where(g => g.activeInHierarchy).SelectMany(g => g.components).ToList();

        internal static void Send(Component c, string message) =>
            c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)
                ?.Invoke(c, BindingFlags.DoNotWrapExceptions, null, null, null);

        // Sends Awake, OnEnable and OnDisable where an object's state changed. None while a scene is filled.
        internal static void Sync(GameObject top)
        {
            if (loading)
            {
                return;
            }
            foreach (GameObject g in Tree(top).ToList())
            {
                foreach (Component c in g.components.ToList())
                {
                    bool on = g.activeInHierarchy && !c.destroyed;
                    if (on == c.enabled)
                    {
                        continue;
                    }
                    if (!on)
                    {
                        c.enabled = false;
                        Send(c, "OnDisable");
                        continue;
                    }
                    if (!c.awake)
                    {
                        c.awake = true;
                        Send(c, "Awake");
                    }
                    if (!c.destroyed)
                    {
                        c.enabled = true;
                        Send(c, "OnEnable");
                    }
                }
            }
        }

        internal static void Destroy(GameObject top)
        {
            foreach (GameObject g in Tree(top).ToList())
            {
                g.destroyed = true;
                foreach (Component c in g.components)
                {
                    if (c.enabled)
                    {
                        c.enabled = false;
                        Send(c, "OnDisable");
                    }
                    if (c.awake && !c.destroyed)
                    {
                        Send(c, "OnDestroy");
                    }
                    c.destroyed = true;
                }
            }
            roots.Remove(top);
            top.parent?.children.Remove(top);
        }

        /// <summary>Destroys every object, kept ones too, as a fresh start of the game.</summary>
        public static void Reset()
        {
            roots.ToList().ForEach(Destroy);
            invokes.Clear();
            routines.Clear();
            nextFrame.Clear();
            Time.timeScale = 1;
        }

        /// <summary>Plays frames for that many seconds: Start, Update, due Invokes, coroutine steps.</summary>
        public static void Play(float seconds)
        {
            for (float played = 0; played < seconds; played += frame)
            {
                Time.time += frame * Time.timeScale;
                List<Action> due = new List<Action>(nextFrame);
                nextFrame.Clear();
                due.ForEach(action => action());
                foreach (Component c in Loaded().Where(c => c.enabled && !c.started))
                {
                    c.started = true;
                    Send(c, "Start");
                }
                foreach (Component c in Loaded().Where(c => c.enabled))
                {
                    Send(c, "Update");
                }
                foreach (var call in invokes.Where(i => i.time <= Time.time).ToList())
                {
                    invokes.Remove(call);
                    if (!call.by.destroyed)
                    {
                        Send(call.by, call.method);
                    }
                }
                // Each yielded value, whatever it is, waits exactly one frame of 0.0625 s. Unity
                // honours values such as WaitForSeconds.
                routines.RemoveAll(r => r.by.destroyed || !r.by.gameObject.activeInHierarchy || !r.routine.MoveNext());
            }
        }
    }
}
