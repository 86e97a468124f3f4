/*
 * Drives the player's Animator: each frame the CharacterController's speed goes into a float
 * parameter, and Interact and DriveAway fire triggers. It registers itself in G, so other objects
 * such as bunny interaction can play DriveAway.
 */
using DorraVan._Source.Game;
using UnityEngine;

namespace DorraVan._Source.PlayerControll
{

    public class PlayerAnimationController : MonoBehaviour
    {
        [SerializeField] private string velocityParameter = "Velocity";
        [SerializeField] private string interactionParameter = "Interaction";
        [SerializeField] private string idleParameter = "Idle";
        [SerializeField] private string driveAwayParameter = "DriveAway";

        [SerializeField] private Animator animator;

        private CharacterController _characterController;

        private void Awake()
        {
            _characterController = GetComponent<CharacterController>();

            G.PlayerAnimationController = this;
        }

        public void Interact()
        {
            animator.SetTrigger(interactionParameter);
        }

        public void DriveAway()
        {
            animator.SetTrigger(driveAwayParameter);
        }

        private void Update()
        {
            // sqrMagnitude skips the square root, so the parameter is speed squared: 2 units per
            // second gives 4.
            animator.SetFloat(velocityParameter, _characterController.velocity.sqrMagnitude);
        }
    }
}
