// Stand-in for DOTween (DG.Tweening): the shortcut extensions on Transform, CanvasGroup, AudioSource and TMP_Text.
using System;
using TMPro;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration) =>
            new Tweener(t, () => t.position, v => t.position = v, endValue, duration);

        public static Tweener DOMoveY(this Transform t, float endValue, float duration) =>
            To(t, () => t.position.y, y => t.position = WithY(t.position, y), endValue, duration);

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration) =>
            new Tweener(t, () => t.localPosition, v => t.localPosition = v, endValue, duration);

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration) =>
            To(t, () => t.localPosition.y, y => t.localPosition = WithY(t.localPosition, y), endValue, duration);

        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration) =>
            new Tweener(t, () => t.eulerAngles, v => t.eulerAngles = v, endValue, duration, ShortWay);

        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration) =>
            new Tweener(t, () => t.localEulerAngles, v => t.localEulerAngles = v, endValue, duration, ShortWay);

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) =>
            new Tweener(t, () => t.localScale, v => t.localScale = v, endValue, duration);

        public static Tweener DOScale(this Transform t, float endValue, float duration) =>
            t.DOScale(Vector3.one * endValue, duration);

        // A straight path plus numJumps hops of jumpPower height.
        public static Tweener DOLocalJump(this Transform t, Vector3 endValue, float jumpPower, int numJumps, float duration) =>
            new Tweener(t, () => t.localPosition, v => t.localPosition = v, endValue, duration,
                (a, b, k) => Vector3.LerpUnclamped(a, b, k) + Vector3.up * (jumpPower * Mathf.Abs(Mathf.Sin(k * numJumps * Mathf.PI))));

        // Random offsets that shrink to nothing, ending on the start scale.
        public static Tweener DOShakeScale(this Transform t, float duration, float strength, int vibrato, float randomness) =>
            new Tweener(t, () => t.localScale, v => t.localScale = v, Vector3.zero, duration,
                (a, b, k) => a + UnityEngine.Random.insideUnitSphere * (strength * (1 - k)));

        /// <summary>
        /// Returns nothing in this stub, unlike DOTween, whose DOKill gives the number of tweens
        /// killed; as in DOTween, it kills the tweens whose target is this transform, completing
        /// them first when complete is true.
        /// </summary>
        public static void DOKill(this Transform t, bool complete = false) => DOTween.Kill(t, complete);

        public static Tweener DOFade(this CanvasGroup g, float endValue, float duration) =>
            To(g, () => g.alpha, a => g.alpha = a, endValue, duration);

        public static Tweener DOFade(this AudioSource s, float endValue, float duration) =>
            To(s, () => s.volume, v => s.volume = v, endValue, duration);

        public static Tweener DOPitch(this AudioSource s, float endValue, float duration) =>
            To(s, () => s.pitch, p => s.pitch = p, endValue, duration);

        public static Tweener DOFade(this TMP_Text text, float endValue, float duration) =>
            To(text, () => text.alpha, a => text.alpha = a, endValue, duration);

        private static Tweener To(object target, Func<float> get, Action<float> set, float endValue, float duration) =>
            new Tweener(target, () => new Vector3(get(), 0, 0), v => set(v.x), new Vector3(endValue, 0, 0), duration);

        private static Vector3 WithY(Vector3 v, float y)
        {
            v.y = y;
            return v;
        }

        // Each axis turns the short way round.
        private static Vector3 ShortWay(Vector3 a, Vector3 b, float k) =>
            a + new Vector3(Mathf.DeltaAngle(a.x, b.x), Mathf.DeltaAngle(a.y, b.y), Mathf.DeltaAngle(a.z, b.z)) * k;
    }
}
