/*
 * Makes a bunny interactive only while its behaviour machine is in a RiskyBunnyBehaviour or a
 * subclass of it, because every behaviour entry switches the bunny's collider on or off.
 * Interacting plays the player's drive-away animation and forces the machine into BunnySaved. That
 * entry then switches the collider off again unless BunnySaved is itself risky.
 */
using DorraVan._Source.Bunnies.Behaviours;
using DorraVan._Source.Game;
using UniRx;
using UnityEngine;

namespace DorraVan._Source.Bunnies
{
    public class BunnyInteractProvider : MonoBehaviour, IInteractiveObject
    {
        private Bunny _bunny;
        private Collider _collider;

        private CompositeDisposable _disposables;

        private void Awake()
        {
            _bunny = GetComponent<Bunny>();
            _collider = GetComponent<Collider>();
            _disposables = new CompositeDisposable();
        }

        private void OnEnable()
        {
            _bunny.Machine.OnBehaviourEntered
                .Subscribe(OnBehaviourStateChanged)
                .AddTo(_disposables);
        }

        private void OnDisable()
        {
            // The subscription lives in _disposables, so disabling the component stops the
            // collider toggling.
            _disposables.Dispose();
        }

        private void OnBehaviourStateChanged(BunnyBehaviour behaviour)
        {
            if (behaviour is RiskyBunnyBehaviour)
            {
                Activate();
            }
            else
            {
                Deactivate();
            }
        }

        public void Interact()
        {
            G.PlayerAnimationController.DriveAway();
            _bunny.Machine.EnterIn<BunnySaved>();
        }

        private void Activate()
        {
            _collider.enabled = true;
        }

        private void Deactivate()
        {
            _collider.enabled = false;
        }
    }
}
