/*
 * Keeps one inspector-configured instance per effect type and, after Awake, returns it by its
 * exact runtime type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DorraVan._Source.AudioSystems
{
    public class AudioEffectsCollection : MonoBehaviour
    {
        [SubclassSelector]
        [SerializeReference] 
        private List<AudioEffect> audioEffects;

        private Dictionary<Type, AudioEffect> _audioEffects;

        private void Awake()
        {
            // Two list entries of the same type make ToDictionary throw.
            _audioEffects = audioEffects.ToDictionary(x => x.GetType(), x => x);
        }

        public AudioEffect GetBy<T>() where T : AudioEffect
        {
            // A type that is not in the list throws KeyNotFoundException.
            return _audioEffects[typeof(T)];
        }
    }
}
