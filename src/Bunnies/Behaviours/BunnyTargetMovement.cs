/*
 * Moves the bunny to a target stored in the machine data, snapped to the nav mesh within Radius,
 * then enters BunnyFall. Reading the target clears it, so a second Enter without a new target
 * fails and falls back to idle.
 */
using System;
using UnityEngine;
using UnityEngine.AI;

namespace DorraVan._Source.Bunnies.Behaviours
{
    [Serializable]
    public class BunnyTargetMovement : BunnyMovement
    {
        [field: SerializeField] public float Radius { get; private set; } = 3;

        public BunnyTargetMovement()
        {
            CanBeRandomlySelected = false;
        }

        protected override bool TryGetNextPoint(out Vector3 position)
        {
            if (_machine.Data.TargetPosition != null)
            {
                position = _machine.Data.TargetPosition.Value;
                // The target is cleared even when sampling fails, so a bad target is not retried.
                _machine.Data.TargetPosition = null;
                if (NavMesh.SamplePosition(position, out NavMeshHit hit, Radius, NavMesh.AllAreas))
                {
                    position = hit.position;
                    return true;
                }

                position = Vector3.zero;
                return false;
            }

            position = Vector3.zero;
            return false;
        }

        protected override void MoveNext()
        {
            _machine.EnterIn<BunnyFall>();
        }

        public override void Exit()
        {
            // Only the animation is reset here.
            Animations.PlayIdle();
        }
    }
}
