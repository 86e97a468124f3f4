using DorraVan._Source.Game;
using DorraVan._Source.UserInterface;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;

namespace DorraVan._Source
{
    /// <summary>
    /// Interaction zone on a trigger collider: while the player is inside it shows SpawnedIndicator,
    /// and E, while this component is enabled, raises onInteract.
    /// </summary>
    public class InteractiveEvent : MonoBehaviour
    {
        [field: SerializeField] public Indicator SpawnedIndicator { get; set; }
        [SerializeField] private UnityEvent onInteract;

        private Indicator _shownIndicator;
        private bool _isPlayerInside;

        private void Update()
        {
            if (_isPlayerInside == false || Keyboard.current.eKey.wasPressedThisFrame == false)
                return;

            onInteract.Invoke();
            // The indicator is shown afresh, since the interaction may have changed it.
            ShowUI();
        }

        private void OnTriggerEnter(Collider other)
        {
            if (other is not CharacterController)
                return;

            _isPlayerInside = true;
            ShowUI();
        }

        private void OnTriggerExit(Collider other)
        {
            if (other is not CharacterController)
                return;

            _isPlayerInside = false;
            ReleaseUI();
        }

        private void OnDestroy()
        {
            ReleaseUI();
        }

        private void ShowUI()
        {
            ReleaseUI();
            _shownIndicator = G.WorldUI.InteractionIndicatorFactory.Spawn(transform.position, SpawnedIndicator);
        }

        public void ReleaseUI()
        {
            if (_shownIndicator == null)
                return;

            G.WorldUI.InteractionIndicatorFactory.Release(_shownIndicator);
            _shownIndicator = null;
        }
    }
}
