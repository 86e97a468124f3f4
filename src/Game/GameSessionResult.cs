/*
 * Decides how a session ends. A loss comes from the boat's health ratio reaching 0, or from
 * released bunnies reaching BunnyCanDropped. A win comes from the session timer running out. Each
 * outcome goes through StopGame, which pauses, frees the cursor and hides the HUD before calling
 * the outcome, and only the first outcome takes effect.
 */
using DorraVan._Source.Bunnies;
using DorraVan._Source.Mobile;
using DorraVan._Source.Scripts;
using System;
using UniRx;
using UnityEngine;

namespace DorraVan._Source.Game
{
    public class GameSessionResult : MonoBehaviour
    {
        public int CurrentBunnyEliminated { get; private set; }

        /// <summary>
        /// Release limit; with the default 5, the fifth released bunny ends the game as a loss.
        /// </summary>
        [field: SerializeField] public int BunnyCanDropped { get; private set; } = 5;

        public event Action<int> OnBunnyEliminated;

        private int _oldBunnyCount;
        private Boat _boat;

        public bool IsGameOver { get; private set; }

        public void Setup()
        {
            _boat = UnityEngine.Object.FindAnyObjectByType<Boat>();

            G.LifeCycleSystem.OnBunnyReleased
                .Subscribe(OnBunnyReleased)
                .AddTo(this);

            _boat.OnBoatHealthPointsChanged
                .Subscribe(OnBoatHealthChanged)
                .AddTo(this);

            // This is a plain C# event, so it is removed by hand in OnDisable, unlike the UniRx
            // subscriptions tied to this object.
            G.GameSession.OnTimerEnd += OnTimerEnded;
        }

        void OnDisable()
        {
            G.GameSession.OnTimerEnd -= OnTimerEnded;
        }

        private void OnBoatHealthChanged(float value)
        {
            if (value <= 0)
            {
                StopGame(Lose);
            }
        }

        private void StopGame(Action callback)
        {
            // IsGameOver stays true once set, so any outcome after the first is ignored.
            if (IsGameOver == false)
            {
                IsGameOver = true;

                G.PauseSystem.On();
                G.CursorStates.Show();
                G.HUD.Hide();

                callback.Invoke();
            }
        }

        private void Lose()
        {
            G.GameOver.ShowLosePanel();
            G.AudioSystem.Play(G.AudioSystem.AudioCollection.Loss);
        }

        private void Win()
        {
            // The saved score is BunnyCounter's running count at the moment the timer ends.
            G.Record.SetRecord(G.BunnyCounter.Count);
            G.AudioSystem.Play(G.AudioSystem.AudioCollection.Win);
            G.GameOver.ShowWinPanel();
        }

        private void OnBunnyReleased(Bunny bunny)
        {
            CurrentBunnyEliminated++;
            OnBunnyEliminated?.Invoke(CurrentBunnyEliminated);

            if (CurrentBunnyEliminated >= BunnyCanDropped)
            {
                StopGame(Lose);
            }
        }

        private void OnTimerEnded()
        {
            StopGame(Win);
        }
    }
}
