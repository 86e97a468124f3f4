/*
 * Drives a vertical gauge whose arrow slides between two anchored Y limits. Awake caches both end
 * points using the arrow's current X. Move places the arrow by fraction, and Activate shows the
 * bar with the arrow reset to the lower limit.
 */
using UnityEngine;

namespace DorraVan._Source.UserInterface.Catching
{
    public class DistanceBar : MonoBehaviour
    {
        [SerializeField] private Vector2 yPositionLimit;
        [SerializeField] private GameObject bar;
        [SerializeField] private RectTransform arrow;

        private Vector2 _downPosition;
        private Vector2 _upPosition;

        private void Awake()
        {
            _downPosition = new Vector2(arrow.anchoredPosition.x, yPositionLimit.x);
            _upPosition =  new Vector2(arrow.anchoredPosition.x, yPositionLimit.y);
        }

        public void Move(float value)
        {
            // Vector2.Lerp clamps value to 0..1, so with limits (-100, 100) a value of 0.25 puts
            // the arrow at y -50.
            arrow.anchoredPosition = Vector2.Lerp(_downPosition, _upPosition, value);
        }

        public void Activate()
        {
            bar.SetActive(true);
            arrow.anchoredPosition = new Vector2(arrow.anchoredPosition.x, yPositionLimit.x);
        }

        public void Deactivate()
        {
            bar.SetActive(false);
        }
    }
}
