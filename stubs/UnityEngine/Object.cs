// Stand-in for the Unity engine's object model: objects, game objects, components, messages and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string _name = "";
        internal bool destroyed;

        public virtual string name { get => _name; set => _name = value; }

        static bool Alive(Object o) => o is not null && !o.destroyed;

        // Unity's null: a destroyed object equals null and converts to false.
        public static bool operator ==(Object a, Object b) => a is null ? !Alive(b) : b is null ? !Alive(a) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Alive(o);
        public override bool Equals(object o) => o is Object u ? this == u : o is null && !Alive(this);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().FullName + ")";

        /// <summary>
        /// Destroy takes effect at once in this stub: it clears the object and its children and
        /// sends OnDestroy before it returns. Unity instead defers destruction to the end of the
        /// current frame.
        /// </summary>
        public static void Destroy(Object o)
        {
            if (Alive(o)) o.OnDestroyed();
        }

        internal virtual void OnDestroyed() => destroyed = true;

        internal Object Copy() => (Object)MemberwiseClone();

        /// <summary>
        /// An empty body, since this stub has no scene loading. Unity marks the object to survive a
        /// scene change.
        /// </summary>
        public static void DontDestroyOnLoad(Object o) { }

        public static T Instantiate<T>(T original) where T : Object
        {
            if (original is GameObject g)
            {
                var map = new Dictionary<Object, Object>();
                GameObject copy = g.CloneTree(map);
                foreach (var c in map.Values.OfType<Component>()) c.Remap(map);
                copy.name = g.name + "(Clone)";
                Engine.Refresh(copy);
                return (T)(Object)copy;
            }
            // A component or other non-GameObject is copied shallowly on its own here. The copy
            // still points at the same game object and is not added to its component list, whereas
            // Unity clones the whole game object and returns the matching component on the clone.
            var o = (T)original.Copy();
            o.destroyed = false;
            return o;
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool active = true;
        public int layer;
        public Transform transform { get; private set; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.roots.Add(this);
        }

        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parentRef is null || transform.parentRef.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            Engine.Refresh(this);
        }

        public T AddComponent<T>() where T : Component, new() => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (c is Behaviour b) b.Sync(activeInHierarchy);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t is not null; t = t.parentRef)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            found.AddRange(go.components.OfType<T>());
            foreach (var child in go.transform.children.ToArray()) Collect(child.gameObject, includeInactive, found);
        }

        /// <summary>Calls the method of that name, private ones too, on every component of this object.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            // Unlike Unity, this stub also sends to inactive objects and stays silent when no
            // component has the method. Unity by default logs that the message has no receiver.
            foreach (var c in components.ToArray())
                if (!c.destroyed) c.Send(methodName, value);
        }

        internal override void OnDestroyed()
        {
            foreach (var child in transform.children.ToArray()) child.gameObject.OnDestroyed();
            active = false;
            Engine.Refresh(this);
            foreach (var c in components.ToArray())
            {
                if (c is Behaviour b && b.awoken) c.Send("OnDestroy", null);
                c.destroyed = true;
            }
            transform.SetParent(null, false);
            Engine.roots.Remove(this);
            destroyed = true;
        }

        internal GameObject CloneTree(Dictionary<Object, Object> map)
        {
            var copy = new GameObject(name) { layer = layer, active = active };
            map[this] = copy;
            map[transform] = copy.transform;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localRotation = transform.localRotation;
            copy.transform.localScale = transform.localScale;
            foreach (var c in components)
            {
                if (c is Transform) continue;
                var cc = (Component)c.Copy();
                cc.gameObject = copy;
                cc.CloneReset();
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (var child in transform.children)
            {
                var cc = child.gameObject.CloneTree(map);
                Engine.roots.Remove(cc);
                cc.transform.parentRef = copy.transform;
                copy.transform.children.Add(cc.transform);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);

        internal override void OnDestroyed()
        {
            // Destroying a Transform is silently ignored here, whereas Unity refuses it with a
            // logged error.
            if (this is Transform) return;
            destroyed = true;
            // A component destroyed on its own gets neither OnDisable nor OnDestroy in this stub.
            // Unity sends them to a behaviour that was enabled and awoken.
            gameObject.components.Remove(this);
        }

        internal virtual void CloneReset() { }

        // Points the fields of a clone at the clone's own objects.
        internal void Remap(Dictionary<Object, Object> map)
        {
            for (Type t = GetType(); t != typeof(Object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(this);
                    if (v is Object o && map.TryGetValue(o, out var n)) f.SetValue(this, n);
                    else if (v is Object[] arr && arr.Any(e => e is not null && map.ContainsKey(e)))
                    {
                        var copy = (Object[])arr.Clone();
                        for (int i = 0; i < copy.Length; i++)
                            if (copy[i] is not null && map.TryGetValue(copy[i], out var m)) copy[i] = m;
                        f.SetValue(this, copy);
                    }
                }
            }
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Find(Type type, string name)
        {
            lock (methods)
            {
                if (!methods.TryGetValue((type, name), out var m))
                {
                    for (Type t = type; t is not null && m is null; t = t.BaseType)
                        m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                             .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                    methods[(type, name)] = m;
                }
                return m;
            }
        }

        // Sends a message as Unity does; an exception is logged and the frame goes on.
        internal bool Send(string message, object arg)
        {
            MethodInfo m = Find(GetType(), message);
            if (m is null) return false;
            try
            {
                m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        internal bool awoken, started, live;

        public bool enabled
        {
            get => _enabled;
            set { if (_enabled == value) return; _enabled = value; Sync(gameObject.activeInHierarchy); }
        }

        internal override void CloneReset() { awoken = started = live = false; }

        // Sends Awake, OnEnable and OnDisable as the object's state changes.
        internal void Sync(bool activeInHierarchy)
        {
            if (destroyed) return;
            if (activeInHierarchy && !awoken)
            {
                awoken = true;
                Send("Awake", null);
            }
            bool now = _enabled && gameObject.activeInHierarchy;
            if (now && !live) { live = true; Send("OnEnable", null); }
            else if (!now && live) { live = false; Send("OnDisable", null); }
            if (!gameObject.activeInHierarchy && this is MonoBehaviour mb) mb.StopAllCoroutines();
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(c);
            Engine.Step(c);
            return c;
        }

        public void StopAllCoroutines() => Engine.coroutines.RemoveAll(c => c.owner == (object)this);

        // Nothing here calls Invoke, so nothing is pending.
        public bool IsInvoking() => false;
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal int frame;
        internal float until;
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>
    /// The frame loop that the player drives: Start, 2D triggers, Update, coroutines, LateUpdate,
    /// OnGUI, then the end of the frame.
    /// </summary>
    public static class Engine
    {
        internal static List<GameObject> roots = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        static bool endOfFrame = true;

        internal static void Refresh(GameObject go)
        {
            bool act = go.activeInHierarchy;
            foreach (var c in go.components.ToArray())
                if (c is Behaviour b) b.Sync(act);
            foreach (var child in go.transform.children.ToArray()) Refresh(child.gameObject);
        }

        /// <summary>Every live object, parents before children, in the order they were added.</summary>
        public static IEnumerable<GameObject> Objects()
        {
            var stack = new Stack<GameObject>(roots.AsEnumerable().Reverse());
            while (stack.Count > 0)
            {
                var go = stack.Pop();
                if (!go.activeInHierarchy) continue;
                yield return go;
                for (int i = go.transform.children.Count - 1; i >= 0; i--) stack.Push(go.transform.children[i].gameObject);
            }
        }

        internal static IEnumerable<T> Live<T>() where T : Behaviour =>
            Objects().SelectMany(go => go.components.OfType<T>()).Where(b => b.enabled).ToList();

        static void Call(List<Behaviour> all, string message)
        {
            foreach (var b in all)
                if (b.live && !b.destroyed && Component.Find(b.GetType(), message) is not null) b.Send(message, null);
        }

        /// <summary>Runs one frame of 1/60 s.</summary>
        public static void Frame()
        {
            Time.Advance();
            endOfFrame = false;
            var all = Objects().SelectMany(go => go.components.OfType<Behaviour>()).ToList();
            foreach (var b in all)
                if (b.live && !b.started && !b.destroyed) { b.started = true; b.Send("Start", null); }
            Physics2D.Step();
            Call(all, "Update");
            Resume(false);
            Call(all, "LateUpdate");
            Call(all, "OnGUI");
            endOfFrame = true;
            Resume(true);
            Input.EndFrame();
        }

        static void Resume(bool atEndOfFrame)
        {
            foreach (var c in coroutines.ToArray())
            {
                if (!coroutines.Contains(c)) continue;
                bool ready = c.wait is WaitForEndOfFrame ? atEndOfFrame && Time.frameCount >= c.frame
                           : c.wait is WaitForSeconds ? !atEndOfFrame && Time.time >= c.until
                           : !atEndOfFrame && Time.frameCount >= c.frame;
                if (ready) Step(c);
            }
        }

        internal static void Step(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more) { coroutines.Remove(c); return; }
            c.wait = c.routine.Current;
            c.frame = c.wait is WaitForEndOfFrame && !endOfFrame ? Time.frameCount : Time.frameCount + 1;
            if (c.wait is WaitForSeconds w) c.until = Time.time + w.seconds;
        }
    }
}
