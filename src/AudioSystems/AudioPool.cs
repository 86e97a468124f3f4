/*
 * Keeps a fixed set of copies of one audio source. The constructor instantiates capacity copies
 * into a free queue, and GetFree moves one to a busy list. GetPlaying finds a busy copy that is
 * still playing, and Return moves a copy back. The pool never grows, so when every copy is busy
 * GetFree returns null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DorraVan._Source.AudioSystems
{
    public class AudioPool
    {
        private int _capacity;
        private AudioSource _example;
        private Queue<AudioSource> _queue = new();
        private List<AudioSource> _busy = new();

        public AudioPool(AudioSource example, int capacity)
        {
            _example = example;
            _capacity = capacity;
            for (int i = 0; i < _capacity; i++)
            {
                // Instantiating a component clones its whole GameObject, so each copy is a
                // separate scene object with the same settings.
                var instance = Object.Instantiate(_example);
                _queue.Enqueue(instance);
            }
        }

        public AudioSource GetFree()
        {
            if (_queue.Count > 0)
            {
                var audio = _queue.Dequeue();
                _busy.Add(audio);
                return audio;
            }

            // Callers use ?. on this result, so an exhausted pool simply plays nothing.
            return null;
        }

        /// <summary>
        /// A copy handed out by GetFree that is still playing, or null.
        /// </summary>
        public AudioSource GetPlaying()
        {
            return _busy.Find(x => x.isPlaying);
        }

        public void Return(AudioSource audio)
        {
            _busy.Remove(audio);
            _queue.Enqueue(audio);
        }
    }
}
