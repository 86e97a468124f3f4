/*
 * Spawn-in behaviour. Enter drops the model from a fixed world height onto its placed position and
 * plays the appearance effect, then hands over to BunnyIdle instead of using the base random
 * timer.
 */
using DG.Tweening;
using Cysharp.Threading.Tasks;
using UnityEngine;
using DorraVan._Source.Game;

namespace DorraVan._Source.Bunnies.Behaviours
{
    [System.Serializable]
    public class BunnyBehaviourEntryPoint : BunnyBehaviour
    {
        [SerializeField]
        private Transform model;
        [SerializeField]
        private float height;
        [SerializeField]
        private float duration;
        [SerializeField]
        private BunnyFX bunnyFX;

        public BunnyBehaviourEntryPoint()
        { CanBeRandomlySelected = false; }

        private async UniTask WaitForSpawn()
        {
            Sequence seq = DOTween.Sequence();
            float y = model.position.y;
            // From(height) snaps the model to world Y = height and tweens it back to its original
            // Y. With height 5 and the model at 0, it falls 5 units over duration.
            seq.Append(model.DOMoveY(y, duration).From(height))
               .Play();

            bunnyFX.Appearance();
            await seq.AsyncWaitForCompletion();
            seq.Kill(true);

            _machine.EnterIn<BunnyIdle>();
        }

        public override async void Enter()
        {
            model.DOKill();

            Animations.PlayIdle();

            await WaitForSpawn();
        }
    }
}
