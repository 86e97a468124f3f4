/*
 * Shows how much water the boat has taken on. Setup finds the scene's Boat and subscribes to its
 * health stream. Each change rewrites a percentage label that counts the missing share of health
 * as water.
 */
using DorraVan._Source.Game;
using DorraVan._Source.Scripts;
using TMPro;
using UniRx;
using UnityEngine;

namespace DorraVan._Source.UserInterface.HUD
{
    public class WaterLevel : UiInformation
    {
        [SerializeField] private TMP_Text waterLevelText;
        private Boat _boat;

        public override void Setup()
        {
            // Setup needs a Boat already present in the scene, otherwise the subscription below
            // fails on null.
            _boat = FindAnyObjectByType<Boat>();

            _boat.OnBoatHealthPointsChanged
                .Subscribe(OnWaterLevelChanged)
                .AddTo(this);
        }
        
        private void OnWaterLevelChanged(float value)
        {
            // Health 1 shows 0% and 0.25 shows 75%; rounded to the nearest whole percent, so 0.8
            // shows 20% and 0.333 shows 67%.
            var percent = Mathf.RoundToInt((1f - value) * 100f);
            waterLevelText.text = $"{percent}%";
        }
    }
}
