/*
 * Base for bunny behaviours run by BunnyBehaviourMachine. Each behaviour keeps a reference to the
 * machine. The default Enter starts a randomly timed wait that moves the machine to BunnyIdle,
 * unless the machine cancels it first through ForceCancel.
 */
using System;
using System.Threading;
using Cysharp.Threading.Tasks;
using UnityEngine;
using Random = UnityEngine.Random;

namespace DorraVan._Source.Bunnies.Behaviours
{
    [Serializable]
    public abstract class BunnyBehaviour
    {
        protected BunnyBehaviourMachine _machine;
        protected CancellationTokenSource _cts;

        [field: SerializeField]
        public Vector2 Duration { get; private set; }
        [field: SerializeField]
        public BunnyAnimations Animations { get; private set; }
        [field: SerializeField]
        public bool CanBeRandomlySelected { get; protected set; }
        [field: SerializeField]
        public bool NeedForceExit { get; protected set; }

        protected async UniTask WaitAsync(CancellationToken token, Type state)
        {
            // The wait lasts a random time between Duration.x and Duration.y, with a floor of 0.05
            // s. For example, Duration (0, 0.02) always waits 0.05 s.
            float seconds = Mathf.Max(Random.Range(Duration.x, Duration.y), 0.05f);
            await UniTask.Delay(TimeSpan.FromSeconds(seconds), cancellationToken: token);
            if (!token.IsCancellationRequested)
                _machine.EnterIn(state);
        }

        public virtual void ForceCancel()
        { _cts?.Cancel(); }

        public virtual void Setup(BunnyBehaviourMachine machine)
        { _machine = machine; }

        public virtual void Enter()
        {
            // Cancelling the previous wait means a re-entered behaviour never has two timers
            // racing to switch state.
            _cts?.Cancel();
            _cts = new();
            WaitAsync(_cts.Token, typeof(BunnyIdle)).Forget();
        }

        public virtual void Exit()
        { }
    }
}
