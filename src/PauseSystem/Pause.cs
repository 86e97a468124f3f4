/*
 * Global pause that registers itself in G. On freezes scaled time and every DOTween tween, then
 * publishes true. Off restores timeScale 1, resumes all tweens and publishes false.
 */
using DG.Tweening;
using DorraVan._Source.Game;
using UniRx;
using UnityEngine;

namespace DorraVan._Source.PauseSystem
{
    public class Pause : MonoBehaviour
    {
        public bool IsPaused { get; private set; }

        public Subject<bool> OnPaused = new Subject<bool>();

        private void Awake()
        {
            G.PauseSystem = this;
        }

        public void On()
        {
            IsPaused = true;

            Time.timeScale = 0;
            DOTween.PauseAll();

            OnPaused.OnNext(true);
        }

        public void Off()
        {
            IsPaused = false;

            Time.timeScale = 1;
            DOTween.PlayAll();

            OnPaused.OnNext(false);
        }
    }
}
