/*
 * Routes playback of scene audio sources, optionally through an AudioEffect, and keeps one
 * cancellation source per audio source. Starting a new effect, a Play or a Stop cancels any effect
 * still running on that source. Setup must run before any other call: it finds the sound and
 * effect collections, launches player steps and builds a five-copy pool for RabbitGnawing. For
 * that pooled key, Play starts a free copy, and Stop, StopWithEffect and PauseWithEffect act on a
 * copy that is playing.
 */
using DG.Tweening;
using DorraVan._Source.AudioSystems.Effects;
using DorraVan._Source.Game;
using System.Collections.Generic;
using System.Threading;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace DorraVan._Source.AudioSystems
{
    public class AudioSystem
    {
        public AudioCollection AudioCollection { get; private set; }
        public AudioEffectsCollection AudioEffectsCollection { get; private set; }

        /// <summary>
        /// Maps a source to the token of the effect last started on it; ImplementEffect overwrites
        /// the entry and the stop methods remove it.
        /// </summary>
        private Dictionary<AudioSource, CancellationTokenSource> _audioSources =
            new Dictionary<AudioSource, CancellationTokenSource>();

        private Dictionary<AudioSource, AudioPool> _audioPools = new();

        public void Setup()
        {
            AudioCollection = Object.FindAnyObjectByType<AudioCollection>();
            AudioEffectsCollection = Object.FindAnyObjectByType<AudioEffectsCollection>();
            Object.FindAnyObjectByType<PlayerSteps>().Launch();
            _audioPools.Add(AudioCollection.RabbitGnawing, new AudioPool(AudioCollection.RabbitGnawing, 5));
        }

        public void Pause(AudioSource source)
        {
            source.Pause();
        }
        
        public void Play(AudioSource source)
        {
            // A pooled key never plays itself: a free copy plays, and when all five are busy
            // GetFree gives null and nothing plays.
            if (_audioPools.ContainsKey(source))
            {
                _audioPools[source].GetFree()?.Play();
                return;
            }

            // A replay cancels a running stop fade, so the fade does not stop the sound after it.
            if (_audioSources.TryGetValue(source, out var cts))
                cts.Cancel();
            source.Play();
        }

        public void Play(AudioSource source, AudioEffect fx)
        {
            if (_audioPools.ContainsKey(source))
            {
                _audioPools[source].GetFree()?.Play();
                return;
            }

            source.Play();


            ImplementEffect(source, fx);
        }

        public void ImplementEffect(AudioSource source, AudioEffect fx)
        {
            // Kills tweens targeting this source without completing them, so a fade or pitch tween
            // from an earlier effect halts where it is instead of jumping to its end value.
            DOTween.Kill(source, false);

            if (_audioSources.TryGetValue(source, out var previousSource))
            {
                previousSource.Cancel();
            }

            var tokenSource = new CancellationTokenSource();
            _audioSources[source] = tokenSource;

            // The task is not awaited, and the entry stays in the map after the effect ends until
            // a stop or a newer effect replaces it.
            fx.AsyncAffect(source, tokenSource.Token);
        }

        /// <summary>
        /// A pooled key stands for one of its playing copies; the template itself never plays.
        /// </summary>
        private AudioSource Resolve(AudioSource source, out AudioPool pool)
        {
            pool = null;
            // Example: with copies A (finished) and B (playing) in the busy list, the key resolves
            // to B; with none playing it resolves to null and callers return early.
            return source != null && _audioPools.TryGetValue(source, out pool) ? pool.GetPlaying() : source;
        }

        public void Stop(AudioSource source)
        {
            // For a pooled key this stops a playing copy and puts that copy back into the pool.
            source = Resolve(source, out AudioPool pool);
            if (source == null)
                return;
            source.Stop();
            if (_audioSources.TryGetValue(source, out var cts))
            {
                cts?.Cancel();
                _audioSources.Remove(source);
            }

            pool?.Return(source);
        }

        public async UniTask StopWithEffect(AudioSource source, AudioEffect fx)
        {
            source = Resolve(source, out AudioPool pool);
            if (source == null)
                return;

            if (_audioSources.TryGetValue(source, out var previousSource))
            {
                previousSource.Cancel();
                _audioSources.Remove(source);
            }

            var tokenSource = new CancellationTokenSource();
            _audioSources[source] = tokenSource;

            // While the effect runs, a Play or another effect call on this source cancels the
            // token, and this method then returns without stopping.
            await fx.AsyncAffect(source, tokenSource.Token);
            // A newer call cancelled this one and owns the source and its entry now.
            if (tokenSource.IsCancellationRequested)
                return;
            source.Stop();
            pool?.Return(source);

            _audioSources.Remove(source);
        }

        public async UniTask PauseWithEffect(AudioSource source, AudioEffect fx)
        {
            source = Resolve(source, out AudioPool pool);
            if (source == null)
                return;

            if (_audioSources.TryGetValue(source, out var previousSource))
            {
                previousSource.Cancel();
                _audioSources.Remove(source);
            }

            var tokenSource = new CancellationTokenSource();
            _audioSources[source] = tokenSource;

            await fx.AsyncAffect(source, tokenSource.Token);
            if (tokenSource.IsCancellationRequested)
                return;
            // Follows the same flow as StopWithEffect but ends with Pause; a pooled copy still
            // goes back to the pool while paused.
            source.Pause();
            pool?.Return(source);

            Debug.Log("Removing");
            _audioSources.Remove(source);
        }
    }
}
