/*
 * Thin wrapper over an Animator. Each Play method fires one trigger whose parameter name is set in
 * the inspector, and the idle variant is picked through a separate integer parameter named by
 * idleNumber. Nothing here tracks state, so callers decide when and in what order triggers fire.
 */
using UnityEngine;

namespace DorraVan._Source.Bunnies
{
    public class BunnyAnimations : MonoBehaviour
    {
        [SerializeField] private string idleTrigger;
        [SerializeField] private string idleNumber;
        [SerializeField] private string fallingTrigger;
        [SerializeField] private string jumpTrigger;
        [SerializeField] private string whyTrigger;
        [SerializeField] private string flounderingTrigger;
        [SerializeField] private string movementTrigger;
        [SerializeField] private string gnawTrigger;

        [SerializeField] private Animator animator;

        public void PlayIdle()
        {
            animator.SetTrigger(idleTrigger);
        }

        public void RandomIdle()
        {
            // Integer Random.Range excludes its upper bound, so the parameter becomes 0 or 1.
            animator.SetInteger(idleNumber, UnityEngine.Random.Range(0, 2));
        }

        public void PlayJump()
        {
            animator.SetTrigger(jumpTrigger);
        }

        public void PlayFalling()
        {
            animator.SetTrigger(fallingTrigger);
        }

        public void PlayWhy()
        {
            animator.SetTrigger(whyTrigger);
        }

        public void PlayFloundering()
        {
            animator.SetTrigger(flounderingTrigger);
        }

        public void PlayMovement()
        {
            animator.SetTrigger(movementTrigger);
        }

        public void PlayGnaw()
        {
            animator.SetTrigger(gnawTrigger);
        }

        public void ResetIdle()
        {
            // -1 lies outside the 0–1 range that RandomIdle writes.
            animator.SetInteger(idleNumber, -1);
        }
    }
}
