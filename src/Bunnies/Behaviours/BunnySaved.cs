/*
 * Saved state: disables the interaction collider and immediately hands over to wandering.
 */
using System;
using UnityEngine;

namespace DorraVan._Source.Bunnies.Behaviours
{
    [Serializable]
    public class BunnySaved : BunnyBehaviour
    {
        [SerializeField] private Collider interactionWrap;

        public BunnySaved()
        {
            CanBeRandomlySelected = true;
        }
        public override void Enter()
        {
            interactionWrap.enabled = false;
            _machine.EnterIn<BunnyWander>();
        }
    }
}
