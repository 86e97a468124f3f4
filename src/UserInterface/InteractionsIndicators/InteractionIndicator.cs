/*
 * Animates an interaction prompt in three stages. It drops into place from appearOffsetY above
 * while growing from zero. It then hovers and pulses in an endless loop. When removed, it moves by
 * disappearOffsetY, downward with the defaults, while shrinking, then destroys itself. Appear and
 * idle sequences both target the transform, so one kill by transform stops either.
 */
using DG.Tweening;
using UnityEngine;

namespace DorraVan._Source.UserInterface.InteractionsIndicators
{
    public class InteractionIndicator : Indicator
    {
        [SerializeField] private float baseScale = 1f;

        [Header("Appear")]
        [SerializeField] private float appearDuration = 0.25f;
        [SerializeField] private float appearOffsetY = 0.25f;

        [Header("Idle")]
        [SerializeField] private float hoverHeight = 0.08f;
        [SerializeField] private float hoverDuration = 1f;
        [SerializeField] private float scalePulse = 1.05f;

        [Header("Disappear")]
        [SerializeField] private float disappearDuration = 0.2f;
        [SerializeField] private float disappearOffsetY = -0.20f;

        private Sequence _idleSequence;

        protected override void PlayAppear()
        {
            transform.localScale = Vector3.zero;
            // The current position is the resting spot and is saved before the offset is added;
            // for example, y 1 starts at 1.25 and lands at 1.
            var targetLocalPos = transform.localPosition;

            transform.localPosition += Vector3.up * appearOffsetY;

            var appear = DOTween.Sequence().SetTarget(transform);
            appear.Append(transform.DOScale(baseScale, appearDuration).SetEase(Ease.OutBack));
            appear.Join(transform.DOLocalMove(targetLocalPos, appearDuration).SetEase(Ease.OutCubic));
            appear.OnComplete(PlayIdle);
            appear.Play();
        }

        protected override void PlayIdle()
        {
            _idleSequence = DOTween.Sequence().SetTarget(transform);
            // scalePulse is an absolute scale, not a multiple of baseScale, so with the defaults
            // the scale goes from 1 to 1.05.
            _idleSequence.Append(transform.DOScale(scalePulse, hoverDuration * 0.5f).SetEase(Ease.InOutSine));
            // Y is read when PlayIdle starts, which is the resting spot once appear has finished,
            // so each cycle rises by hoverHeight and returns there.
            _idleSequence.Join(transform.DOLocalMoveY(transform.localPosition.y + hoverHeight, hoverDuration * 0.5f).SetEase(Ease.InOutSine));
            _idleSequence.Append(transform.DOScale(baseScale, hoverDuration * 0.5f));
            _idleSequence.Join(transform.DOLocalMoveY(transform.localPosition.y, hoverDuration * 0.5f));
            _idleSequence.SetLoops(-1); 
            _idleSequence.Play();
        }

        public override void DisappearAndDestroy()
        {
            // Killing by transform also stops a running appear sequence, so its completion cannot
            // start idling after removal.
            DOTween.Kill(transform);
            _idleSequence?.Kill();

            var disappear = DOTween.Sequence();
            disappear.Append(transform.DOLocalMove(transform.localPosition + Vector3.up * disappearOffsetY, disappearDuration)
                .SetEase(Ease.InCubic));
            disappear.Join(transform.DOScale(0f, disappearDuration).SetEase(Ease.InBack));
            // SetLink kills this sequence if the object is destroyed early, and the null check
            // skips Destroy if the component is already gone.
            disappear.SetLink(gameObject).OnComplete(() =>
            {
                if (this != null) Destroy(gameObject);
            });
            disappear.Play();
        }
    }
}
