/*
 * Slows a music source to a halt when the game pauses and brings it back up when play resumes. It
 * does this by subscribing to the pause system's stream and running the matching effect from
 * AudioSystem's effect collection. Each change cancels the previous effect's token, so only the
 * newest effect drives the pitch.
 */
using DorraVan._Source.AudioSystems.Effects;
using DorraVan._Source.Game;
using Cysharp.Threading.Tasks;
using System.Threading;
using UniRx;
using UnityEngine;

namespace DorraVan._Source.AudioSystems
{
    public class MusicEffect : MonoBehaviour
    {
        [SerializeField] private AudioSource audioSource;

        private CancellationTokenSource _tokenSource;
        
        private void Start()
        {
            // AddTo ties the subscription to this component, so it is disposed when the component
            // is destroyed.
            G.PauseSystem.OnPaused.Subscribe(OnPauseChange).AddTo(this);
        }

        private async UniTask AsyncAffect(AudioEffect effect, CancellationToken ct)
        {
            await effect.AsyncAffect(audioSource, ct);
        }        
        
        private void OnPauseChange(bool isPaused)
        {
            // Cancelling first stops a slow-down that is still running from fighting the new
            // speed-up over the pitch, and the reverse.
            _tokenSource?.Cancel();
            _tokenSource = new CancellationTokenSource();
            AudioEffect effect = null;
            if (isPaused)
            {
                effect = G.AudioSystem.AudioEffectsCollection.GetBy<AudioSlowedEffect>();
            }
            else
            {
                effect = G.AudioSystem.AudioEffectsCollection.GetBy<AudioSpeedUpEffect>();
            }

            AsyncAffect(effect, _tokenSource.Token).Forget();
        }
    }
}
