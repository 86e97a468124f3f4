// Stand-in for UnityEngine's built-in components: colliders, audio, animator, particles, lines, UI, events and the navigation mesh.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>A sphere for contacts; every pair that overlaps, one of them a trigger, touches.</summary>
    public abstract class Collider : Behaviour
    {
        public bool isTrigger;

        internal abstract Vector3 WorldCenter { get; }
        internal abstract float WorldRadius { get; }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override Vector3 WorldCenter => transform.TransformPoint(center);
        /// <summary>
        /// This scales by the object's own localScale.x only; Unity scales a sphere collider's
        /// radius by the largest axis of the world (lossy) scale.
        /// </summary>
        internal override float WorldRadius => radius * Mathf.Abs(transform.localScale.x);
    }

    public class CharacterController : Collider
    {
        public float radius = 0.5f;

        public Vector3 velocity { get; private set; }

        internal override Vector3 WorldCenter => transform.position;
        internal override float WorldRadius => radius;

        /// <summary>
        /// This moves by the full motion, passes through everything and returns nothing; Unity's
        /// Move stops at colliders, slides along them and returns CollisionFlags.
        /// </summary>
        public void Move(Vector3 motion)
        {
            transform.position += motion;
            velocity = Time.deltaTime > 0 ? motion / Time.deltaTime : Vector3.zero;
        }
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public float pitch = 1;
        public bool playOnAwake;
        public bool loop;
        public float clipLength = 1;

        private float _playedTime;

        public bool isPlaying { get; private set; }

        private void OnEnable()
        {
            if (playOnAwake)
                Play();
        }

        private void OnDisable()
        {
            Stop();
        }

        /// <summary>A clip that does not loop ends by itself.</summary>
        private void Update()
        {
            if (isPlaying && !loop && (_playedTime += Time.unscaledDeltaTime * pitch) >= clipLength)
                Stop();
        }

        public void Play()
        {
            isPlaying = true;
            _playedTime = 0;
        }

        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
    }

    /// <summary>Records the parameters it is given.</summary>
    public class Animator : Behaviour
    {
        public readonly Dictionary<string, object> Parameters = new Dictionary<string, object>();

        public void SetTrigger(string name) { Parameters[name] = true; }
        public void SetInteger(string name, int value) { Parameters[name] = value; }
        public void SetFloat(string name, float value) { Parameters[name] = value; }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
    }

    public class LineRenderer : Component
    {
        private Vector3[] _positions = new Vector3[0];

        public int positionCount
        {
            get => _positions.Length;
            set => Array.Resize(ref _positions, value);
        }

        public void SetPosition(int index, Vector3 position) { _positions[index] = position; }
        public Vector3 GetPosition(int index) => _positions[index];
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
    }

    public class RectTransform : Component
    {
        public Vector2 anchoredPosition;
    }

    public class Sprite : Object { }

    public class Camera : Behaviour
    {
        /// <summary>
        /// This returns the first live Camera of any tag; Unity's Camera.main returns the first
        /// enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => FindAnyObjectByType<Camera>();
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class Button : Behaviour
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>Calls its persistent listeners: a target object and a method name, kept across Instantiate.</summary>
    [Serializable]
    public class UnityEvent
    {
        [Serializable]
        private class PersistentCall
        {
            public Object target;
            public string methodName;
        }

        [SerializeField] private List<PersistentCall> calls = new List<PersistentCall>();

        /// <summary>What the editor does when a listener is wired in the inspector.</summary>
        public void AddPersistentListener(UnityAction action)
        {
            calls.Add(new PersistentCall { target = (Object)action.Target, methodName = action.Method.Name });
        }

        /// <summary>
        /// Only persistent calls are made; this stub has no AddListener or RemoveListener for
        /// runtime listeners, unlike Unity's UnityEvent.
        /// </summary>
        public void Invoke()
        {
            foreach (PersistentCall call in calls.ToList())
                if (call.target != null)
                    call.target.GetType().GetMethod(call.methodName, BindingFlags.Instance | BindingFlags.Public, Type.EmptyTypes)
                        ?.Invoke(call.target, null);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }
}

namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position;
    }

    /// <summary>The walkable areas the host registers, each a flat rectangle.</summary>
    public static class NavMesh
    {
        public const int AllAreas = -1;

        internal static readonly List<(Vector3 min, Vector3 max)> Walkable = new List<(Vector3, Vector3)>();

        public static void AddWalkable(Vector3 min, Vector3 max) { Walkable.Add((min, max)); }

        /// <summary>The nearest walkable point, false past maxDistance.</summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            // The areaMask is ignored here, so every registered rectangle counts; Unity only
            // samples the areas in the mask.
            hit = default;
            float best = float.MaxValue;
            foreach (var (min, max) in Walkable)
            {
                var p = new Vector3(Mathf.Clamp(sourcePosition.x, min.x, max.x), min.y, Mathf.Clamp(sourcePosition.z, min.z, max.z));
                float d = Vector3.Distance(p, sourcePosition);
                if (d <= maxDistance && d < best)
                {
                    best = d;
                    hit.position = p;
                }
            }
            return best < float.MaxValue;
        }
    }

    /// <summary>Walks straight to its destination in scaled time and stands exactly on it when it arrives.</summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        /// <summary>
        /// This is never read, so the agent walks right onto its destination; a Unity agent stops
        /// within this distance.
        /// </summary>
        public float stoppingDistance;
        public int avoidancePriority = 50;

        private Vector3? _destination;

        public bool isStopped { get; set; }
        public bool pathPending => false;
        public bool isOnNavMesh => enabled && NavMesh.SamplePosition(transform.position, out _, 0.5f, NavMesh.AllAreas);
        public float remainingDistance => _destination.HasValue ? Vector3.Distance(transform.position, _destination.Value) : 0;

        public bool SetDestination(Vector3 target)
        {
            _destination = target;
            return true;
        }

        private void Update()
        {
            if (isStopped || !_destination.HasValue)
                return;
            Vector3 toTarget = _destination.Value - transform.position;
            float step = speed * Time.deltaTime;
            if (toTarget.magnitude <= step)
            {
                transform.position = _destination.Value;
                return;
            }
            transform.rotation = Quaternion.LookRotation(new Vector3(toTarget.x, 0, toTarget.z));
            transform.position += toTarget.normalized * step;
        }
    }
}
