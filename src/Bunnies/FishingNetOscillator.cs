/*
 * Lets the player aim the fishing net. The first Interact freezes the character and starts a bar
 * sweeping between 0 and 1. The fishing input then throws the net once, at the bar's current
 * value. The next Interact restores control and pulls the net back.
 */
using DorraVan._Source.Game;
using DorraVan._Source.UserInterface.Catching;
using StarterAssets;
using UnityEngine;

namespace DorraVan._Source.Bunnies
{
    public class FishingNetOscillator : MonoBehaviour, IInteractiveObject
    {
        [SerializeField]
        private DistanceBar distanceBar;
        [SerializeField]
        private FishingNet fishingNet;
        [SerializeField]
        private InteractiveEvent interactiveEvent;
        
        private ThirdPersonController _controller;

        private bool _isActive = false;
        private bool _isClicked = false;
        private float _force;
        private float _time;
        private bool _isStopped = true;

        private void Awake()
        { _controller = FindAnyObjectByType<ThirdPersonController>(); }

        private void Update()
        {
            if (_isStopped) return;

            // PingPong sweeps 0→1→0 every 2 s, counted from activation. For example, 1.3 s after
            // Activate the force is 0.7.
            _force = Mathf.PingPong(Time.time - _time, 1f);
            distanceBar.Move(_force);
        }

        private void Click()
        {
            // Only one throw is allowed per activation; _isClicked is reset in Deactivate.
            if (!_isActive || _isClicked) return;

            G.PlayerAnimationController.Interact();
            _isStopped = true;
            _isClicked = true;
            fishingNet.Throw(_force);

            interactiveEvent.SpawnedIndicator = G.WorldUI.InteractionIndicatorFactory.EInteraction;
            interactiveEvent.ReleaseUI();
        }

        public void Interact()
        {
            if (_isActive)
                Deactivate();
            else
                Activate();
        }

        private void Activate()
        {
            interactiveEvent.SpawnedIndicator = G.WorldUI.InteractionIndicatorFactory.SpaceInteraction;

            _controller.enabled = false;
            // The handler is added here and removed in Deactivate. Interact alternates the two, so
            // the handler is attached at most once.
            PlayerControll.PlayerInput.OnFishingCompleted += Click;
            // Resetting the start time makes each activation begin the sweep at 0.
            _time = Time.time;
            _isActive = true;
            _isStopped = false;
            distanceBar.Activate();
        }

        private void Deactivate()
        {
            _isClicked = false;

            interactiveEvent.SpawnedIndicator = G.WorldUI.InteractionIndicatorFactory.EInteraction;

            _controller.enabled = true;
            PlayerControll.PlayerInput.OnFishingCompleted -= Click;
            _isActive = false;
            _isStopped = true;

            // The net is hidden even if no throw happened during this activation.
            fishingNet.Hide();
            distanceBar.Deactivate();
        }
    }
}
