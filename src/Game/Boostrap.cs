/*
 * Starts the game from Start, after scene objects have registered themselves in G during Awake.
 */
using UnityEngine;

namespace DorraVan._Source.Game
{
    public class Boostrap : MonoBehaviour
    {
        public void Start()
        {
            G.Setup();
            G.BunnyBehavioursTutorialStateLink.Launch();
            G.BunnySpawner.Launch();
        }
    }
}
