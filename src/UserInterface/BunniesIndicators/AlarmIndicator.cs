/*
 * Animates a small alarm marker in three stages. It pops from zero up to baseScale, then bounces
 * in an endless loop, rising by jumpHeight while it swells. When removed, it flies off by
 * flyOffset while shrinking to nothing, then destroys itself. The idle sequence targets the
 * transform, so both the kill here and the base class's destroy cleanup stop it.
 */
using DG.Tweening;
using UnityEngine;

namespace DorraVan._Source.UserInterface.BunniesIndicators
{
    public class AlarmIndicator : Indicator
    {
        [SerializeField] private float baseScale = 0.01f;

        [Header("Appear")]
        [SerializeField] private float appearDuration = 0.3f;

        [Header("Idle")]
        [SerializeField] private float jumpHeight = 0.2f;
        [SerializeField] private float jumpDuration = 0.6f;
        [SerializeField] private float scaleMultiplier = 1.15f;

        [Header("Disappear")]
        [SerializeField] private float disappearDuration = 0.25f;
        [SerializeField] private Vector3 flyOffset = new Vector3(0, 0.4f, 0);

        private Sequence _idleSequence;

        protected override void PlayAppear()
        {
            transform.localScale = Vector3.zero;
            // OutBack overshoots baseScale briefly before settling, and the idle loop starts only
            // once this tween completes.
            transform.DOScale(baseScale, appearDuration)
                .SetEase(Ease.OutBack)
                .OnComplete(PlayIdle)
                .Play();
        }

        protected override void PlayIdle()
        {
            _idleSequence = DOTween.Sequence().SetTarget(transform);
            // scaleMultiplier is a multiple of baseScale, so with the defaults the jump reaches
            // 0.0115 from 0.01.
            _idleSequence.Append(transform.DOScale(baseScale * scaleMultiplier, jumpDuration * 0.5f).SetEase(Ease.OutBack));
            // The target Y is read once, when PlayIdle runs, so every cycle jumps to the same
            // height and the step below returns to that starting Y.
            _idleSequence.Join(transform.DOLocalMoveY(transform.localPosition.y + jumpHeight, jumpDuration * 0.5f));
            _idleSequence.Append(transform.DOScale(baseScale, jumpDuration * 0.5f));
            _idleSequence.Join(transform.DOLocalMoveY(transform.localPosition.y, jumpDuration * 0.5f));
            // A loop count of -1 repeats forever, so only a kill ends the bounce.
            _idleSequence.SetLoops(-1);
            _idleSequence.Play();
        }

        public override void DisappearAndDestroy()
        {
            // Stops a running appear tween as well, so its completion does not start the idle loop.
            DOTween.Kill(transform);
            _idleSequence?.Kill();

            var disappear = DOTween.Sequence();
            disappear.Append(transform.DOLocalMove(transform.localPosition + flyOffset, disappearDuration)
                .SetEase(Ease.OutCubic));
            disappear.Join(transform.DOScale(0f, disappearDuration).SetEase(Ease.InBack));
            // Once the object is destroyed, Indicator.OnDestroy kills any tweens still targeting
            // the transform.
            disappear.OnComplete(() => Destroy(gameObject));
            disappear.Play();
        }
    }
}
