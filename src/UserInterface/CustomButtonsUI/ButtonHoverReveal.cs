/*
 * Fades a border group in while the pointer is over the element and out when it leaves, and plays
 * a sound on entry. Each new fade kills the previous one so two fades never fight over alpha.
 * Fades run on unscaled time, so they still work while the game is paused.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

namespace DorraVan._Source.UserInterface.CustomButtonsUI
{
    public class ButtonHoverReveal : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField] private CanvasGroup borderBunnies;
        [SerializeField] private AudioSource hoverSound;
        [SerializeField] private float duration = 0.2f;

        private Tween _currentTween;

        private void Awake()
        {
            borderBunnies.alpha = 0f;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            hoverSound.Play();
            _currentTween?.Kill();
            _currentTween = borderBunnies.DOFade(1f, duration).SetEase(Ease.Linear).SetUpdate(true).Play();
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            _currentTween?.Kill();
            _currentTween = borderBunnies.DOFade(0f, duration).SetEase(Ease.Linear).SetUpdate(true).Play();
        }

        private void OnDisable()
        {
            // Resetting alpha here means a fade cut off by disabling cannot leave the border half
            // visible when the object is enabled again.
            _currentTween?.Kill();
            borderBunnies.alpha = 0f;
        }
    }
}
