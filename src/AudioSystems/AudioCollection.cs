/*
 * Holds the game's sound sources, assigned in the inspector. AudioSystem finds this component at
 * setup, and other code reads its fields to choose which source to play, pause or stop.
 */
using UnityEngine;

namespace DorraVan._Source.AudioSystems
{
    public class AudioCollection : MonoBehaviour
    {
        public AudioSource NetThrown;
        public AudioSource Poof;

        /// <summary>
        /// AudioSystem uses this source only as the template for a pool of five copies, so calls
        /// made with it act on a copy.
        /// </summary>
        public AudioSource RabbitGnawing;

        public AudioSource Repairing;
        public AudioSource RiverFlow;
        public AudioSource SplashOut;
        public AudioSource Step;
        public AudioSource WaterPoor;
        public AudioSource WaterPump;
        public AudioSource WaterRise;

        public AudioSource Ambient;

        public AudioSource PauseOn;
        public AudioSource PauseOff;

        public AudioSource Loss;
        public AudioSource Win;

        public AudioSource Click;
        public AudioSource Hover;
    }
}
