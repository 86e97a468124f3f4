using System.Collections.Generic;
using UnityEngine;

namespace DorraVan._Source.AudioSystems
{
    public class AudioPool
    {
        private int _capacity;
        private AudioSource _example;
        private Queue<AudioSource> _queue = new();

        public AudioPool(AudioSource example, int capacity)
        {
            _example = example;
            _capacity = capacity;
            for (int i = 0; i < _capacity; i++)
            {
                // Copies are made up front, so the pool never grows beyond its capacity.
                var instance = Object.Instantiate(_example);
                _queue.Enqueue(instance);
            }
        }

        public AudioSource GetFree()
        {
            if (_queue.Count > 0)
            {
                return _queue.Dequeue();
            }

            // Null means all copies are busy; callers must handle it.
            return null;
        }

        public void Return(AudioSource audio)
        {
            // Returned sources are not checked, so a duplicate return puts the same source in
            // twice.
            _queue.Enqueue(audio);
        }
    }
}
