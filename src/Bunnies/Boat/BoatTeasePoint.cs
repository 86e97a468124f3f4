/*
 * Marks one boat spot as taken or free through a flag that Busy and Free flip.
 */
using UnityEngine;

namespace DorraVan._Source.Bunnies.Boat
{
    public class BoatTeasePoint : MonoBehaviour
    {
        public bool IsBusy { get; private set; } = false;

        public void Busy()
        { IsBusy = true; }

        public void Free()
        { IsBusy = false; }
    }
}
