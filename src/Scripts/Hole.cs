/*
 * A leak in the boat. Setup starts an async loop that calls Boat.Flood once every damageRate
 * seconds. Interacting cancels that loop, swaps the pouring sound for the repair sound and
 * destroys the hole. Setup has to run before Interact, because Interact uses the token source that
 * Setup creates.
 */
using Cysharp.Threading.Tasks;
using DorraVan._Source.AudioSystems.Effects;
using DorraVan._Source.Game;
using System;
using System.Threading;
using UnityEngine;

namespace DorraVan._Source.Scripts
{
    public class Hole : MonoBehaviour , IInteractiveObject
    {
        [SerializeField] private float damageRate = 1.5f;

        private CancellationTokenSource _tokenSource;
        private Boat _boat;

        private async UniTask WaitForDamage(CancellationToken token)
        {
            while (_boat.MaxHp > 0)
            {
                // UniTask.Delay follows scaled time by default, so pausing also stalls flooding.
                await UniTask.Delay(TimeSpan.FromSeconds(damageRate), cancellationToken: token);
                _boat.Flood();
            }
        }

        public void Setup(Boat boat)
        {
            _boat = boat;
            _tokenSource = new CancellationTokenSource();

            G.AudioSystem.Play(G.AudioSystem.AudioCollection.WaterPoor);
            WaitForDamage(_tokenSource.Token).Forget();
        }

        public void Interact()
        {
            Debug.Log("Interacting...");
            _tokenSource.Cancel();
            G.AudioSystem.Play(G.AudioSystem.AudioCollection.Repairing);
            G.AudioSystem.StopWithEffect(G.AudioSystem.AudioCollection.WaterPoor, G.AudioSystem.AudioEffectsCollection.GetBy<AudioFadeEffect>()).Forget();
            Destroy(gameObject);
        }  
    }
}
