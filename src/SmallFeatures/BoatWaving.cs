/*
 * Rocks the boat without end using one DOTween sequence. It tilts to the upper X and Z limits,
 * then to the lower ones, each over duration seconds, with yaw held at -90 degrees. Yoyo looping
 * plays the sequence back and forth, and SetLink kills it with the game object.
 */
using DG.Tweening;
using UnityEngine;

namespace DorraVan._Source.SmallFeatures
{
    public class BoatWaving : MonoBehaviour
    {
        [SerializeField] private Vector2 rotationLimitX = new Vector2(-2, 2);
        [SerializeField] private Vector2 rotationLimitZ;
        [SerializeField] private float duration = 1f;

        private void Start()
        {
            DOTween.Sequence()
                .Append(
                transform.DORotate(new Vector3(rotationLimitX.y, -90f, rotationLimitZ.y), duration)
                    .SetEase(Ease.InOutSine))
                .Append(
                transform.DORotate(new Vector3(rotationLimitX.x, -90f, rotationLimitZ.x), duration)
                    .SetEase(Ease.InOutSine))
                .SetLoops(-1, LoopType.Yoyo)
                .Play()
                .SetLink(gameObject);
        }
    }
}
