/*
 * Added to a bunny in the water. It slides the bunny along world -Z every frame and, after
 * lifeTime seconds, moves the bunny's machine to BunnyEndPoint so the bunny is released.
 */
using Cysharp.Threading.Tasks;
using DorraVan._Source.Bunnies.Behaviours;
using UnityEngine;
using System.Threading;
using System;

namespace DorraVan._Source.Bunnies.BunniesObjectsSystem
{
    public class Floating : MonoBehaviour
    {
        [SerializeField]
        private float speed = 3.5f;
        [SerializeField]
        private float lifeTime = 8f;

        private CancellationTokenSource _cts;
        private Bunny _bunny;

        private async UniTask WaitForDead(CancellationToken token)
        {
            await UniTask.Delay(TimeSpan.FromSeconds(lifeTime), cancellationToken: token);
            if (!token.IsCancellationRequested)
                _bunny.Machine.EnterIn<BunnyEndPoint>();
        }

        private void Awake()
        {
            _bunny = GetComponent<Bunny>();

            _cts = new();
            WaitForDead(_cts.Token).Forget();
        }

        /// <summary>
        /// When FishingNet destroys this component on a catch, the timer is cancelled here, so a
        /// rescued bunny is not ended.
        /// </summary>
        private void OnDestroy()
        { _cts.Cancel(); }

        /// <summary>
        /// Movement scales with frame time: at speed 3.5, the bunny drifts 28 units over the
        /// default 8-second life.
        /// </summary>
        private void Move()
        { transform.position += Vector3.back * speed * Time.deltaTime; }

        private void Update()
        { Move(); }
    }
}
