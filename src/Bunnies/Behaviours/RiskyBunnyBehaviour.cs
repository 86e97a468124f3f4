/*
 * Base for bunny behaviours with an alarm. While active, it enables the interaction collider and
 * shows an alarm indicator spawned at Top. Exit or a forced cancel turns the collider off and
 * releases the indicator to the factory.
 */
using DorraVan._Source.Game;
using DorraVan._Source.UserInterface;

namespace DorraVan._Source.Bunnies.Behaviours
{
    [System.Serializable]
    public abstract class RiskyBunnyBehaviour : BunnyBehaviour
    {
        [field: UnityEngine.SerializeField] public UnityEngine.Transform Top { get; private set; }
        protected Indicator _topAlarmIndicator;
        [field: UnityEngine.SerializeField] public UnityEngine.Collider InteractiveWrap { get; private set; }

        public override void ForceCancel()
        {
            base.ForceCancel();
            InteractiveWrap.enabled = false;
            // A forced cancel releases the indicator just as a normal exit does.
            G.WorldUI.AlarmIndicatorFactory.Release(_topAlarmIndicator);
        }

        public override void Enter()
        {
            InteractiveWrap.enabled = true;
            // Each Enter overwrites the stored indicator, so a subclass must call this base Enter
            // to get the collider and indicator.
            _topAlarmIndicator = G.WorldUI.AlarmIndicatorFactory.Spawn(Top.position, G.WorldUI.AlarmIndicatorFactory.EInteraction);
        }

        public override void Exit()
        {
            InteractiveWrap.enabled = false;
            G.WorldUI.AlarmIndicatorFactory.Release(_topAlarmIndicator);
        }
    }
}
