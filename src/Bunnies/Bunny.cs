/*
 * Moves a bunny between two modes: in the river its NavMeshAgent is off and the behaviour machine
 * runs BunnyStruggle, and on the boat the agent is on and the machine restarts at
 * BunnyBehaviourEntryPoint. Every bunny starts in the river mode. Pause events from G.PauseSystem
 * halt the agent only in boat mode.
 */
using DorraVan._Source.Bunnies.Behaviours;
using DorraVan._Source.Game;
using System;
using UniRx;
using UnityEngine;
using UnityEngine.AI;

namespace DorraVan._Source.Bunnies
{
    public class Bunny : MonoBehaviour
    {
        private NavMeshAgent _agent;

        public bool _isOnBoat;

        [field: SerializeField] public BunnyBehaviourMachine Machine { get; private set; }

        private void Awake()
        {
            _agent = GetComponent<NavMeshAgent>();
            // Integer Random.Range excludes its upper bound, so priorities fall in 0–99, which
            // spreads out how agents yield to each other.
            _agent.avoidancePriority = UnityEngine.Random.Range(0, 100);
            Machine.Setup();

            OnRiver();
        }

        private void OnEnable()
        {
            G.PauseSystem.OnPaused
                .Subscribe(Paused)
                .AddTo(this);
        }

        private void Paused(bool paused)
        {
            // Only boat mode touches isStopped, because in the river the agent is disabled and
            // isStopped applies to an active agent.
            if (_isOnBoat)
            _agent.isStopped = paused;
        }

        private void OnDestroy()
        {
            Machine.Dispose();
        }

        public void OnBoat()
        {
            _agent.enabled = true;
            _isOnBoat = true;

            Machine.EnterIn<BunnyBehaviourEntryPoint>();
        }

        public void OnRiver()
        {
            _agent.enabled = false;
            _isOnBoat = false;

            Machine.EnterIn<BunnyStruggle>();
        }
    }
}
