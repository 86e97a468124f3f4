/*
 * Tracks the boat's health as whole points from MaxHp down to 0 and publishes it as a fraction
 * after each change. Holes spawned by TakeDamage call Flood on a timer, and each flood costs one
 * point and raises the water. Pump restores one point and lowers the water. The pump's event and
 * collider are on only while health is below MaxHp, which is checked every frame.
 */
using DorraVan._Source.Game;
using UniRx;
using UnityEngine;

namespace DorraVan._Source.Scripts
{
    public class Boat : MonoBehaviour
    {
        public int MaxHp = 5;

        public Subject<float> OnBoatHealthPointsChanged = new Subject<float>();

        public Water water;

        [SerializeField] private Hole hole;
        [SerializeField] private InteractiveEvent PumpEvent;
        [SerializeField] private SphereCollider PumpCollider;

        private int currentHp;

        private void Start()
        {
            currentHp = MaxHp;
            DisablePump();
        }

        private void Update()
        {
            if (currentHp >= MaxHp)
            {
                DisablePump();
                return;
            }

            EnablePump();
        }

        public void TakeDamage(Vector3 position)
        {
            Hole newHole = Instantiate(hole, position, Quaternion.identity);
            newHole.Setup(this);
        }

        [ContextMenu("Затопить лодку")]
        public void Flood()
        {
            if (currentHp > 0)
            {
                G.AudioSystem.Play(G.AudioSystem.AudioCollection.WaterRise);
                currentHp--;
                water.RaiseWaterLevel();
                // The cast gives a fraction: with MaxHp 5 and currentHp 4 it publishes 0.8.
                // GameSessionResult treats 0 as a loss.
                OnBoatHealthPointsChanged.OnNext((float)currentHp / MaxHp);
                Debug.Log("Вы подтопили лодку. Текущее количество хп: " + currentHp);
            }
            else
            {
                // At 0 points, flooding no longer changes health or publishes anything.
                Die();
            }
        }

        [ContextMenu("Откачать лодку")]
        public void Pump()
        {
            G.AudioSystem.Play(G.AudioSystem.AudioCollection.WaterPump);
            // Clamped, so pumping at full health stays at MaxHp yet still plays the sound,
            // publishes and lowers the water.
            currentHp = Mathf.Clamp(currentHp + 1, 0, MaxHp);
            OnBoatHealthPointsChanged.OnNext((float)currentHp / MaxHp);
            water.LowerWaterLevel();
            Debug.Log("Вы откачали лодку. Текущее количество хп: " + currentHp);
        }

        private void Die()
        {
            Debug.Log("Вы умерли");
        }

        private void EnablePump()
        {
            PumpEvent.enabled = true;
            PumpCollider.enabled = true;
        }

        private void DisablePump()
        {
            PumpEvent.enabled = false;
            PumpCollider.enabled = false;
        }
    }
}
