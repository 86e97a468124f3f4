/*
 * Idle state: plays a random idle animation, enables the nav agent, and starts a wait that is
 * given a randomly chosen non-idle behaviour to move to next.
 */
using Cysharp.Threading.Tasks;
using System;
using System.Threading;
using UnityEngine;
using UnityEngine.AI;

namespace DorraVan._Source.Bunnies.Behaviours
{
    [Serializable]
    public class BunnyIdle : BunnyBehaviour
    {
        [SerializeField] private Vector2 timeToNextStep;
        [SerializeField] private NavMeshAgent agent;

        public BunnyIdle()
        {
            CanBeRandomlySelected = false;
        }

        public override void Enter()
        {
            Animations.RandomIdle();
            agent.enabled = true;
            // Replacing the token cancels a wait left from an earlier Enter, so only one next
            // behaviour is pending.
            _cts?.Cancel();
            _cts = new CancellationTokenSource();
            WaitAsync(_cts.Token, GetRandomBehaviour()).Forget();
        }

        private Type GetRandomBehaviour()
        {
            // The integer Random.Range excludes its upper bound, so the index lies in 0..Count-1;
            // an empty list throws.
            return _machine.BehavioursWithoutIdle[UnityEngine.Random.Range(0, _machine.BehavioursWithoutIdle.Count)];
        }

        public override void Exit()
        {
            Animations.ResetIdle();
        }
    }
}
