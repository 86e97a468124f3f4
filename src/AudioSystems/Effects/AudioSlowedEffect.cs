/*
 * Winds a source's pitch down to zero over duration, then pauses the source unless the token was
 * cancelled first.
 */
using System;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using UnityEngine;

namespace DorraVan._Source.AudioSystems.Effects
{
    [Serializable]
    public class AudioSlowedEffect : AudioEffect
    {
        [SerializeField] private float duration = 1;

        public override async UniTask AsyncAffect(AudioSource source, System.Threading.CancellationToken token)
        {
            Tween t = source
                .DOPitch(0, duration)
                .SetUpdate(true)
                .SetEase(Ease.Linear)
                .Play();
            // A cancelled effect stops its tween, so the next effect alone sets the pitch.
            token.Register(() => t.Kill());
            while (t.IsActive() && t.IsPlaying() && !token.IsCancellationRequested)
            {
                if (token.IsCancellationRequested)
                    return;
                // Passing the token lets a cancellation end the wait at once instead of on the
                // next loop check.
                await UniTask.Yield(PlayerLoopTiming.Update, token);
            }

            if (token.IsCancellationRequested)
                return;
            // The source pauses at pitch 0 and keeps that pitch until something such as
            // AudioSpeedUpEffect raises it.
            source?.Pause();
        }
    }
}
