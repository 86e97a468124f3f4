/*
 * Behaviour that plays the Why animation, arms a timer toward BunnyDead, then runs the base Enter.
 * Its Exit returns the tease point to the shared pool.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;
using DorraVan._Source.Game;

namespace DorraVan._Source.Bunnies.Behaviours
{
    [System.Serializable]
    public class BunnyFall : RiskyBunnyBehaviour
    {
        public BunnyFall()
        { CanBeRandomlySelected = false; }

        public override void Enter()
        {
            Animations.PlayWhy();
            
            _cts?.Cancel();
            _cts = new();
            WaitAsync(_cts.Token, typeof(BunnyDead)).Forget();
            
            base.Enter();
        }
        
        public override void Exit()
        {
            // Data.TeasePoint is left set, so BunnyDead can still read the point's facing.
            G.BoatTeasePointsContainer.ReleasePoint(_machine.Data.TeasePoint);
            base.Exit();
        }
    }
}
