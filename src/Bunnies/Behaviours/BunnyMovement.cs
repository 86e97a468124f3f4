/*
 * Base for bunny states that walk to a point. Enter asks the subclass for a destination and falls
 * back to idle if there is none. Otherwise it sends the nav agent there while a jump sequence
 * bounces the model. Once the agent is within stopping distance, it calls the subclass's MoveNext.
 * A fresh token on each Enter cancels the wait started by an earlier Enter.
 */
using Cysharp.Threading.Tasks;
using DG.Tweening;
using System;
using System.Threading;
using UnityEngine;
using UnityEngine.AI;

namespace DorraVan._Source.Bunnies.Behaviours
{
    [Serializable]
    public abstract class BunnyMovement : BunnyBehaviour
    {
        [field: SerializeField] public NavMeshAgent Agent { get; private set; }
        [field: SerializeField] public Transform Model { get; private set; }
        [field: SerializeField] public float JumpForce { get; private set; }
        [field: SerializeField] public float JumpHeight { get; private set; }
        [field: SerializeField] public int JumpCount { get; private set; }

        public override async void Enter()
        {
            Animations.PlayMovement();
            if (TryGetNextPoint(out Vector3 position) == false)
            {
                _machine.EnterIn<BunnyIdle>();
                return;
            }

            _cts?.Cancel();
            _cts = new CancellationTokenSource();
            Agent.isStopped = false;
            Agent.SetDestination(position);
            // At least one jump per metre: with JumpCount 2 and a distance of 4.3, CeilToInt gives
            // 5, so 5 jumps.
            int jumpCount = Mathf.Max(JumpCount, Mathf.CeilToInt(Vector3.Distance(Agent.transform.position, position) / 1f));
            var seq = DOTween.Sequence()
                .Append(Model.DOLocalJump(Model.localPosition, JumpForce, jumpCount,Duration.y)
                    .SetEase(Ease.Linear)
                );
            seq.Play();
            // Cancelling the token ends this wait with a cancellation, so MoveNext does not run
            // for the superseded Enter.
            await UniTask.WaitUntil(() => Agent != null
                                          && Agent.isOnNavMesh
                                          && !Agent.pathPending
                                          && Agent.isStopped == false
                                          && Agent.remainingDistance <= Agent.stoppingDistance,
                PlayerLoopTiming.Update,
                _cts.Token);
            // Completing before killing lands the model at the jump's end position instead of in
            // mid-air.
            seq.Kill(true);
            MoveNext();
        }

        protected abstract bool TryGetNextPoint(out Vector3 position);
        protected abstract void MoveNext();
    }
}
