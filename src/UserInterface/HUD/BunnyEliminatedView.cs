/*
 * Shows eliminated bunnies against the allowed total, so 2 of 5 reads "2/5". It updates on each
 * OnBunnyEliminated event from G.GameSessionResult.
 */
using DorraVan._Source.Game;
using TMPro;
using UnityEngine;

namespace DorraVan._Source.UserInterface.HUD
{
    public class BunnyEliminatedView : UiInformation
    {
        [SerializeField] private TMP_Text bunnyCountText;
        
        public override void Setup()
        {
            G.GameSessionResult.OnBunnyEliminated += OnEliminatedBunnyValueChanged;
        }

        private void OnEliminatedBunnyValueChanged(int value)
        {
            bunnyCountText.text = value + "/" + G.GameSessionResult.BunnyCanDropped;
        }
    }
}
