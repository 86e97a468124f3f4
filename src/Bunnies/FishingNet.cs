/*
 * Net thrown from a boat. Throw enables the trigger and tweens the net from a fixed start toward a
 * point between the minimum and maximum distance markers while the model unfolds. Hide pulls the
 * net back and disables the trigger when it arrives. Any bunny touched along the way loses its
 * Floating drift and is moved onto the boat.
 */
using DG.Tweening;
using Cysharp.Threading.Tasks;
using System;
using UnityEngine;
using DorraVan._Source.Game;
using DorraVan._Source.Bunnies.BunniesObjectsSystem;

namespace DorraVan._Source.Bunnies
{
    public class FishingNet : MonoBehaviour
    {
        [SerializeField]
        private Transform boatSpawnPoint;
        [SerializeField]
        private Transform minDistancePoint;
        [SerializeField]
        private Transform maxDistancePoint;
        [SerializeField]
        private float throwDuration = 1f;
        [SerializeField]
        private float modelThrowDuration = 0.7f;
        [SerializeField]
        private ParticleSystem spawnFx;
        [SerializeField]
        private float timeToSpawnFX = 1f;
        [SerializeField]
        private Transform model;
        [SerializeField]
        private Vector3 finalModelPosition;

        private Collider _collider;
        private Vector3 _startPosition;
        private Tween _fishingTween;
        private Sequence _modelSequence;

        private Vector3 _baseModelPosition;
        private Vector3 _baseModelScale;
        private Quaternion _baseModelRotation;

        private void Awake()
        {
            _collider = GetComponent<Collider>();
            _collider.enabled = false;

            // Captured only once, so later moves of minDistancePoint change the target range but
            // not the start.
            _startPosition = minDistancePoint.position;

            // The base local pose is stored so that Hide can return the model to it.
            _baseModelScale = model.localScale;
            _baseModelRotation = model.localRotation;
            _baseModelPosition = model.localPosition;

            _modelSequence = DOTween.Sequence();
        }

        private void AnimateThrowingModel()
        {
            // Killing the running sequence first keeps the throw and hide animations from fighting
            // over the model.
            _modelSequence?.Kill();
            _modelSequence = DOTween.Sequence();

            // Moves to finalModelPosition, zero local rotation and unit scale together over
            // modelThrowDuration.
            _modelSequence.Append(model.DOLocalMove(finalModelPosition, modelThrowDuration).SetEase(Ease.Linear))
                  .Join(model.DOLocalRotate(Vector3.zero, modelThrowDuration).SetEase(Ease.Linear))
                  .Join(model.DOScale(Vector3.one, modelThrowDuration).SetEase(Ease.Linear))
                  .Play();
        }

        private void AnimateHidingModel()
        {
            _modelSequence?.Kill();
            _modelSequence = DOTween.Sequence();

            _modelSequence.Append(model.DOLocalMove(_baseModelPosition, modelThrowDuration).SetEase(Ease.Linear))
                  .Join(model.DOLocalRotate(
                      _baseModelRotation.eulerAngles,
                      modelThrowDuration).SetEase(Ease.Linear))
                  .Join(model.DOScale(_baseModelScale, modelThrowDuration).SetEase(Ease.Linear))
                  .Play();
        }

        private void SetColliderActive(bool active)
        { _collider.enabled = active; }

        public void Throw(float distance)
        {
            SetColliderActive(true);

            G.AudioSystem.Play(G.AudioSystem.AudioCollection.NetThrown);

            // Snapping to the start makes every throw begin from the same place, even if a hide
            // was still running.
            transform.position = _startPosition;

            // Vector3.Lerp clamps distance to 0–1: a value of 0.5 targets the midpoint between the
            // markers, and 1.3 still stops at the maximum.
            Vector3 point = Vector3.Lerp(minDistancePoint.position, maxDistancePoint.position, distance);

            AnimateThrowingModel();

            _fishingTween?.Kill();
            _fishingTween = transform.DOMove(point, throwDuration).From(_startPosition)
                                      .Play();
        }

        public void Hide()
        {
            AnimateHidingModel();

            _fishingTween?.Kill();
            // The trigger turns off only when the return tween completes. A Throw that kills the
            // tween first leaves the trigger on, and Throw enables it anyway.
            _fishingTween = transform.DOMove(_startPosition, throwDuration).OnComplete(() => SetColliderActive(false)).Play();
        }

        private async UniTask WaitForSpawnFX()
        {
            // The boat effect starts timeToSpawnFX seconds after the bunny is placed.
            await UniTask.Delay(TimeSpan.FromSeconds(timeToSpawnFX));
            spawnFx.Play();
        }

        private void Spawn(Bunny bunny)
        {
            bunny.transform.position = boatSpawnPoint.position;
            bunny.OnBoat();
            WaitForSpawnFX().Forget();
        }

        private void OnTriggerEnter(Collider other)
        {
            Bunny bunny = other.GetComponent<Bunny>();
            if (bunny == null)
                return;
            // Removing Floating stops the drift and, through its OnDestroy, cancels the lifetime
            // timer that would otherwise end the bunny.
            Destroy(other.GetComponent<Floating>());
            Spawn(bunny);
        }
    }
}
