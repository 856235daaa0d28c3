// Stand-in for the Unity engine (UnityEngine): the object and component model (Object, GameObject,
// Component, Behaviour, MonoBehaviour, coroutines) and EngineHost, the host's handle on the engine.
// The scene, messages, frame loop and cloning live in Engine.cs; Transform in Transform.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        string objName;
        internal bool destroyed;
        /// <summary>A GameObject's name; a component's name is its GameObject's.</summary>
        public virtual string name { get => objName; set => objName = value; }

        static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static implicit operator bool(Object o) => Alive(o);
        /// <summary>As Unity: a destroyed object equals null.</summary>
        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(a, null)) return !Alive(b);
            if (ReferenceEquals(b, null)) return !Alive(a);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object obj ? this == obj : o == null && !Alive(this);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().FullName + ")";

        internal Object ShallowCopy() { var c = (Object)MemberwiseClone(); c.destroyed = false; return c; }

        public static T Instantiate<T>(T original) where T : Object => Engine.Instantiate(original, null, false, default, default);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Engine.Instantiate(original, parent, false, default, default);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Engine.Instantiate(original, null, true, position, rotation);
        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj) => Engine.Destroy(obj);
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.dontDestroyOnLoad = true;
        }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var result = new List<T>();
            foreach (var go in Engine.objects)
                if (go.activeInHierarchy)
                {
                    if (go is T g) result.Add(g);
                    foreach (var c in go.components) if (c is T t && !c.destroyed) result.Add(t);
                }
            return result.ToArray();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, isPrefab, dontDestroyOnLoad;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            Engine.Attach(this, transform);
            Engine.objects.Add(this);
        }
        public Transform transform { get; }
        public GameObject gameObject => this;
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => active;
        /// <summary>Active itself and all its parents, and in the scene (prefabs are never active).</summary>
        public bool activeInHierarchy => ActiveChain && !transform.root.gameObject.isPrefab && !destroyed;
        internal bool ActiveChain => active && (transform.parent == null || transform.parent.gameObject.ActiveChain);
        internal bool InScene => !destroyed && !transform.root.gameObject.isPrefab;

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            Engine.Refresh(this);
        }

        public T GetComponent<T>()
        {
            foreach (var c in components) if (c is T t) return t;
            return default;
        }
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var result = new List<T>();
            CollectInChildren(result, includeInactive);
            return result.ToArray();
        }
        void CollectInChildren<T>(List<T> result, bool includeInactive)
        {
            if (!includeInactive && !ActiveChain) return;
            result.AddRange(components.OfType<T>());
            foreach (var child in transform.children) child.gameObject.CollectInChildren(result, includeInactive);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        /// <summary>Adds the [RequireComponent] types it lacks first; on an active scene object Awake and OnEnable run at once.</summary>
        public Component AddComponent(Type t) => Engine.AddComponent(this, t);
        public bool CompareTag(string tag) => this.tag == tag;
        /// <summary>Calls the method on every MonoBehaviour of this object.</summary>
        public void SendMessage(string methodName) => Engine.SendMessage(this, methodName);

        /// <summary>An active scene object by name, or by path "a/b" ("/a/b" from a root).</summary>
        public static GameObject Find(string name)
        {
            string[] parts = name.Split('/');
            bool fromRoot = name.StartsWith("/");
            var path = parts.Where(p => p.Length > 0).ToArray();
            foreach (var go in Engine.objects)
            {
                if (go.name != path[path.Length - 1] || !go.activeInHierarchy) continue;
                Transform t = go.transform;
                int i = path.Length - 2;
                for (; i >= 0; i--)
                {
                    t = t.parent;
                    if (t == null || t.name != path[i]) break;
                }
                if (i < 0 && (!fromRoot || t.parent == null)) return go;
            }
            return null;
        }
        public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        internal GameObject owner;
        public GameObject gameObject => owner;
        public Transform transform => owner?.transform;
        public override string name { get => owner?.name; set { if (owner != null) owner.name = value; } }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
        public void SendMessage(string methodName) => gameObject.SendMessage(methodName);
        /// <summary>The component on this object or the nearest parent (PhotonView, Rigidbody lookups).</summary>
        internal T GetComponentInParent<T>() where T : Component
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return null;
        }
    }

    public class Behaviour : Component
    {
        internal bool isEnabled = true, awoken, live, started;
        /// <summary>Turning it off calls OnDisable, on calls OnEnable (on an active object).</summary>
        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (owner != null) Engine.RefreshBehaviour(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs the first step at once; the rest as the yields say. Stops when the object is deactivated or destroyed.</summary>
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        /// <summary>Stops the coroutines of this behaviour that run this same enumerator.</summary>
        public void StopCoroutine(IEnumerator routine) { foreach (var c in Engine.coroutines) if (c.owner == this && c.root == routine) c.done = true; }
        public void StopAllCoroutines() { foreach (var c in Engine.coroutines) if (c.owner == this) c.done = true; }
        public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke() { foreach (var i in Engine.invokes) if (i.owner == this) i.cancelled = true; }
        public static void print(object message) => Debug.Log(message);
    }

    /// <summary>A running coroutine (what StartCoroutine returns; yielding it waits for its end).</summary>
    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done, atEndOfFrame;
        internal int frame;          // resume from this frame on
        internal double until;       // and from this game time on
        internal Coroutine waitFor;  // and once this one has ended
    }
    public class YieldInstruction { }
    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public class WaitForEndOfFrame : YieldInstruction { }

    public enum Space { World, Self }

    /// <summary>What the host (example/) and the tests use to play Unity's part. Not a Unity API.</summary>
    public static class EngineHost
    {
        /// <summary>Registers a scene builder: LoadScene(name) destroys the scene (except DontDestroyOnLoad) and calls it.
        /// Objects made while it runs get Awake/OnEnable after it returns, as a loaded scene does.</summary>
        public static void RegisterScene(string name, Action build) => Engine.scenes[name] = build;
        /// <summary>Makes an inactive-in-scene prefab root (its scripts never run) registered for Resources.Load and PhotonNetwork.Instantiate under that name.
        /// Parent new children to it before adding their components.</summary>
        public static GameObject CreatePrefab(string name)
        {
            var go = new GameObject(name) { isPrefab = true };
            Resources.Register(name, go);
            return go;
        }
        /// <summary>Registers any asset (prefab, clip, material) for Resources.Load.</summary>
        public static void RegisterResource(string name, Object asset) => Resources.Register(name, asset);
        /// <summary>Runs one fixed-step frame (1/60 s).</summary>
        public static void Frame() => Engine.Frame();
        /// <summary>Runs frames until game time has advanced by that many seconds.</summary>
        public static void Run(float seconds)
        {
            double end = Time.timeD + seconds - 1e-6;
            int frames = (int)Math.Ceiling(seconds / Time.Step - 1e-4);
            for (int i = 0; Time.timeScale > 0 ? Time.timeD < end : i < frames; i++) Engine.Frame();
        }
        /// <summary>Sets the keys held from the next frame on (GetKeyDown/Up are derived from the change).</summary>
        public static void SetHeldKeys(IEnumerable<KeyCode> keys) => Input.SetHeld(keys);
        /// <summary>Calls a message (e.g. a Photon callback) on every enabled behaviour of every active object.</summary>
        public static void BroadcastAll(string methodName, params object[] args) => Engine.BroadcastAll(methodName, args);
        /// <summary>Destroys every object, resets time, input and registries (scenes and resources too: register again).</summary>
        public static void Reset() => Engine.Reset();
        /// <summary>Every live object in the scene, active or not, in creation order (tests).</summary>
        public static IReadOnlyList<GameObject> AllObjects => Engine.objects.Where(g => g.InScene).ToList();
        /// <summary>Exceptions that scripts threw in messages and coroutines (each also written to stderr, as Unity logs and goes on).</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();
    }
}
