/*
 * Starts the source and tweens its pitch back to 1 over duration on unscaled time. It finishes
 * when the tween ends or the token is cancelled, and MusicEffect pairs it with AudioSlowedEffect.
 */
using Cysharp.Threading.Tasks;
using DG.Tweening;
using System;
using System.Threading;
using UnityEngine;

namespace DorraVan._Source.AudioSystems.Effects
{
    [Serializable]
    public class AudioSpeedUpEffect : AudioEffect
    {
        [SerializeField] private float duration = 1;

        public override async UniTask AsyncAffect(AudioSource source, CancellationToken token)
        {
            // Playing before the tween makes the pitch ramp audible.
            source.Play();
            Tween t = source
                .DOPitch(1, duration)
                .SetUpdate(true)
                .Play();
            // A cancelled effect stops its tween, so the next effect alone sets the pitch.
            token.Register(() => t.Kill());
            while (t.IsActive() && t.IsPlaying() && !token.IsCancellationRequested)
            {
                if (token.IsCancellationRequested)
                    return;
                await UniTask.Yield(PlayerLoopTiming.Update, token);
            }
        }
    }
}
