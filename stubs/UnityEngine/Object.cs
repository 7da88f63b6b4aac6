// Stand-in for the Unity engine (not Unity's code): the object model. GameObjects keep a real
// hierarchy and active state, MonoBehaviours get their messages from PlayerLoop, Instantiate copies
// a tree with its components' serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class Object
    {
        [NonSerialized] internal bool mDestroyed;
        [NonSerialized] private string mName;

        public virtual string name { get => mName; set => mName = value; }

        public static implicit operator bool(Object exists) => !(exists is null) && !exists.mDestroyed;
        public static bool operator ==(Object x, Object y)
        {
            bool xn = !x, yn = !y;
            if (xn || yn) return xn && yn;
            return ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) => !(x == y);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !this;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => mName;

        /// <summary>
        /// Destruction takes effect at once here: OnDisable and OnDestroy run and the object reads
        /// as null within this call, while Unity defers Destroy until the end of the current frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go) go.DestroyTree();
            else if (obj is Component c) c.gameObject.RemoveComponent(c);
            else obj.mDestroyed = true;
        }

        /// <summary>
        /// allowDestroyingAssets is ignored here; Unity refuses to destroy an asset unless it is
        /// true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false) => Destroy(obj);

        public static Object Instantiate(Object original)
        {
            if (original is GameObject go) return go.Clone();
            if (original is Component c)
            {
                var clone = c.gameObject.Clone();
                return clone.GetComponentAt(c.gameObject.IndexOf(c));
            }
            // Only GameObjects and Components can be copied here; Unity's Instantiate also copies
            // other Object types, such as ScriptableObject.
            throw new ArgumentException("Instantiate: not a GameObject or Component");
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go) go.transform.root.gameObject.mDontDestroy = true;
        }
    }

    public class GameObject : Object
    {
        [NonSerialized] private readonly List<Component> mComponents = new List<Component>();
        [NonSerialized] private bool mActiveSelf = true;
        [NonSerialized] internal bool mLive;          // activeInHierarchy as last announced to behaviours
        [NonSerialized] internal bool mIsAsset;       // a loaded prefab: no messages until instantiated
        [NonSerialized] internal bool mDontDestroy;

        internal static readonly List<GameObject> Roots = new List<GameObject>();

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, new Transform()) { }

        internal GameObject(string name, Transform transform, bool isAsset = false)
        {
            this.name = name;
            mIsAsset = isAsset;
            transform.mGameObject = this;
            mComponents.Add(transform);
            if (!isAsset) Roots.Add(this);
            Sync();
        }

        public Transform transform => (Transform)mComponents[0];
        public bool activeSelf => mActiveSelf;
        public bool activeInHierarchy => mActiveSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool IsScene => !mIsAsset && !mDestroyed;

        public void SetActive(bool value)
        {
            if (mActiveSelf == value) return;
            mActiveSelf = value;
            Sync();
        }

        public T GetComponent<T>()
        {
            foreach (var c in mComponents) if (c is T t && !c.mDestroyed) return t;
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in mComponents) if (type.IsInstanceOfType(c) && !c.mDestroyed) return c;
            return null;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) && !(transform is RectTransform))
            {
                var rect = new RectTransform();
                transform.ReplaceWith(rect);
                mComponents[0] = rect;
                rect.mGameObject = this;
                return rect;
            }
            var comp = (Component)Activator.CreateInstance(type, true);
            comp.mGameObject = this;
            mComponents.Add(comp);
            if (mLive && comp is MonoBehaviour mb) mb.Announce(true);
            return comp;
        }

        internal void RemoveComponent(Component c)
        {
            if (c is MonoBehaviour mb) mb.Announce(false, true);
            c.mDestroyed = true;
            mComponents.Remove(c);
        }

        internal int IndexOf(Component c) => mComponents.IndexOf(c);
        internal Component GetComponentAt(int i) => mComponents[i];
        internal IReadOnlyList<Component> Components => mComponents;

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in mComponents) if (c is T t && !c.mDestroyed) list.Add(t);
            return list.ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(list, includeInactive);
            return list.ToArray();
        }

        private void Collect<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (var c in mComponents) if (c is T t && !c.mDestroyed) list.Add(t);
            foreach (var child in transform.Children) child.gameObject.Collect(list, includeInactive);
        }

        /// <summary>Announces changes of activeInHierarchy to the behaviours of this tree.</summary>
        internal void Sync()
        {
            if (mDestroyed) return;
            bool live = IsScene && activeInHierarchy;
            if (live != mLive)
            {
                mLive = live;
                foreach (var c in mComponents.ToArray()) if (c is MonoBehaviour mb) mb.Announce(live);
            }
            foreach (var child in transform.Children.ToArray()) child.gameObject.Sync();
        }

        internal void DestroyTree()
        {
            if (mDestroyed) return;
            foreach (var child in transform.Children.ToArray()) child.gameObject.DestroyTree();
            if (mLive)
            {
                mLive = false;
                foreach (var c in mComponents.ToArray()) if (c is MonoBehaviour mb) mb.Announce(false);
            }
            foreach (var c in mComponents.ToArray()) if (c is MonoBehaviour mb) mb.Announce(false, true);
            transform.SetParent(null, false);
            Roots.Remove(this);
            foreach (var c in mComponents) c.mDestroyed = true;
            mDestroyed = true;
        }

        internal void MarkScene()
        {
            mIsAsset = false;
            foreach (var child in transform.Children) child.gameObject.MarkScene();
        }

        internal GameObject Clone()
        {
            var map = new Dictionary<Object, Object>();
            var copy = CloneTree(map);
            foreach (var pair in map)
                if (pair.Key is Component src && !(src is Transform)) CopyFields(src, (Component)pair.Value, map);
            copy.mIsAsset = false;
            copy.MarkScene();
            Roots.Add(copy);
            copy.Sync();
            return copy;
        }

        private GameObject CloneTree(Dictionary<Object, Object> map)
        {
            var t = (Transform)Activator.CreateInstance(transform.GetType(), true);
            t.CopyLocal(transform);
            // Every copied object, the root included, keeps its source name; Unity appends
            // "(Clone)" to the name of the instantiated root.
            var copy = new GameObject(name, t, true) { mActiveSelf = mActiveSelf };
            map[this] = copy;
            map[transform] = t;
            foreach (var c in mComponents)
            {
                if (c is Transform) continue;
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.mGameObject = copy;
                copy.mComponents.Add(cc);
                map[c] = cc;
            }
            foreach (var child in transform.Children)
                child.gameObject.CloneTree(map).transform.SetParent(t, false);
            return copy;
        }

        private static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            for (var type = src.GetType(); type != typeof(Component) && type != null; type = type.BaseType)
            {
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    f.SetValue(dst, Remap(f.GetValue(src), map));
                }
            }
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return o && map.TryGetValue(o, out var m) ? m : value;
            if (value is Array a)
            {
                var copy = (Array)a.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject mGameObject;

        public GameObject gameObject => mGameObject;
        public Transform transform => mGameObject.transform;
        public override string name { get => mGameObject.name; set => mGameObject.name = value; }

        public T GetComponent<T>() => mGameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => mGameObject.GetComponentsInChildren<T>(includeInactive);

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is MonoBehaviour mb && gameObject.mLive && mb.mAwoken) mb.Send(value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class Coroutine : YieldInstruction
    {
        internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
        internal readonly MonoBehaviour Owner;
        internal object Waiting;
        internal int Frame = -1;
        internal bool Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner;
            Stack.Push(routine);
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool mAwoken;
        [NonSerialized] internal bool mStarted;

        /// <summary>
        /// The owner's active state is not checked here; Unity refuses to start a coroutine on an
        /// inactive GameObject and logs an error instead.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine(this, routine);
            PlayerLoop.Coroutines.Add(co);
            PlayerLoop.Step(co);
            return co;
        }

        public void StopAllCoroutines()
        {
            foreach (var co in PlayerLoop.Coroutines) if (co.Owner == this) co.Done = true;
        }

        internal void Announce(bool live, bool destroying = false)
        {
            if (destroying)
            {
                if (mAwoken) Send("OnDestroy");
                PlayerLoop.Behaviours.Remove(this);
                StopAllCoroutines();
                return;
            }
            if (live)
            {
                if (!mAwoken)
                {
                    mAwoken = true;
                    PlayerLoop.Behaviours.Add(this);
                    Send("Awake");
                }
                if (enabled) Send("OnEnable");
            }
            else if (mAwoken && enabled) Send("OnDisable");
        }

        static readonly Dictionary<(Type, string), MethodInfo> sMessages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// The message's return value is dropped, so a Start declared to return IEnumerator is not
        /// run as a coroutine, as Unity would run it.
        /// </summary>
        internal void Send(string message)
        {
            var key = (GetType(), message);
            if (!sMessages.TryGetValue(key, out var m))
                sMessages[key] = m = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            // As in Unity, an exception in a message is logged and the loop goes on.
            try { m?.Invoke(this, null); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
        }
    }

    /// <summary>The host's frame loop: the player calls Frame once a frame.</summary>
    public static class PlayerLoop
    {
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();

        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Time.frameCount++;
            Input.BeginFrame();
            foreach (var mb in Behaviours.ToArray())
            {
                if (!mb || !mb.enabled || !mb.gameObject.mLive) continue;
                if (!mb.mStarted) { mb.mStarted = true; mb.Send("Start"); }
            }
            Each("Update");
            foreach (var co in Coroutines.ToArray()) if (!co.Done) Step(co);
            Coroutines.RemoveAll(c => c.Done);
            Each("LateUpdate");
            // FixedUpdate runs here once per frame, after LateUpdate; Unity runs it on a fixed
            // timestep, zero or more times per frame, before Update.
            Each("FixedUpdate");
        }

        private static void Each(string message)
        {
            foreach (var mb in Behaviours.ToArray())
                if (mb && mb.enabled && mb.gameObject.mLive && mb.mStarted) mb.Send(message);
        }

        internal static void Step(Coroutine co)
        {
            if (co.Frame == Time.frameCount) return;
            co.Frame = Time.frameCount;
            if (co.Waiting is WaitForSeconds w && Time.time < w.Until) return;
            if (co.Waiting is AsyncOperation op && !op.isDone) return;
            if (co.Waiting is Coroutine inner && !inner.Done) return;
            co.Waiting = null;
            while (co.Stack.Count > 0)
            {
                // Only a destroyed owner ends a coroutine here, so coroutines keep stepping while
                // their GameObject is inactive; Unity stops a behaviour's coroutines when its
                // GameObject is deactivated.
                if (!co.Owner) { co.Done = true; return; }
                var top = co.Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogError(e); co.Done = true; return; }
                if (!more) { co.Stack.Pop(); continue; }
                var current = top.Current;
                if (current is IEnumerator nested) { co.Stack.Push(nested); continue; }
                if (current is WaitForSeconds ws) ws.Until = Time.time + ws.Seconds;
                co.Waiting = current;
                return;
            }
            co.Done = true;
        }
    }

    public class YieldInstruction { }
    /// <summary>
    /// Step has no case for this type, so yielding it resumes on the next frame after Update, like
    /// yield null; Unity resumes it at the end of the current frame, after rendering.
    /// </summary>
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;
        internal float Until;
        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; } = true;
        /// <summary>
        /// progress is only ever 0 or 1 here; Unity reports values in between while an operation
        /// runs.
        /// </summary>
        public float progress => isDone ? 1 : 0;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }
}
