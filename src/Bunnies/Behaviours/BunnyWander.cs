/*
 * Wander state: picks a random point inside a sphere of Radius around the agent, snaps it to the
 * nav mesh within Radius, and goes idle after arriving.
 */
using System;
using UnityEngine;
using UnityEngine.AI;

namespace DorraVan._Source.Bunnies.Behaviours
{
    [Serializable]
    public class BunnyWander : BunnyMovement
    {
        [field: SerializeField] public float Radius { get; private set; }

        public BunnyWander()
        {
            CanBeRandomlySelected = true;
        }

        protected override bool TryGetNextPoint(out Vector3 position)
        {
            Vector3 randomPoint = Agent.transform.position +
                                  UnityEngine.Random.insideUnitSphere * Radius;

            // The random offset and the sample distance are both Radius, so a destination can lie
            // up to twice Radius away: with Radius 3, up to 6.
            if (NavMesh.SamplePosition(randomPoint, out NavMeshHit hit, Radius, NavMesh.AllAreas))
            {
                position = hit.position;
                return true;
            }

            position = Vector3.zero;
            return false;
        }

        protected override void MoveNext()
        {
            _machine.EnterIn<BunnyIdle>();
        }
    }
}
