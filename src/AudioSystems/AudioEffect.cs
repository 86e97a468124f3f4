/*
 * Base for serializable effects that AudioSystem and MusicEffect run on an audio source,
 * cancellable through the token.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace DorraVan._Source.AudioSystems
{
    [System.Serializable]
    public abstract class AudioEffect
    {
        public abstract UniTask AsyncAffect(AudioSource source, CancellationToken token);
    }
}
