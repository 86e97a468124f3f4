/*
 * Holds two inspector-assigned indicator prefabs, spawns copies of them at world positions and
 * removes them through their own disappear animation.
 */
using System;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace DorraVan._Source.UserInterface.BunniesIndicators
{
    [Serializable]
    public class IndicatorFactory
    {
        [field: SerializeField] public Indicator EInteraction { get; private set; }
        [field: SerializeField] public Indicator SpaceInteraction { get; private set; }
        
        public Indicator Spawn(Vector3 position, Indicator indicator)
        {
            // Instantiating enables the copy, so Indicator.OnEnable immediately turns it toward
            // the main camera and starts its appear animation.
            return UnityEngine.Object.Instantiate(indicator, position, Quaternion.identity);
        }

        public void Release(Indicator indicator)
        {
            indicator.DisappearAndDestroy();
        }
    }
}
