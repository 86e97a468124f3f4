/*
 * Struggle state: plays the floundering animation and bobs the model endlessly between
 * heightLimit.y and heightLimit.x, each leg taking half of duration. Exit resets the model's local
 * position and kills the loop.
 */
using DG.Tweening;
using System;
using UnityEngine;

namespace DorraVan._Source.Bunnies.Behaviours
{
    [Serializable]
    public class BunnyStruggle : BunnyBehaviour
    {
        [SerializeField] private Transform model;
        [SerializeField] private Vector2 heightLimit;
        [SerializeField] private float duration;

        private Sequence _sequence;

        public BunnyStruggle()
        {
            CanBeRandomlySelected = false;
            NeedForceExit = true;
        }

        public override void Enter()
        {
            Animations.PlayFloundering();
            _sequence = DOTween.Sequence();
            _sequence
                .Append(model.DOLocalMoveY(heightLimit.y, duration / 2).SetEase(Ease.OutQuad))
                .Append(model.DOLocalMoveY(heightLimit.x, duration / 2).SetEase(Ease.InQuad))
                .SetLoops(-1, LoopType.Yoyo)
                .Play();
        }

        public override void Exit()
        {
            // Killing without completing leaves the model where it stopped, so the reset puts it
            // back at its origin.
            model.transform.localPosition = Vector3.zero;
            _sequence.Kill(false);
            Animations.PlayIdle();
        }
    }
}
