/*
 * Pool of boat tease points, registered globally in Awake, that lends them out in first-in,
 * first-out order.
 */
using System.Collections.Generic;
using UnityEngine;
using DorraVan._Source.Game;

namespace DorraVan._Source.Bunnies.Boat
{
    public class BoatTeasePointsContainer : MonoBehaviour
    {
        [SerializeField]
        private BoatTeasePoint[] points;

        private Queue<BoatTeasePoint> _free;

        private void Awake()
        {
            G.BoatTeasePointsContainer = this;
            _free = new(points);
        }

        public bool TryGetFreePoint(out BoatTeasePoint point)
        {
            Debug.Log("Trying to get free point");
            // An empty pool returns false with a null point.
            if (_free.Count == 0)
            {
                point = null;
                return false;
            }

            Debug.Log("Get Free point");
            point = _free.Dequeue();
            return true;
        }

        public void ReleasePoint(BoatTeasePoint point)
        {
            Debug.Log("Releasing point");
            // There is no duplicate check, so each call adds one entry; a point must be released
            // once per take.
            _free.Enqueue(point);
        }
    }
}
