// Stand-in for the engine's scene and player loop: messages, scene waking, Instantiate, Destroy, trigger contacts and the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    /// <summary>
    /// What the engine does around the game's code; the console host and the tests drive it.
    /// </summary>
    public static class Engine
    {
        /// <summary>Unscaled seconds of one frame.</summary>
        public const float Step = 0.05f;

        private static readonly List<GameObject> Objects = new List<GameObject>();
        private static readonly List<Component> PendingStarts = new List<Component>();
        private static readonly List<(Object target, float time)> PendingDestroys = new List<(Object, float)>();
        private static readonly HashSet<(Collider, Collider)> Contacts = new HashSet<(Collider, Collider)>();
        private static readonly Dictionary<(Type, string), MethodInfo> Messages = new Dictionary<(Type, string), MethodInfo>();
        private static LoopContext _context = new LoopContext();
        private static bool _awake;

        /// <summary>Starts a fresh world: no objects, time at zero, no tweens, waits or key presses.</summary>
        public static void NewWorld()
        {
            Objects.Clear();
            PendingStarts.Clear();
            PendingDestroys.Clear();
            Contacts.Clear();
            _awake = false;
            _context = new LoopContext();
            SynchronizationContext.SetSynchronizationContext(_context);
            Time.time = Time.deltaTime = Time.unscaledDeltaTime = 0;
            Time.timeScale = 1;
            Time.frameCount = 0;
            AI.NavMesh.Walkable.Clear();
            DG.Tweening.TweenEngine.Reset();
            Cysharp.Threading.Tasks.UniTaskLoop.Reset();
            InputSystem.Keyboard.Reset();
        }

        /// <summary>Makes an object and its children a prefab asset: no messages, not found by Find.</summary>
        public static GameObject Asset(GameObject gameObject)
        {
            foreach (GameObject o in Tree(gameObject))
            {
                o.IsAsset = true;
                Objects.Remove(o);
            }
            return gameObject;
        }

        /// <summary>Loads the built scene: every Awake and OnEnable, then every Start.</summary>
        public static void Wake()
        {
            SynchronizationContext.SetSynchronizationContext(_context);
            _awake = true;
            foreach (GameObject o in Objects.ToList())
                Activate(o);
            RunStarts();
        }

        public static void Frame()
        {
            SynchronizationContext.SetSynchronizationContext(_context);
            Time.frameCount++;
            // Every frame lasts exactly Step, and there is no FixedUpdate or fixed time step;
            // Unity measures each frame's real duration and runs FixedUpdate on its own fixed
            // step.
            Time.unscaledDeltaTime = Step;
            Time.deltaTime = Step * Time.timeScale;
            Time.time += Time.deltaTime;
            InputSystem.Keyboard.BeginFrame();
            RunStarts();
            Broadcast("Update");
            DG.Tweening.TweenEngine.Update();
            Cysharp.Threading.Tasks.UniTaskLoop.Update();
            _context.Drain();
            // Contacts are checked once a frame, after Update and the posted work, and only enter
            // and exit are sent; Unity sends trigger messages from its physics step before Update,
            // and it also sends OnTriggerStay.
            CheckTriggers();
            Broadcast("LateUpdate");
            _context.Drain();
            RunDestroys();
        }

        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds - Step / 2; t += Step)
                Frame();
        }

        /// <summary>The scene's live objects, for the host to show.</summary>
        public static IEnumerable<T> FindAll<T>() => Objects.ToList().Where(o => o.activeInHierarchy)
            .SelectMany(o => o.Components.OfType<T>()).Where(c => !((Component)(object)c).IsDestroyed);

        internal static T Find<T>() where T : Object => FindAll<T>().FirstOrDefault();

        internal static void Register(GameObject gameObject) { Objects.Add(gameObject); }

        private static IEnumerable<GameObject> Tree(GameObject root) =>
            new[] { root }.Concat(root.transform.Children.ToList().SelectMany(c => Tree(c.gameObject)));

        private static bool Live(GameObject o) => _awake && !o.IsAsset && !o.IsDestroyed;

        /// <summary>Calls a message by name, private ones and inherited ones too, and logs what it throws.</summary>
        internal static void Send(Component component, string message, object argument = null)
        {
            Type type = component.GetType();
            if (!Messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; t != null && method == null; t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == (argument == null ? 0 : 1));
                Messages[(type, message)] = method;
            }
            try
            {
                method?.Invoke(component, argument == null ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        private static bool IsEnabled(Component c) => c is not Behaviour b || b.enabled;

        private static void Activate(GameObject root)
        {
            foreach (GameObject o in Tree(root).Where(o => o.activeInHierarchy))
                foreach (Component c in o.Components.ToList())
                    Awaken(c);
        }

        private static void Awaken(Component c)
        {
            if (c.IsDestroyed)
                return;
            if (!c.Awoken)
            {
                c.Awoken = true;
                Send(c, "Awake");
            }
            if (IsEnabled(c) && !c.EnableSent)
            {
                c.EnableSent = true;
                Send(c, "OnEnable");
                if (!c.Started && !PendingStarts.Contains(c))
                    PendingStarts.Add(c);
            }
        }

        private static void Disable(Component c)
        {
            if (!c.EnableSent)
                return;
            c.EnableSent = false;
            Send(c, "OnDisable");
        }

        internal static void ComponentAdded(Component c)
        {
            if (Live(c.gameObject) && c.gameObject.activeInHierarchy)
                Awaken(c);
        }

        internal static void ActiveChanged(GameObject o, bool wasActive)
        {
            if (!Live(o) || wasActive == o.activeInHierarchy)
                return;
            if (o.activeInHierarchy)
                Activate(o);
            else
                foreach (Component c in Tree(o).SelectMany(g => g.Components).ToList())
                    Disable(c);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!Live(b.gameObject) || !b.gameObject.activeInHierarchy || b.IsDestroyed)
                return;
            if (b.enabled)
                Awaken(b);
            else
                Disable(b);
        }

        private static void RunStarts()
        {
            foreach (Component c in PendingStarts.ToList())
            {
                if (c.IsDestroyed || (IsEnabled(c) && c.gameObject.activeInHierarchy))
                    PendingStarts.Remove(c);
                if (c.IsDestroyed || c.Started || !IsEnabled(c) || !c.gameObject.activeInHierarchy)
                    continue;
                c.Started = true;
                Send(c, "Start");
            }
        }

        private static void Broadcast(string message)
        {
            foreach (GameObject o in Objects.ToList())
                foreach (Component c in o.Components.ToList())
                    if (c.Started && !c.IsDestroyed && IsEnabled(c) && o.activeInHierarchy)
                        Send(c, message);
        }

        internal static void Destroy(Object target, float seconds)
        {
            if (target is not null && !target.IsDestroyed)
                PendingDestroys.Add((target, Time.time + seconds));
        }

        private static void RunDestroys()
        {
            foreach (var entry in PendingDestroys.ToList())
            {
                if (entry.time > Time.time + 1e-4f)
                    continue;
                PendingDestroys.Remove(entry);
                if (entry.target is GameObject o)
                {
                    foreach (GameObject g in Tree(o).Reverse())
                        DestroyNow(g);
                    o.transform.parent?.Children.Remove(o.transform);
                }
                else if (entry.target is Component c)
                {
                    DestroyComponent(c);
                    c.gameObject.Components.Remove(c);
                }
            }
        }

        private static void DestroyNow(GameObject o)
        {
            if (o.IsDestroyed)
                return;
            foreach (Component c in o.Components.ToList())
                DestroyComponent(c);
            o.IsDestroyed = true;
            Objects.Remove(o);
            o.RaiseDestroyed();
        }

        private static void DestroyComponent(Component c)
        {
            if (c.IsDestroyed)
                return;
            Disable(c);
            if (c.Awoken)
                Send(c, "OnDestroy");
            c.IsDestroyed = true;
        }

        private static void CheckTriggers()
        {
            List<Collider> colliders = FindAll<Collider>().Where(c => c.enabled).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    // Pairs under one root never touch, and nothing like a Rigidbody is needed
                    // here; in Unity, two colliders with neither a Rigidbody nor a
                    // CharacterController send no trigger messages.
                    if ((a.isTrigger || b.isTrigger) && a.transform.root != b.transform.root
                        && Vector3.Distance(a.WorldCenter, b.WorldCenter) <= a.WorldRadius + b.WorldRadius)
                        now.Add((a, b));
                }
            foreach (var pair in Contacts.Where(p => !now.Contains(p)).ToList())
            {
                Contacts.Remove(pair);
                Touch(pair, "OnTriggerExit");
            }
            foreach (var pair in now.Where(p => Contacts.Add(p)).ToList())
                Touch(pair, "OnTriggerEnter");
        }

        private static void Touch((Collider a, Collider b) pair, string message)
        {
            // Messages go only to the MonoBehaviours on each collider's own object; Unity also
            // sends them to the object holding the collider's Rigidbody when that object is a
            // parent.
            foreach (var (self, other) in new[] { (pair.a, pair.b), (pair.b, pair.a) })
                if (!self.gameObject.IsDestroyed)
                    foreach (MonoBehaviour m in self.gameObject.Components.OfType<MonoBehaviour>().ToList())
                        Send(m, message, other);
        }

        /// <summary>
        /// Clones an object with its children; serialized fields are copied the engine's way and
        /// references inside the clone point at the clone's own objects.
        /// </summary>
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject source = original is Component oc ? oc.gameObject : (GameObject)original;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneTree(source, null, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component from && from is not Transform)
                    CopyFields(from, pair.Value, map);
            if (position.HasValue)
                root.transform.position = position.Value;
            if (rotation.HasValue)
                root.transform.rotation = rotation.Value;
            if (Live(root) && root.activeInHierarchy)
                Activate(root);
            return (Object)map[original];
        }

        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            var copy = new GameObject(parent == null ? source.name + "(Clone)" : source.name);
            copy.SetActiveSilently(source.activeSelf);
            copy.transform.SetParent(parent, false);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.Components.Where(c => c is not Transform && !c.IsDestroyed))
            {
                var clone = (Component)Activator.CreateInstance(c.GetType(), true);
                clone.Attach(copy);
                copy.Components.Add(clone);
                map[c] = clone;
            }
            foreach (Transform child in source.transform.Children)
                CloneTree(child.gameObject, copy.transform, map);
            return copy;
        }

        private static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsSerialized(f))
                        f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        private static bool IsSerialized(FieldInfo f) =>
            !f.IsInitOnly && !f.IsNotSerialized && (f.IsDefined(typeof(SerializeReference))
                || ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && CanSerialize(f.FieldType)));

        private static bool CanSerialize(Type t)
        {
            if (t.IsArray)
                return CanSerialize(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return CanSerialize(t.GetGenericArguments()[0]);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || (t.IsValueType && t.Namespace == "UnityEngine")
                || ((t.Attributes & TypeAttributes.Serializable) != 0 && !t.IsGenericType && t.Namespace?.StartsWith("System") != true);
        }

        private static object CopyValue(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                // A null stays null here; Unity fills a null field of a [Serializable] class type
                // with a new instance when it serializes it, except for SerializeReference fields.
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out object mapped) ? mapped : o;
                case string or Enum:
                    return value;
                case Array array:
                    var newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                        newArray.SetValue(CopyValue(array.GetValue(i), map), i);
                    return newArray;
                case IList list:
                    var newList = (IList)Activator.CreateInstance(list.GetType());
                    foreach (object item in list)
                        newList.Add(CopyValue(item, map));
                    return newList;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || (type.IsValueType && type.Namespace == "UnityEngine"))
                return value;
            // Each occurrence of a plain object is copied on its own, so two fields sharing one
            // instance get separate copies; Unity does this for [Serializable] fields, but keeps
            // [SerializeReference] fields that share an instance sharing one copy.
            object copy = type.IsValueType ? value : Activator.CreateInstance(type, true);
            CopyFields(value, copy, map);
            return copy;
        }

        /// <summary>
        /// The loop thread's context: posted work runs in the frame, and what it throws is logged
        /// instead of ending the process.
        /// </summary>
        private class LoopContext : SynchronizationContext
        {
            private readonly Queue<(SendOrPostCallback, object)> _queue = new Queue<(SendOrPostCallback, object)>();

            public override void Post(SendOrPostCallback callback, object state)
            {
                lock (_queue)
                    _queue.Enqueue((callback, state));
            }

            public override void Send(SendOrPostCallback callback, object state) => callback(state);

            public void Drain()
            {
                while (true)
                {
                    (SendOrPostCallback callback, object state) work;
                    lock (_queue)
                    {
                        if (_queue.Count == 0)
                            return;
                        work = _queue.Dequeue();
                    }
                    try
                    {
                        work.callback(work.state);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }
    }
}
