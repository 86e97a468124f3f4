/*
 * Fades a full-screen CanvasGroup to cover and uncover the view. Blink splits its duration into a
 * fade from covered to clear and a fade back to covered. Close and Open each run one half-duration
 * fade that callers can await. Awake registers the instance in G so other code can reach it.
 */
using Cysharp.Threading.Tasks;
using DG.Tweening;
using DorraVan._Source.Game;
using UnityEngine;

namespace DorraVan._Source.UserInterface
{
   public class BlinkingScreen : MonoBehaviour
   {
      [SerializeField] private CanvasGroup canvasGroup;
      [SerializeField] private float blinkDuration;

      private void Awake()
      {
         G.BlinkingScreen = this;
      }

      public void Blink(float duration)
      {
         var sequence = DOTween.Sequence();

         sequence.Append(canvasGroup.DOFade(0f, duration / 2)
            .From(1f, true).SetUpdate(false));

         sequence.Append(canvasGroup.DOFade(1f, duration / 2)
            .From(0f, true).SetUpdate(false));

         sequence.SetUpdate(false).Play();
      }

      public void Blink()
      {
         Blink(blinkDuration);
      }

      public async UniTask Close()
      {
         // SetUpdate(true) runs this fade on unscaled time, so it finishes even while
         // Time.timeScale is zero; Blink uses scaled time and stalls while paused.
         await canvasGroup.DOFade(1f, blinkDuration / 2)
            .From(0f, true).SetUpdate(true).Play().AsyncWaitForCompletion();
      }

      public async UniTask Open()
      {
         await canvasGroup.DOFade(0f, blinkDuration / 2)
            .From(1f, true).SetUpdate(true).Play().AsyncWaitForCompletion();
      }
   }
}
