/*
 * Ends a game by activating the win or lose panel and fading it in on unscaled time. For the win
 * panel, once the fade finishes it fills in the record text from G.Record. On a new record it also
 * plays a pop, shake and settle animation, then an endless gentle pulse. The public entry points
 * start the async show and return without waiting for it.
 */
using Cysharp.Threading.Tasks;
using DG.Tweening;
using DorraVan._Source.Game;
using TMPro;
using UnityEngine;

namespace DorraVan._Source.UserInterface.GamesOver
{
    public class GameOver : MonoBehaviour
    {
        [SerializeField] private CanvasGroup winPanel;
        [SerializeField] private TMP_Text recordText;
        [SerializeField] private CanvasGroup losePanel;
        [SerializeField] private float fadeDuration = 1.5f;

        private void Awake()
        {
            G.GameOver = this;
        }

        private async UniTask Showing(CanvasGroup panel)
        {
            panel.gameObject.SetActive(true);
            // The fade goes from the panel's current alpha to 1, and the record text is written
            // only after this completes.
            await panel.DOFade(1, fadeDuration).SetUpdate(true).Play().AsyncWaitForCompletion();

            if (panel == winPanel)
            {
                if (G.Record.IsNewRecord())
                {
                    AnimateNewRecord(recordText);
                    recordText.text = "Новый рекорд: " + G.Record.GetLastRecord();
                }
                else
                {
                    recordText.text = "Рекорд: " + G.Record.GetLastRecord();
                }
            }
        }

        private void AnimateNewRecord(TMP_Text text)
        {
            // Passing true completes running tweens on the text transform before killing them, so
            // a repeated call starts from a clean state before scale is zeroed.
            text.transform.DOKill(true);
            text.alpha = 0f;
            text.transform.localScale = Vector3.zero;

            // Timeline: a 0.15s fade-in runs alongside a 0.3s overshooting growth to 1.25,
            // followed by a 0.4s shake and a 0.2s settle back to 1.
            var sequence = DOTween.Sequence()
                .Append(text.DOFade(1f, 0.15f).SetUpdate(true))
                .Join(text.transform.DOScale(1.25f, 0.3f)
                    .SetEase(Ease.OutBack)
                    .SetUpdate(true))
                .Append(text.transform.DOShakeScale(0.4f, 0.3f, 10, 45).SetUpdate(true))
                .Append(text.transform.DOScale(1f, 0.2f)
                    .SetEase(Ease.OutQuad)
                    .SetUpdate(true))
                .OnComplete(() =>
                {
                    // The yoyo loop scales 1 to 1.05 and back, one full cycle every 1.6 seconds,
                    // and never stops on its own.
                    text.transform
                        .DOScale(1.05f, 0.8f)
                        .SetEase(Ease.InOutSine)
                        .SetLoops(-1, LoopType.Yoyo)
                        .SetUpdate(true)
                        .Play();
                })
                .SetLink(gameObject)
                .SetUpdate(true);

            sequence.Play();
        }


        public void ShowLosePanel()
        {
            Showing(losePanel).Forget();
        }

        public void ShowWinPanel()
        {
            Showing(winPanel).Forget();
        }
    }
}
