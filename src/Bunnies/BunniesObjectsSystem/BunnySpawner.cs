/*
 * After Launch is called, this repeatedly creates a bunny through LifeCycleSystem and places it at
 * a random point around one of the spawn centres. It then waits a random interval taken from
 * spawnRate before the next one. OnDestroy cancels the wait, which ends the loop.
 */
using System;
using System.Threading;
using Cysharp.Threading.Tasks;
using UnityEngine;
using Random = UnityEngine.Random;
using DorraVan._Source.Game;

namespace DorraVan._Source.Bunnies.BunniesObjectsSystem
{
    public class BunnySpawner : MonoBehaviour
    {
        [SerializeField]
        private Vector2 spawnRate;

        [SerializeField]
        private Transform[] spawnCenters;
        [SerializeField]
        private float spawnRadius;

        private CancellationTokenSource _cts;
        private bool _isSpawning = false;

        private void Awake() { G.BunnySpawner = this; }

        private Vector3 GetRandomSpawnPoint()
        {
            // The offset is flattened onto the ground plane and stays within spawnRadius. With
            // radius 2 and centre (10, 0, 5), x falls in 8–12, z falls in 3–7, and y equals the
            // centre's y.
            Vector3 worldPoint = Random.insideUnitSphere * spawnRadius;
            worldPoint.y = 0f;
            worldPoint += spawnCenters[Random.Range(0, spawnCenters.Length)].position;

            return worldPoint;
        }

        private async UniTask SpawnBunnies()
        {
            while (_isSpawning)
            {
                G.LifeCycleSystem.Instance().transform.position = GetRandomSpawnPoint();
                await UniTask.Delay(TimeSpan.FromSeconds(Random.Range(spawnRate.x, spawnRate.y)), cancellationToken: _cts.Token);
            }
        }

        public void Launch()
        {
            _cts = new CancellationTokenSource();
            _isSpawning = true;
            SpawnBunnies();
        }

        private void OnDestroy()
        {
            _cts?.Cancel();
            _cts?.Dispose();
        }
    }
}
