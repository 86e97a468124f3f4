// Stand-in for DOTween (DG.Tweening): tweens, sequences, eases and loops, advanced once a frame by the engine.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only these nine eases exist here; DOTween's Ease has more, such as OutBounce and OutElastic.
    /// </summary>
    public enum Ease
    {
        Linear,
        InQuad,
        OutQuad,
        InOutQuad,
        InCubic,
        OutCubic,
        InBack,
        OutBack,
        InOutSine
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public abstract class Tween
    {
        internal object Target;
        internal GameObject Link;
        internal float Duration;
        internal int Loops = 1;
        internal LoopType LoopType;
        internal Ease Ease = Ease.OutQuad;
        internal bool Unscaled;
        internal bool Playing = true;
        internal TweenCallback Completed;
        private bool _active = true;
        private float _time;
        private int _loop;
        private TaskCompletionSource _done;

        protected Tween()
        {
            TweenEngine.Tweens.Add(this);
        }

        // One pass for an endless loop, as a sequence plays a nested endless tween.
        internal float Full => Loops < 0 ? Duration : Duration * Loops;

        public bool IsActive() => _active;

        public bool IsPlaying() => _active && Playing;

        public Task AsyncWaitForCompletion() => _active ? (_done ??= new TaskCompletionSource()).Task : Task.CompletedTask;

        public void Kill(bool complete = false)
        {
            if (!_active)
                return;
            if (complete && !IsDead())
            {
                if (Loops < 0)
                    Apply(Duration);
                else
                    Seek(Full);
                Completed?.Invoke();
            }
            _active = false;
            _done?.TrySetResult();
        }

        // Safe mode: a destroyed target or linked object ends the tween.
        internal virtual bool IsDead() => (Link is not null && Link == null) || (Target is UnityEngine.Object o && o == null);

        // Sets the state at time p of one pass (0..Duration).
        internal abstract void Apply(float p);

        // Sets the state at time t counted over all loops.
        internal void Seek(float t)
        {
            int loop = Duration > 0 ? (int)(t / Duration) : 0;
            float p = t - loop * Duration;
            if (Loops >= 0 && loop >= Loops)
            {
                loop = Loops - 1;
                p = Duration;
            }
            if (loop > _loop)
            {
                Apply(LoopType == LoopType.Yoyo && _loop % 2 == 1 ? 0 : Duration);
                if (LoopType == LoopType.Restart)
                    Apply(0);
                _loop = loop;
            }
            Apply(LoopType == LoopType.Yoyo && loop % 2 == 1 ? Duration - p : p);
        }

        internal void Tick()
        {
            if (IsDead())
            {
                Kill();
                return;
            }
            if (!Playing)
                return;
            _time += Unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
            Seek(_time);
            if (Loops >= 0 && _time >= Full)
                Kill(true);
        }

        internal static float Evaluate(Ease ease, float t)
        {
            const float c1 = 1.70158f, c3 = c1 + 1;
            float u = t - 1;
            return ease switch
            {
                Ease.Linear => t,
                Ease.InQuad => t * t,
                Ease.InOutQuad => t < 0.5f ? 2 * t * t : 1 - 2 * u * u,
                Ease.InCubic => t * t * t,
                Ease.OutCubic => 1 + u * u * u,
                Ease.InBack => c3 * t * t * t - c1 * t * t,
                Ease.OutBack => 1 + c3 * u * u * u + c1 * u * u,
                Ease.InOutSine => (1 - Mathf.Cos(Mathf.PI * t)) / 2,
                _ => t * (2 - t)
            };
        }
    }

    // A tween of one property; float properties travel in the x of a Vector3.
    public class Tweener : Tween
    {
        private readonly Func<Vector3> _get;
        private readonly Action<Vector3> _set;
        private readonly Func<Vector3, Vector3, float, Vector3> _evaluate;
        private readonly Vector3 _end;
        private Vector3 _start;
        private Vector3? _from;
        private bool _started;

        internal Tweener(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration,
            Func<Vector3, Vector3, float, Vector3> evaluate = null)
        {
            Target = target;
            _get = get;
            _set = set;
            _end = end;
            Duration = duration;
            _evaluate = evaluate ?? Vector3.LerpUnclamped;
        }

        public Tweener From(Vector3 value, bool setImmediately = true)
        {
            _from = value;
            if (setImmediately)
                _set(value);
            return this;
        }

        public Tweener From(float value, bool setImmediately = true) => From(new Vector3(value, 0, 0), setImmediately);

        internal override void Apply(float p)
        {
            if (!_started)
            {
                _started = true;
                _start = _from ?? _get();
            }
            _set(_evaluate(_start, _end, Duration > 0 ? Evaluate(Ease, p / Duration) : 1));
        }
    }

    public class Sequence : Tween
    {
        private readonly List<(Tween Tween, float At)> _items = new List<(Tween, float)>();
        private float _last;
        private float _position;

        /// <summary>
        /// Only Append and Join are offered here; DOTween's Sequence also has Insert, Prepend,
        /// AppendInterval and AppendCallback.
        /// </summary>
        public Sequence Append(Tween tween) => Insert(tween, Duration);

        public Sequence Join(Tween tween) => Insert(tween, _last);

        private Sequence Insert(Tween tween, float at)
        {
            TweenEngine.Tweens.Remove(tween);
            _items.Add((tween, at));
            _last = at;
            Duration = Math.Max(Duration, at + tween.Full);
            return this;
        }

        internal override bool IsDead() => base.IsDead() || _items.Exists(i => i.Tween.IsDead());

        // Moves the children whose span meets the stretch travelled, in the order of travel.
        internal override void Apply(float p)
        {
            bool forward = p >= _position;
            float a = Math.Min(p, _position), b = Math.Max(p, _position);
            for (int n = 0; n < _items.Count; n++)
            {
                var (tween, at) = _items[forward ? n : _items.Count - 1 - n];
                if (at <= b && at + tween.Full >= a)
                    tween.Seek(Mathf.Clamp(p - at, 0, tween.Full));
            }
            _position = p;
        }
    }

    internal static class TweenEngine
    {
        internal static readonly List<Tween> Tweens = new List<Tween>();

        internal static void Update()
        {
            foreach (var tween in Tweens.ToArray())
            {
                if (!tween.IsActive())
                    continue;
                try
                {
                    tween.Tick();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    tween.Kill();
                }
            }
            Tweens.RemoveAll(t => !t.IsActive());
        }

        internal static void Reset() => Tweens.Clear();
    }

    public static class DOTween
    {
        public static Sequence Sequence() => new Sequence();

        public static void PauseAll() => Tweens.ForEach(t => t.Playing = false);

        public static void PlayAll() => Tweens.ForEach(t => t.Playing = true);

        /// <summary>
        /// In this stub, tweens are matched only by reference to their Target, and nothing is
        /// returned; DOTween.Kill also matches ids and returns how many tweens it killed.
        /// </summary>
        public static void Kill(object target, bool complete = false)
        {
            foreach (var tween in Tweens.ToArray())
            {
                if (ReferenceEquals(tween.Target, target))
                    tween.Kill(complete);
            }
        }

        private static List<Tween> Tweens => TweenEngine.Tweens;
    }

    /// <summary>
    /// Only these seven settings exist here; DOTween's extensions also include SetDelay, SetId,
    /// OnStart and OnUpdate.
    /// </summary>
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.Ease = ease;
            return tween;
        }

        public static T SetLoops<T>(this T tween, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            tween.Loops = loops == 0 ? 1 : loops;
            tween.LoopType = loopType;
            return tween;
        }

        public static T SetUpdate<T>(this T tween, bool isIndependentUpdate) where T : Tween
        {
            tween.Unscaled = isIndependentUpdate;
            return tween;
        }

        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.Completed = action;
            return tween;
        }

        public static T SetTarget<T>(this T tween, object target) where T : Tween
        {
            tween.Target = target;
            return tween;
        }

        public static T SetLink<T>(this T tween, GameObject gameObject) where T : Tween
        {
            tween.Link = gameObject;
            return tween;
        }

        public static T Play<T>(this T tween) where T : Tween
        {
            tween.Playing = true;
            return tween;
        }
    }
}
