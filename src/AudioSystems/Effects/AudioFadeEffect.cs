/*
 * Tweens a source's volume to FadeIn over Duration and checks each frame until the tween ends or
 * the token is cancelled. It then kills the tween and restores the starting volume.
 */
using Cysharp.Threading.Tasks;
using DG.Tweening;
using System.Threading;
using UnityEngine;

namespace DorraVan._Source.AudioSystems.Effects
{
    [System.Serializable]
    public class AudioFadeEffect : AudioEffect
    {
        public float Duration = 0.5f;
        public float FadeIn;
        public Ease FadeInEase = Ease.Linear;

        public override async UniTask AsyncAffect(AudioSource source, CancellationToken token)
        {
            var baseFadeValue = source.volume;
            var tween = source.DOFade(FadeIn, Duration)
                .SetEase(FadeInEase).Play();

            while (!token.IsCancellationRequested && tween.IsPlaying())
                await UniTask.Yield();

            tween?.Kill();
            // Example: starting at 0.8 and fading to 0, the volume returns to 0.8 at the end, so
            // the next play is not silent.
            source.volume = baseFadeValue;
        }
    }
}
