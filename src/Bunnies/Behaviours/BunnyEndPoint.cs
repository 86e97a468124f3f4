/*
 * Terminal behaviour with no timer; entering it makes LifeCycleSystem release and destroy the
 * bunny.
 */
namespace DorraVan._Source.Bunnies.Behaviours
{
    [System.Serializable]
    public class BunnyEndPoint : BunnyBehaviour
    {
        public BunnyEndPoint()
        { CanBeRandomlySelected = false; }

        public override void Enter()
        { }
    }
}
