/*
 * Counts the session timer down from the inspector value. It publishes the remaining seconds every
 * frame and raises OnTimerEnd once when the timer reaches zero.
 */
using DorraVan._Source.Mobile;
using System;
using UniRx;
using UnityEngine;

namespace DorraVan._Source.Game
{
    public class GameSession : MonoBehaviour
    {
        public Subject<float> OnTimerTick = new Subject<float>();

        public event Action OnTimerEnd;

        [SerializeField] private float Timer = 300f;

        private bool _isActive;
        private bool _isEnded;

        private void Awake()
        {
            G.GameSession = this;
        }

        public void Setup()
        {
            G.PauseSystem.OnPaused
                .Subscribe(SetActive)
                .AddTo(this);
        }

        private void SetActive(bool active)
        {
            _isActive = !active;
        }

        private void Update()
        {
            if (_isEnded) return;

            // Time.deltaTime is scaled, so while Pause holds timeScale at 0 the timer stands still
            // but keeps ticking. The clamp floors at 0: with 0.01 s left and a 0.02 s frame, the
            // result is 0, not -0.01.
            Timer = Mathf.Clamp(Timer - Time.deltaTime, 0f, Timer);
            OnTimerTick.OnNext(Timer);

            if (Timer <= 0)
            {
                OnTimerEnd?.Invoke();
                _isEnded = true;
            }
        }
    }
}
