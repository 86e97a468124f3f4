/*
 * Base for world-space indicators: each enable turns to face the main camera, if there is one, and
 * starts the subclass appear animation. Destruction kills tweens targeting the transform.
 */
using DG.Tweening;
using UnityEngine;

namespace DorraVan._Source.UserInterface
{
   public abstract class Indicator : MonoBehaviour
   {
      private void OnEnable()
      {
         if (Camera.main != null)
            transform.LookAt(Camera.main.transform);

         PlayAppear();
      }

      private void OnDestroy()
      {
         DOTween.Kill(transform);
      }

      protected abstract void PlayAppear();
      protected abstract void PlayIdle();

      public abstract void DisappearAndDestroy();
   }
}
