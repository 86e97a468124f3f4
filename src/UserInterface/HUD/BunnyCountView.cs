/*
 * Keeps the HUD bunny label in step with G.BunnyCounter, showing, for example, "x 3". AddTo ties
 * the subscription to this component's lifetime.
 */
using System;
using DorraVan._Source.Game;
using TMPro;
using UniRx;
using UnityEngine;

namespace DorraVan._Source.UserInterface.HUD
{
    public class BunnyCountView : UiInformation
    {
        [SerializeField] private TMP_Text bunnyCountText;
        
        public override void Setup()
        {
            G.BunnyCounter.OnCountChanged
                .Subscribe(OnBunnyCountChanged)
                .AddTo(this);
        }

        private void OnBunnyCountChanged(int newValue)
        {
            bunnyCountText.text = "x " + newValue;
        }
    }
}
