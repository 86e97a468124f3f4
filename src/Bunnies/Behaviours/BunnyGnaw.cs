/*
 * A risky bunny behaviour in which the bunny gnaws the boat. Entering starts the gnaw animation, a
 * gnawing sound from the pool and a timer of random length within Duration. If the timer ends
 * before exit, the boat takes damage at rootTransform and the machine moves to wandering. Exit
 * cancels the timer, stops a gnawing copy and returns to the idle animation.
 */
using DorraVan._Source.Game;
using System;
using System.Threading;
using Cysharp.Threading.Tasks;
using DorraVan._Source.Scripts;
using UnityEngine;

namespace DorraVan._Source.Bunnies.Behaviours
{
    [Serializable]
    public class BunnyGnaw : RiskyBunnyBehaviour
    {
        [SerializeField] private Transform rootTransform;

        private DorraVan._Source.Scripts.Boat _boat;

        public BunnyGnaw()
        {
            CanBeRandomlySelected = true;
        }

        public override void Setup(BunnyBehaviourMachine machine)
        {
            base.Setup(machine);
            _boat = UnityEngine.Object.FindAnyObjectByType<DorraVan._Source.Scripts.Boat>();
        }

        private async UniTask WaitForHole(CancellationToken token)
        {
            // The delay does not take the token, so it always runs its full length, and the check
            // below keeps an exited gnaw from doing damage.
            await UniTask.Delay(TimeSpan.FromSeconds(UnityEngine.Random.Range(Duration.x, Duration.y)));
            if (token.IsCancellationRequested == false)
            {
                _boat.TakeDamage(rootTransform.position);
                _machine.EnterIn<BunnyWander>();
            }
        }

        public override void Enter()
        {
            // Cancelling a previous token keeps an earlier timer from damaging the boat after a
            // re-entry.
            _cts?.Cancel();
            _cts = new CancellationTokenSource();
            NeedForceExit = true;
            Animations.PlayGnaw();
            base.Enter();
            WaitForHole(_cts.Token).Forget();
            G.AudioSystem.Play(G.AudioSystem.AudioCollection.RabbitGnawing);
        }

        public override void Exit()
        {
            // The timer task keeps waiting, but its cancelled token makes it skip the damage.
            _cts?.Cancel();
            NeedForceExit = false;
            Animations.PlayIdle();
            G.AudioSystem.Stop(G.AudioSystem.AudioCollection.RabbitGnawing);
            base.Exit();
        }
    }
}
