// Stand-in for the Unity engine (UnityEngine): the engine's inside. The scene registry, messages by
// reflection, the frame loop, coroutines, invokes, destruction at the end of the frame, scene loading,
// and Instantiate's copy of a hierarchy with Unity's serializer rules.
#pragma warning disable SYSLIB0050 // the [Serializable]/[NonSerialized] flags, as Unity reads them
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();   // scripts and engine behaviours get the messages
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        internal static string pendingScene;
        static bool inFrame, atEndOfFrame;
        static int deferAwake;   // > 0 while a scene is built or a clone is put together

        internal sealed class Invocation
        {
            internal MonoBehaviour owner;
            internal string method;
            internal double time;
            internal float rate;
            internal bool cancelled;
        }

        // ---- components and activation ----

        internal static void Attach(GameObject go, Component c)
        {
            c.owner = go;
            go.components.Add(c);
            if (c is Behaviour b) behaviours.Add(b);
        }

        internal static Component AddComponent(GameObject go, Type t)
        {
            foreach (RequireComponent req in t.GetCustomAttributes(typeof(RequireComponent), true))
                if (req.requiredType != null && !go.components.Any(c => req.requiredType.IsInstanceOfType(c)))
                    AddComponent(go, req.requiredType);
            var comp = (Component)Activator.CreateInstance(t, true);
            Attach(go, comp);
            FillDefaults(comp, 0);
            if (comp is Behaviour b) RefreshBehaviour(b);
            return comp;
        }

        /// <summary>Brings the behaviours of this object and its children in line with their state:
        /// Awake on first activation, OnEnable/OnDisable on change, coroutines stopped when inactive.</summary>
        internal static void Refresh(GameObject go)
        {
            if (go == null || deferAwake > 0) return;
            foreach (var b in go.components.OfType<Behaviour>().ToList()) RefreshBehaviour(b);
            foreach (var child in go.transform.children.ToList()) Refresh(child.gameObject);
        }

        internal static void RefreshBehaviour(Behaviour mb)
        {
            if (deferAwake > 0 || mb.destroyed) return;
            bool act = mb.gameObject.activeInHierarchy;
            if (act && !mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake", null);
                act = mb.gameObject.activeInHierarchy;
            }
            bool want = act && mb.isEnabled && !mb.destroyed;
            if (want && !mb.live) { mb.live = true; Call(mb, "OnEnable", null); }
            else if (!want && mb.live) { mb.live = false; Call(mb, "OnDisable", null); }
            if (!mb.gameObject.activeInHierarchy)
                foreach (var c in coroutines) if (c.owner == mb) c.done = true;
        }

        // ---- messages ----

        static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();

        static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (methodCache.TryGetValue(key, out var m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(mi => mi.Name == name && mi.GetParameters().Length == argCount && !mi.IsGenericMethodDefinition);
            return methodCache[key] = m;
        }

        /// <summary>Calls the message if the behaviour has it (with the args, or with none). True if it had it.</summary>
        internal static bool Call(Behaviour mb, string name, object[] args)
        {
            MethodInfo m = args != null && args.Length > 0 ? FindMethod(mb.GetType(), name, args.Length) : null;
            if (m == null) { m = FindMethod(mb.GetType(), name, 0); args = null; }
            if (m == null) return false;
            try
            {
                // Any message whose method returns an IEnumerator is started as a coroutine here,
                // Awake and Update among them. Unity does not run Awake or Update as coroutines;
                // among the messages named here, only Start may be one there.
                if (m.Invoke(mb, args) is IEnumerator routine && mb is MonoBehaviour script) StartCoroutine(script, routine);
            }
            catch (TargetInvocationException e) { Report(e.InnerException ?? e, mb, name); }
            catch (ArgumentException e) { Report(e, mb, name); }
            return true;
        }

        internal static void Report(Exception e, Object where, string what)
        {
            EngineHost.Exceptions.Add(e);
            string trace = e.StackTrace ?? "";
            int cut = trace.IndexOf("   at System.Reflection.");
            Console.Error.WriteLine(e.GetType().Name + " in " + where?.GetType().Name + "." + what + " (" + where?.name + "): " + e.Message + "\n" + (cut > 0 ? trace.Substring(0, cut) : trace));
        }

        internal static void SendMessage(GameObject go, string name)
        {
            if (!go.activeInHierarchy) return;
            bool received = false;
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToList()) received |= Call(mb, name, null);
            if (!received) Console.Error.WriteLine("SendMessage " + name + " has no receiver! (" + go.name + ")");
        }

        internal static void BroadcastAll(string name, object[] args)
        {
            foreach (var mb in behaviours.ToList()) if (mb.live) Call(mb, name, args);
        }

        // ---- the frame ----

        internal static void Frame()
        {
            inFrame = true;
            Time.frameCount++;
            Time.timeD += Time.deltaTime;
            Input.NewFrame();
            Physics.Step();
            for (bool any = true; any;)
            {
                any = false;
                foreach (var mb in behaviours.ToList())
                    if (mb.live && !mb.started && !mb.destroyed) { mb.started = true; any = true; Call(mb, "Start", null); }
            }
            foreach (var mb in behaviours.ToList()) if (mb.live && mb.started) Call(mb, "Update", null);
            foreach (var c in coroutines.ToList())
                if (!c.done && !c.atEndOfFrame && Time.frameCount >= c.frame && Time.timeD >= c.until - 1e-6 && (c.waitFor == null || c.waitFor.done))
                    Step(c);
            foreach (var i in invokes.ToList())
            {
                if (i.cancelled || i.owner.destroyed) { i.cancelled = true; continue; }
                if (Time.timeD < i.time - 1e-6) continue;
                if (i.rate > 0) i.time += i.rate; else i.cancelled = true;
                if (i.owner.gameObject.activeInHierarchy && !Call(i.owner, i.method, null))
                    Console.Error.WriteLine("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
            }
            invokes.RemoveAll(i => i.cancelled);
            // OnGUI is called once per frame here, with no event loop. Unity calls it at least
            // twice a frame, once for a layout pass and once for a repaint pass, and again for
            // each input event.
            foreach (var mb in behaviours.ToList()) if (mb.live) Call(mb, "OnGUI", null);
            GUI.EndFrame();
            atEndOfFrame = true;
            foreach (var c in coroutines.ToList())
                if (!c.done && c.atEndOfFrame && Time.frameCount >= c.frame) Step(c);
            atEndOfFrame = false;
            coroutines.RemoveAll(c => c.done);
            DestroyPending();
            inFrame = false;
            if (pendingScene != null) { string s = pendingScene; pendingScene = null; DoLoadScene(s); }
        }

        // ---- coroutines and invokes ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Console.Error.WriteLine("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, root = routine };
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            c.waitFor = null; c.atEndOfFrame = false; c.until = 0;
            while (!c.done)
            {
                IEnumerator e = c.stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Report(ex, c.owner, "coroutine"); c.done = true; return; }
                if (c.done) return;
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) c.done = true;
                    continue;
                }
                object y = e.Current;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                if (y is Coroutine other && other != c) { if (other.done) continue; c.waitFor = other; }
                c.frame = Time.frameCount + 1;
                if (y is WaitForSeconds w) c.until = Time.timeD + w.seconds;
                else if (y is WaitForEndOfFrame && inFrame && !atEndOfFrame) { c.atEndOfFrame = true; c.frame = Time.frameCount; }
                else if (y is WaitForEndOfFrame) c.atEndOfFrame = true;
                return;
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate) =>
            invokes.Add(new Invocation { owner = owner, method = method, time = Time.timeD + time, rate = rate });

        // ---- destruction ----

        internal static void Destroy(Object obj)
        {
            if (obj == null) return;
            if (obj is Transform) { Console.Error.WriteLine("Destroying the transform component is not allowed."); return; }
            pendingDestroy.Add(obj);
        }

        static void DestroyPending()
        {
            for (int round = 0; round < 10; round++)
            {
                if (pendingDestroy.Count == 0) return;
                var due = pendingDestroy.ToList();
                pendingDestroy.Clear();
                foreach (var obj in due) DestroyNow(obj);
            }
        }

        /// <summary>OnDisable/OnDestroy, then gone from the scene; a GameObject takes its children along.</summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                var all = new List<GameObject>();
                Collect(go, all);
                foreach (var g in all)
                    foreach (var b in g.components.OfType<Behaviour>().ToList()) Unload(b);
                go.transform.parentT?.children.Remove(go.transform);
                go.transform.parentT = null;
                foreach (var g in all)
                {
                    g.destroyed = true;
                    foreach (var c in g.components) c.destroyed = true;
                    objects.Remove(g);
                }
            }
            else if (obj is Component c)
            {
                if (c is Behaviour b) Unload(b);
                c.destroyed = true;
                c.gameObject?.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void Collect(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (var child in go.transform.children) Collect(child.gameObject, all);
        }

        static void Unload(Behaviour mb)
        {
            if (mb.destroyed) return;
            if (mb.live) { mb.live = false; Call(mb, "OnDisable", null); }
            if (mb.awoken) Call(mb, "OnDestroy", null);
            mb.destroyed = true;
            behaviours.Remove(mb);
            foreach (var c in coroutines) if (c.owner == mb) c.done = true;
            foreach (var i in invokes) if (i.owner == mb) i.cancelled = true;
        }

        // ---- scenes ----

        internal static void LoadScene(string name)
        {
            if (inFrame) pendingScene = name;
            else DoLoadScene(name);
        }

        static void DoLoadScene(string name)
        {
            if (!scenes.TryGetValue(name, out var build))
            {
                Console.Error.WriteLine("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (var go in objects.Where(g => g.InScene && g.transform.parent == null && !g.dontDestroyOnLoad).ToList()) DestroyNow(go);
            pendingDestroy.RemoveAll(p => p.destroyed);
            deferAwake++;
            try { build(); }
            finally { deferAwake--; }
            foreach (var go in objects.Where(g => g.InScene && g.transform.parent == null).ToList()) Refresh(go);
        }

        internal static void Reset()
        {
            inFrame = atEndOfFrame = false;
            deferAwake = 0;
            foreach (var go in objects.Where(g => g.InScene && g.transform.parent == null).ToList()) DestroyNow(go);
            foreach (var go in objects) go.destroyed = true;
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); pendingDestroy.Clear();
            scenes.Clear(); Resources.assets.Clear();
            pendingScene = null;
            Time.timeD = 0; Time.frameCount = 0; Time.timeScale = 1f;
            Input.SetHeld(new KeyCode[0]); Input.NewFrame(); Input.NewFrame();
            GUI.EndFrame(); GUI.EndFrame();
            EngineHost.Exceptions.Clear();
        }

        // ---- Instantiate ----

        internal static T Instantiate<T>(T original, Transform parent, bool worldPose, Vector3 position, Quaternion rotation) where T : Object
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                var copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return (T)copy;
            }
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component from, Component to)>();
            GameObject clone;
            deferAwake++;
            try
            {
                clone = CloneTree(source, map, pairs);
                foreach (var (from, to) in pairs)
                {
                    CopyFields(from, to, map);
                    FillDefaults(to, 0);
                }
                clone.name = source.name + "(Clone)";
                if (parent != null) clone.transform.SetParent(parent, false);
                else if (!worldPose) { position = source.transform.position; rotation = source.transform.rotation; worldPose = true; }
                if (worldPose) { clone.transform.position = position; clone.transform.rotation = rotation; }
            }
            finally { deferAwake--; }
            Refresh(clone);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer, active = src.active };
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.localPos = src.transform.localPos;
            go.transform.localRot = src.transform.localRot;
            go.transform.scale = src.transform.scale;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                Attach(go, copy);
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (var child in src.transform.children)
            {
                var cg = CloneTree(child.gameObject, map, pairs);
                cg.transform.parentT = go.transform;
                go.transform.children.Add(cg.transform);
            }
            return go;
        }

        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly stubs = typeof(Object).Assembly;

        // MonoBehaviours: serialized fields only. Engine components: every field but [NonSerialized] runtime state.
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            bool script = from is MonoBehaviour;
            if (from is Behaviour b) ((Behaviour)to).isEnabled = b.isEnabled;
            foreach (var f in OwnFields(from.GetType()))
                if (script ? IsSerialized(f) : (f.Attributes & FieldAttributes.NotSerialized) == 0) f.SetValue(to, CopyValue(f.GetValue(from), map, script, 0));
        }

        static IEnumerable<FieldInfo> OwnFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(Fields)) yield return f;
        }

        static bool IsSerialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && (f.Attributes & FieldAttributes.NotSerialized) == 0
            && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializableType(f.FieldType);

        static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            Type elem = t.IsArray && t.GetArrayRank() == 1 ? t.GetElementType() : IsList(t) ? t.GetGenericArguments()[0] : null;
            if (elem != null) return !elem.IsArray && !IsList(elem) && IsSerializableType(elem);
            if (t.IsValueType && t.Assembly == stubs) return true;
            return IsSerializableClass(t);
        }

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        // A [Serializable] struct or class of the game's (or the stand-in's), not a .NET one or a delegate.
        static bool IsSerializableClass(Type t) =>
            (t.Attributes & TypeAttributes.Serializable) != 0 && !t.IsAbstract && !t.IsPrimitive && !t.IsEnum && !t.IsArray && !t.ContainsGenericParameters
            && !typeof(Delegate).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System") && t.Assembly != typeof(object).Assembly;

        static object CopyValue(object v, Dictionary<Object, Object> map, bool script, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is Delegate) return v;
            if (v is Array a)
            {
                var n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, script, depth + 1), i);
                return n;
            }
            if (IsList(t))
            {
                var n = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) n.Add(CopyValue(e, map, script, depth + 1));
                return n;
            }
            if (!script && v is IDictionary d && t.IsGenericType)
            {
                var n = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in d) n[CopyValue(e.Key, map, false, depth + 1)] = CopyValue(e.Value, map, false, depth + 1);
                return n;
            }
            if (t.IsValueType && (t.Assembly == stubs || t.Assembly == typeof(object).Assembly)) return v;
            if (depth > 10 || !(t.IsValueType || IsSerializableClass(t) || (!script && t.Assembly == stubs))) return v;
            // A struct or class value: a new one with the copied (serialized) fields.
            object copy = t.IsValueType ? Activator.CreateInstance(t) : New(t);
            foreach (var f in AllFields(t))
                if (!script ? !f.IsStatic : IsSerialized(f)) f.SetValue(copy, CopyValue(f.GetValue(v), map, script, depth + 1));
            return copy;
        }

        static IEnumerable<FieldInfo> AllFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                foreach (var f in t.GetFields(Fields)) yield return f;
        }

        static object New(Type t) => t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
            ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

        /// <summary>Unity's serializer leaves no serialized string, array, list or [Serializable] class null.</summary>
        static void FillDefaults(object target, int depth)
        {
            if (depth > 7 || (depth == 0 && !(target is MonoBehaviour))) return;
            foreach (var f in AllFields(target.GetType()))
            {
                if (!IsSerialized(f)) continue;
                object v = f.GetValue(target);
                Type t = f.FieldType;
                if (v == null)
                {
                    if (t == typeof(string)) v = "";
                    else if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
                    else if (IsList(t)) v = Activator.CreateInstance(t);
                    else if (IsSerializableClass(t) && !t.IsValueType) v = New(t);
                    else continue;
                    f.SetValue(target, v);
                }
                if (IsSerializableClass(t))
                {
                    FillDefaults(v, depth + 1);
                    if (t.IsValueType) f.SetValue(target, v);
                    continue;
                }
                Type et = t.IsArray ? t.GetElementType() : IsList(t) ? t.GetGenericArguments()[0] : null;
                if (et != null && IsSerializableClass(et) && !et.IsValueType)
                {
                    var list = (IList)v;
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (list[i] == null) list[i] = New(et);
                        FillDefaults(list[i], depth + 1);
                    }
                }
            }
        }
    }
}
