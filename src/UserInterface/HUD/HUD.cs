/*
 * Registers itself in G and fans Setup, Show and Hide out to every UiInformation component
 * assigned in the inspector. Setup is what subscribes each component to its game data, so labels
 * stay unchanged until it has run.
 */
using System;
using DorraVan._Source.Game;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;
using Random = UnityEngine.Random;

namespace DorraVan._Source.UserInterface.HUD
{
    public class HUD : MonoBehaviour
    {
        [SerializeField] private UiInformation[] uiComponents;

        private void Awake()
        {
            G.HUD = this;
        }

        public void Setup()
        {
            foreach (var component in uiComponents)
            {
                component.Setup();
            }
        }

        public void Show()
        {
            foreach (var component in uiComponents)
            {
                component.Activate();
            }
        }

        public void Hide()
        {
            foreach (var component in uiComponents)
            {
                component.Deactivate();
            }
        }
    }
}
