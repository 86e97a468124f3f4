/*
 * Falling-overboard behaviour. Enter takes the bunny off the boat and tweens it into the water
 * along a facing direction while the model hops. It then splashes, attaches Floating so the bunny
 * drifts, and moves the machine to BunnyStruggle.
 */
using Cysharp.Threading.Tasks;
using DG.Tweening;
using DorraVan._Source.Bunnies.BunniesObjectsSystem;
using UnityEngine;
using UnityEngine.AI;
using DorraVan._Source.Game;

namespace DorraVan._Source.Bunnies.Behaviours
{
    [System.Serializable]
    public class BunnyDead : BunnyBehaviour
    {
        [SerializeField]
        private NavMeshAgent agent;
        [SerializeField]
        private BunnyFX bunnyFX;

        [SerializeField]
        private float fallDuration = 0.8f;
        [SerializeField]
        private float jumpHeight = 1.2f;
        [SerializeField]
        private float forwardDistance = 1.2f;
        [SerializeField]
        private float underWaterOffset = 0.4f;

        [SerializeField]
        private GameObject model;
        [SerializeField]
        private ParticleSystem splashFX;

        private Water _water;
        private Transform _bunnyTransform;
        private Bunny _bunny;

        public BunnyDead()
        { CanBeRandomlySelected = false; }

        public override void Setup(BunnyBehaviourMachine machine)
        {
            base.Setup(machine);

            // Water and the root transform are looked up only here, so Setup must run before
            // Enter.
            _water = Object.FindAnyObjectByType<Water>();
            _bunnyTransform = agent.transform;
            _bunny = agent.GetComponent<Bunny>();
        }

        private async UniTask FallAndFloat()
        {
            Animations.PlayJump();

            Vector3 fwd;
            // The tease point's facing is used when one is set. The point is then cleared so that
            // later behaviours do not reuse it.
            if (_machine.Data.TeasePoint != null)
                fwd = _machine.Data.TeasePoint.transform.forward;
            else
                fwd = _bunnyTransform.forward;
            _machine.Data.TeasePoint = null;

            Sequence seq = DOTween.Sequence();

            // The root sinks underWaterOffset below the water surface and slides forwardDistance
            // along fwd, while the model rises by jumpHeight. The last Append starts after the
            // whole first group. With fallDuration 0.8, the model rises over 0–0.4 s, the root
            // moves over 0–0.8 s, and the model drops to water level over 0.8–1.2 s.
            seq.Append(_bunnyTransform
                .DOMoveY(_water.transform.position.y - underWaterOffset, fallDuration)
                .SetEase(Ease.InQuad))
               .Join(_bunnyTransform
                .DOMove(_bunnyTransform.position + fwd * forwardDistance, fallDuration)
                .SetEase(Ease.InQuad))
               .Join(model.transform
                .DOMoveY(model.transform.position.y + jumpHeight, fallDuration / 2f)
                .SetEase(Ease.InOutQuad))
               .Append(model.transform
                .DOMoveY(_water.transform.position.y, fallDuration / 2f)
                .SetEase(Ease.InQuad))
               .Play();

            await seq.AsyncWaitForCompletion();

            ParticleSystem p = Object.Instantiate(splashFX, agent.transform.position, Quaternion.identity);
            p.Play();
            Object.Destroy(p.gameObject, 3f);

            G.AudioSystem.Play(G.AudioSystem.AudioCollection.SplashOut);

            Animations.PlayFloundering();
            // Floating makes the bunny drift and ends it after its lifetime, unless the net
            // catches it first.
            agent.gameObject.AddComponent<Floating>();
            _machine.EnterIn<BunnyStruggle>();
        }

        public override async void Enter()
        {
            _bunny._isOnBoat = false;
            // The agent is disabled so it does not pull the transform back onto the NavMesh while
            // the tweens move it.
            agent.enabled = false;
            await FallAndFloat();
        }

        public override void Exit()
        { }
    }
}
