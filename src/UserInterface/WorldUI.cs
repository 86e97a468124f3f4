/*
 * Registers itself in G on Awake and exposes two inspector-set indicator factories, one for alarms
 * and one for interactions.
 */
using DG.Tweening;
using DorraVan._Source.Game;
using DorraVan._Source.UserInterface.BunniesIndicators;
using UnityEngine;

namespace DorraVan._Source.UserInterface
{
   public class WorldUI : MonoBehaviour
   {
      public IndicatorFactory AlarmIndicatorFactory; 
      public IndicatorFactory InteractionIndicatorFactory; 

      private void Awake()
      {
         G.WorldUI = this;
      }
   }
}
