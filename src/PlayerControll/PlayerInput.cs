/*
 * Owns an instance of the generated PCInput actions, enabled from Awake, and turns the started
 * phase of the FishingComplete action into the static OnFishingCompleted event. Activate and
 * Deactivate switch all of its actions on or off.
 */
using System;
using UnityEngine;
using UnityEngine.InputSystem;

namespace DorraVan._Source.PlayerControll
{
    public class PlayerInput : MonoBehaviour
    {
        private PCInput _pcInput;
        /// <summary>
        /// Static, so listeners subscribe without needing a reference to the component.
        /// </summary>
        public static event Action OnFishingCompleted;

        private void Awake()
        {
            _pcInput = new PCInput();
            _pcInput.Enable();

            _pcInput.Player.FishingComplete.started += FishingCompleteTriggered;
        }

        private void FishingCompleteTriggered(InputAction.CallbackContext context)
        {
            OnFishingCompleted?.Invoke();
        }

        private void OnDestroy()
        {
            _pcInput.Dispose();
        }

        public void Activate()
        {
            _pcInput.Enable();
        }

        public void Deactivate()
        {
            _pcInput.Disable();
        }
    }
}
