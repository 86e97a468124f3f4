/*
 * Tease state: claims a free tease point from the global container, stores its position and the
 * point in the machine data, and hands off to target movement. With no free point it goes idle.
 */
using DorraVan._Source.Bunnies.Boat;
using DorraVan._Source.Game;
using System;
using UniRx;
using UnityEngine;

namespace DorraVan._Source.Bunnies.Behaviours
{
    [Serializable]
    public class BunnyTease : BunnyBehaviour
    {
        private BoatTeasePoint _point;
        private CompositeDisposable _disposable = new();

        public BunnyTease()
        {
            CanBeRandomlySelected = true;
        }

        public override void Enter()
        {
            if (G.BoatTeasePointsContainer.TryGetFreePoint(out _point))
            {
                // BunnyTargetMovement reads and clears this position on its Enter, so it must be
                // set before the transition.
                _machine.Data.TargetPosition = _point.transform.position;
                _machine.Data.TeasePoint = _point;
                _machine.EnterIn<BunnyTargetMovement>();
            }
            else
            {
                _machine.EnterIn<BunnyIdle>();
            }
        }
    }
}
