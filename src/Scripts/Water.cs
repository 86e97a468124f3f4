using DG.Tweening;
using UnityEngine;

namespace DorraVan._Source
{
    /// <summary>
    /// Water in the boat: each flood raises it one step and each pump lowers it one step, never
    /// below where it started. Its transform's Y is the surface.
    /// </summary>
    public class Water : MonoBehaviour
    {
        [SerializeField] private float step = 0.1f;
        [SerializeField] private float duration = 0.5f;

        private float _emptyLevel;
        private float _level;

        private void Awake()
        {
            _emptyLevel = _level = transform.localPosition.y;
        }

        public void RaiseWaterLevel()
        {
            MoveTo(_level + step);
        }

        public void LowerWaterLevel()
        {
            MoveTo(Mathf.Max(_emptyLevel, _level - step));
        }

        private void MoveTo(float level)
        {
            _level = level;
            transform.DOKill();
            transform.DOLocalMoveY(level, duration).Play();
        }
    }
}
